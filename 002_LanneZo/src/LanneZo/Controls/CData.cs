/*
 * Defines a formatted-number control bound to one table field, with an alias that is kept equal to
 * the table name followed by the field name. The sTable and sField setters recompute that alias
 * each time, while the copy and deserialization constructors take the alias as stored. Streams
 * written with DataVersion 1 also carry text formatting keys at this level, and the
 * deserialization constructor reads them here.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;
using LanneZo.Algorithms;

namespace LanneZo.Controls
{
	[Serializable]
	public class CData : CFormatedNumber, ISerializable {
		protected string m_sTable = null;
		protected string	m_sField = null;
		/// <summary>
		/// Read-only from outside; changed only through SetAlias or taken directly by the
		/// constructors.
		/// </summary>
		protected string    m_sAlias = null;

		public CData(LanneZo.Report.CSection s)
			: base(s)
		{}

		public CData(CData o, LanneZo.Report.CSection s)
			: base(o, s)
		{
			m_sTable = o.m_sTable;
			m_sField = o.m_sField;
			m_sAlias = o.m_sAlias;
		}

		/// <summary>
		/// Setting sTable to "Orders" while sField is still null gives the alias "Orders", because
		/// string concatenation treats null as empty; setting sField to "Qty" afterwards gives
		/// "OrdersQty".
		/// </summary>
		public string sTable {
			get { return m_sTable; }
			set {
				m_sTable=value;
				SetAlias();
			}
		}

		public string sField {
			get { return m_sField; }
			set {
				m_sField=value;
				SetAlias();
			}
		}

		public string sAlias {
			get { return m_sAlias; }
		}


		public override bool ValueEquals(CControlBase o) {
			// compare the CData members
			if (!base.ValueEquals(o)) return false;
			CData d=o as CData;
			if (m_sTable!=d.m_sTable) return false;
			if (m_sField!=d.m_sField) return false;
			if (m_sAlias!=d.m_sAlias) return false;
			return true;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("DataVersion", 2);
				info.AddValue("sTable", m_sTable);
				info.AddValue("sField", m_sField);
				info.AddValue("sAlias", m_sAlias);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		//--------------------------------
		// Constructors
		//--------------------------------

		public CData(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			try
			{
				// The table, field and alias keys are read for every version.
				int version=info.GetInt32("DataVersion");
				m_sTable=info.GetString("sTable");
				m_sField=info.GetString("sField");
				m_sAlias=info.GetString("sAlias");
				// In DataVersion 1 streams the number format, alignment, direction and font were
				// stored under this class, so they are read here and overwrite whatever the base
				// constructors set.
				if (version==1) {
					sFormat=info.GetString("sFormat");
					horizontalAlignment=(StringAlignment) info.GetValue("HorizontalAlignment", typeof(StringAlignment));
					verticalAlignment=(StringAlignment) info.GetValue("VerticalAlignment", typeof(StringAlignment));
					bRightToLeft=info.GetBoolean("RightToLeft");
					bVerticalText=info.GetBoolean("VerticalText");
					// The stored GDI+ Font is converted to a CFont, and the temporary Font is then
					// disposed.
					Font	fontHolder=(Font) info.GetValue("Font", typeof(Font));
					font=(CFont) fontHolder;
					fontHolder.Dispose();
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		//--------------------------------
		// Protected stuff
		//--------------------------------

		/// <summary>
		/// Sets this.m_sAlias from this.m_sTable and this.m_sField.
		/// </summary>
		protected virtual void	SetAlias() {
			// Virtual, so a subclass can derive the alias differently; only the two setters call
			// it.
			m_sAlias=m_sTable+m_sField;
		}
	}
}
