/*
 * Defines a static text control that adds only its text to the formatted-text base, copying,
 * comparing and serializing it after the base state. Streams written with LabelVersion 1 stored
 * the alignment, direction and font under the label, and the deserialization constructor reads
 * them here.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using LanneZo.Algorithms;

namespace LanneZo.Controls
{
	[Serializable]
	public class CLabel : CFormatedText, ISerializable {
		/// <summary>
		/// A new label shows "Label" until its text is set.
		/// </summary>
		protected string    _sText="Label";

		public CLabel(LanneZo.Report.CSection s)
			: base(s)
		{}

		public CLabel(CLabel o, LanneZo.Report.CSection s)
			: base(o, s)
		{
			sText = o.sText;
		}

		public string sText {
			get { return _sText; }
			set { _sText=value; }
		}

		public override bool ValueEquals(CControlBase o) {
			// compare the CLabel members
			if (!base.ValueEquals(o)) return false;
			CLabel l=o as CLabel;
			if (sText!=l.sText) return false;
			return true;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
			try
			{
				// Writing version 2 means the formatting keys come only from CFormatedText.
				info.AddValue("LabelVersion", 2);
				info.AddValue("Text", sText);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		//--------------------------------
		// Constructors
		//--------------------------------

		public CLabel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			try
			{
				int version=info.GetInt32("LabelVersion");
				sText=info.GetString("Text");
				// These keys overwrite the values the CFormatedText constructor read, and the
				// stored GDI+ Font is converted to a CFont and then disposed.
				if (version==1) {
					horizontalAlignment=(StringAlignment) info.GetValue("HorizontalAlignment", typeof(StringAlignment));
					verticalAlignment=(StringAlignment) info.GetValue("VerticalAlignment", typeof(StringAlignment));
					bRightToLeft=info.GetBoolean("RightToLeft");
					bVerticalText=info.GetBoolean("VerticalText");
					Font	fontHolder=(Font) info.GetValue("Font", typeof(Font));
					font=(CFont) fontHolder;
					fontHolder.Dispose();
				}
			}
			catch(Exception e)
			{
				// A missing key is reported to the user, and the load fails.
				MessageBox.Show(e.ToString());
				throw;
			}
		}
	}
}
