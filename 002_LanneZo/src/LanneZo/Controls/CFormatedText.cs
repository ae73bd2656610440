using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using LanneZo.Algorithms;

namespace LanneZo.Controls
{
	/// <summary>
	/// Base class for rectangular controls that have a font, foreground, 
	/// background and alignment.
	/// </summary>
	[Serializable]
	public abstract class CFormatedText : CControlBase {
		/// <summary>
		/// Defaults used for new elements and for files loaded without alignment data.
		/// </summary>
		protected StringAlignment    _horizontalAlignment=StringAlignment.Near;
		protected StringAlignment    _verticalAlignment=StringAlignment.Near;
		protected bool               _bRightToLeft=false;
		protected bool               _bVerticalText=false;
		/// <summary>
		/// Each instance owns its own font, so copies clone it rather than share it.
		/// </summary>
		protected CFont              _font=new CFont();

		/// <summary>
		/// Determines how the bounding rectangle is used when rendering a string. This mainly influences
		/// how horizontal alignment is interpreted.
		///   * StringAlignment.Near uses the left side of the bounding box.
		///   * StringAlignment.Center does horizontal centering within the bounding box.
		///   * StringAlignment.Far uses the right side of the bounding box.
		/// </summary>
		public StringAlignment horizontalAlignment {
			get { return _horizontalAlignment; }
			set { _horizontalAlignment=value; }
		}
		/// <summary>
		/// Determines how the bounding rectangle is used when rendering a string. This mainly influences
		/// how vertical alignment is interpreted.
		///   * StringAlignment.Near uses the top side of the bounding box.
		///   * StringAlignment.Center does vertical centering within the bounding box.
		///   * StringAlignment.Far uses the bottom side of the bounding box.
		/// </summary>
		public StringAlignment verticalAlignment {
			get { return _verticalAlignment; }
			set { _verticalAlignment=value; }
		}
		public bool bRightToLeft {
			get { return _bRightToLeft; }
			set { _bRightToLeft=value; }
		}
		public bool bVerticalText {
			get { return _bVerticalText; }
			set { _bVerticalText=value; }
		}
		public CFont font {
			get { return _font; }
			set { _font=value; }
		}

		protected CFormatedText(LanneZo.Report.CSection s)
			: base(s)
		{}

		/// <summary>
		/// Copy constructor. The font is cloned so that editing the copy leaves the source
		/// unchanged.
		/// </summary>
		protected CFormatedText(CFormatedText o, LanneZo.Report.CSection s)
			: base(o, s)
		{
			horizontalAlignment = o.horizontalAlignment;
			verticalAlignment = o.verticalAlignment;
			bRightToLeft = o.bRightToLeft;
			bVerticalText = o.bVerticalText;
			font = (CFont) o.font.Clone();
		}

		public override bool ValueEquals(CControlBase o) {
			// compare the CFormatedText members
			if (!base.ValueEquals(o)) return false;
			CFormatedText f=o as CFormatedText;
			if (horizontalAlignment!=f.horizontalAlignment) return false;
			if (verticalAlignment!=f.verticalAlignment) return false;
			if (bRightToLeft!=f.bRightToLeft) return false;
			if (bVerticalText!=f.bVerticalText) return false;
			// Fonts are compared by value, not by reference.
			if (!font.ValueEquals(f.font)) return false;
			return true;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("FormatedTextVersion", 2);
				info.AddValue("HorizontalAlignment", horizontalAlignment);
				info.AddValue("VerticalAlignment", verticalAlignment);
				info.AddValue("RightToLeft", bRightToLeft);
				info.AddValue("VerticalText", bVerticalText);
				// Version 2 stores a CFont under "CFont". Version 1 streams held a
				// System.Drawing.Font under "Font".
				info.AddValue("CFont", font);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		//--------------------------------
		// Constructors
		//--------------------------------

		protected CFormatedText(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Control base version 1 files contain no FormatedTextVersion key, so the defaults are
			// kept.
			if (m_iControlBaseVersion==1) return;
			try
			{
				int version=info.GetInt32("FormatedTextVersion");
				horizontalAlignment=(StringAlignment) info.GetValue("HorizontalAlignment", typeof(StringAlignment));
				verticalAlignment=(StringAlignment) info.GetValue("VerticalAlignment", typeof(StringAlignment));
				bRightToLeft=info.GetBoolean("RightToLeft");
				bVerticalText=info.GetBoolean("VerticalText");
				// Older streams hold a GDI Font. It is converted to a CFont and then disposed, so
				// no handle is held after loading.
				if (version<2) {
					Font	fontHolder=(Font) info.GetValue("Font", typeof(Font));
					font=(CFont) fontHolder;
					fontHolder.Dispose();
				}
				else
					font=(CFont) info.GetValue("CFont", typeof(CFont));
			}
			catch(Exception e)
			{
				// Any load error is shown, and the load fails.
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Returns a new StringFormat that the caller must dispose. The flags must stay in step
		/// with InitFormat below.
		/// </summary>
		internal StringFormat GetStringFormat() {
			StringFormat	format=new StringFormat();
			// NoClip lets text draw past the bounding box, while the ellipsis trimming below still
			// shortens long lines.
			format.FormatFlags = StringFormatFlags.NoClip;
			if (bRightToLeft) format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			if (bVerticalText) format.FormatFlags |= StringFormatFlags.DirectionVertical;
			format.Trimming = StringTrimming.EllipsisCharacter;
			format.Alignment = horizontalAlignment;
			format.LineAlignment = verticalAlignment;
			return format;
		}

		//--------------------------------
		// Implied events
		//--------------------------------
		
		protected internal override void	InitFormat(CFormatControl format) {
			base.InitFormat(format);
			format.stringFormat.FormatFlags = StringFormatFlags.NoClip;
			if (bRightToLeft) format.stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			if (bVerticalText) format.stringFormat.FormatFlags |= StringFormatFlags.DirectionVertical;
			format.stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			format.stringFormat.Alignment = horizontalAlignment;
			format.stringFormat.LineAlignment = verticalAlignment;
			// A clone is passed so that a formatting script can change the font without touching
			// the saved element.
			format.font = (CFont) font.Clone();
		}
	}
}
