/*
 * Defines a report control that shows an aggregate of a table field (a record count, data or null
 * count, minimum, maximum, sum or average) over one level of the report's section pairs. It stores
 * the aggregate kind, the level, the table and the field on top of the formatted-number state, and
 * copies, compares and serializes them the same way. During deserialization the base constructors
 * read their own keys first, and then this class reads its own. sAlias and sDisplayText build
 * their names from these fields plus the report's metadata and section pairs, which are reached
 * through section.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Diagnostics;
using LanneZo.Algorithms;

namespace LanneZo.Controls
{
	[Serializable]
	public class CAggregate : CFormatedNumber, ISerializable {
		private eAggregate _eAggregate=eAggregate.eCountRecords;
		/// <summary>
		/// Index into the report's SectionPairs, valid from 0 up to and including
		/// SectionPairs.Count, where Count stands for the grand total.
		/// </summary>
		private int m_iLevel=0;
		private string m_sTable = null;
		private string m_sField = null;

		public CAggregate(LanneZo.Report.CSection s)
			: base(s)
		{}

		public CAggregate(CAggregate o, LanneZo.Report.CSection s)
			: base(o, s)
		{
			eAggregate = o.eAggregate;
			iLevel = o.iLevel;
			m_sTable = o.m_sTable;
			m_sField = o.m_sField;
		}

		public eAggregate eAggregate {
			get { return _eAggregate; }
			set { _eAggregate=value; }
		}
		public int iLevel {
			get { return m_iLevel; }
			set { m_iLevel = value; }
		}
		public string sTable {
			get { return m_sTable; }
			set { m_sTable=value; }
		}
		public string sField {
			get { return m_sField; }
			set { m_sField=value; }
		}

		/// <summary>
		/// The base comparison returns false unless o has exactly this runtime type, so the cast
		/// below succeeds on every path that reaches it.
		/// </summary>
		public override bool ValueEquals(CControlBase o) {
			// compare the CAggregate members
			if (!base.ValueEquals(o)) return false;
			CAggregate a=o as CAggregate;
			if (eAggregate!=a.eAggregate) return false;
			if (iLevel!=a.iLevel) return false;
			if (m_sTable!=a.m_sTable) return false;
			if (m_sField!=a.m_sField) return false;
			return true;
		}

		/// <summary>
		/// The key names must match those read by the deserialization constructor; a
		/// SerializationException is shown and then swallowed, so the remaining keys are not
		/// written.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("AggregateVersion", 1);
				info.AddValue("eAggregate", eAggregate);
				info.AddValue("iLevel", m_iLevel);
				info.AddValue("sTable", m_sTable);
				info.AddValue("sField", m_sField);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		//--------------------------------
		// Constructors
		//--------------------------------

		public CAggregate(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Any missing key or bad cast is shown and rethrown, so the load fails.
			try
			{
				int version=info.GetInt32("AggregateVersion");
				eAggregate=(eAggregate) info.GetValue("eAggregate", typeof(eAggregate));
				m_iLevel=info.GetInt32("iLevel");
				m_sTable=info.GetString("sTable");
				m_sField=info.GetString("sField");
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// eCountRecords always gives "CountOfRecords"; for the other kinds, table "Orders" and
		/// field "Qty" give "OrdersQty" when the metadata knows the table and "Orders.Qty" when it
		/// does not.
		/// </summary>
		public string sAlias {
			get {
				switch (eAggregate) {
					case eAggregate.eCountRecords:
						return "CountOfRecords";
					case eAggregate.eCountData:
					case eAggregate.eCountNull:
					case eAggregate.eMinimum:
					case eAggregate.eMaximum:
					case eAggregate.eSum:
					case eAggregate.eAverage:
						// Try returning the column alias
						if (section.report.metadata.GetTable(sTable)!=null)
							return m_sTable+m_sField;
						// otherwise return 'sTable.sField'
						return m_sTable+"."+m_sField;
					default:
						Debug.Assert(false);
						return "fubar";
				}
			}
		}

		/// <summary>
		/// With two section pairs, level 2 gives "Total", level 0 gives the first pair's
		/// "table.field", and levels below 0 or above 2 trip the assertion.
		/// </summary>
		private string sSectionPairText {
			get {
				if (m_iLevel<0 || m_iLevel>section.report.SectionPairs.Count) {
					Debug.Assert(false);
					return "fubar";
				}
				if (m_iLevel==section.report.SectionPairs.Count) return "Total";
				LanneZo.Report.CSectionPair pair=section.report.SectionPairs[m_iLevel];
				return pair.sTable+"."+pair.sField;
			}
		}

		/// <summary>
		/// For example, eSum on Orders.Qty at the total level gives "SumOf( Orders.Qty, Total )";
		/// only eCountRecords leaves the field out.
		/// </summary>
		public string sDisplayText {
			get {
				switch (eAggregate) {
					case eAggregate.eCountRecords:
						return "CountOfRecords( "+sSectionPairText+" )";
					case eAggregate.eCountData:
						return "CountOfData( "+m_sTable+"."+m_sField+", "+sSectionPairText+" )";
					case eAggregate.eCountNull:
						return "CountOfNull( "+m_sTable+"."+m_sField+", "+sSectionPairText+" )";
					case eAggregate.eMinimum:
						return "Minimum( "+m_sTable+"."+m_sField+", "+sSectionPairText+" )";
					case eAggregate.eMaximum:
						return "Maximum( "+m_sTable+"."+m_sField+", "+sSectionPairText+" )";
					case eAggregate.eSum:
						return "SumOf( "+m_sTable+"."+m_sField+", "+sSectionPairText+" )";
					case eAggregate.eAverage:
						return "AverageOf( "+m_sTable+"."+m_sField+", "+sSectionPairText+" )";
					default:
						Debug.Assert(false);
						return "fubar";
				}
			}
		}
	}
}
