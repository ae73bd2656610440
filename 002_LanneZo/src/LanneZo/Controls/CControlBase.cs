using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using LanneZo;
using LanneZo.Report;
using LanneZo.Algorithms;

namespace LanneZo.Controls
{
	[Serializable]
	public abstract class CControlBase : ISerializable {
		/// <summary>
		/// Format version read back from a saved file. Subclass loaders check for version 1 and
		/// skip their own fields, since those files hold none of the newer keys.
		/// </summary>
		protected int m_iControlBaseVersion;

		/// <summary>
		/// The section that contains this element.
		/// </summary>
		protected CSection		m_section;

		/// <summary>
		/// Displayable element coordinates, as it will appear on the final printed page.
		/// </summary>
		protected Point			m_ptLocation;

		/// <summary>
		/// Displayable element size, as it will appear on the final printed page.
		/// </summary>
		protected Size			m_size;
		/// <summary>
		/// Toggles whether or not to print the element background.
		/// </summary>
		protected bool			m_bPrintBackground;
		/// <summary>
		/// The background colour to use when printing this element.
		/// </summary>
		protected Color			m_backColour;
		/// <summary>
		/// The colour to use for foreground elements when printing.
		/// </summary>
		protected Color			m_foreColour;
		/// <summary>
		/// Determines the language to use to call the formatting callback, if any.
		/// </summary>
		protected eLanguage     m_eFormatLanguage;
		/// <summary>
		/// The name of the algorithm to use as the formatting callback, if any.
		/// </summary>
		protected string        m_sFormatAlgorithm;

		protected CControlBase(CSection s) {
			m_section = s;
			m_ptLocation = new Point(0, 0);
			m_size = new Size(100, 20);
			m_bPrintBackground = false;
			m_backColour = Color.White;
			m_foreColour = Color.Black;
			m_eFormatLanguage = eLanguage.eCSharp;
			m_sFormatAlgorithm = "";
		}

		/// <summary>
		/// Copy constructor; the copy belongs to section s.
		/// </summary>
		protected CControlBase(CControlBase o, CSection s) {
			m_section = s;
			m_ptLocation = o.m_ptLocation;
			m_size = o.m_size;
			m_bPrintBackground = o.m_bPrintBackground;
			m_backColour = o.m_backColour;
			m_foreColour = o.m_foreColour;
			m_eFormatLanguage = o.m_eFormatLanguage;
			m_sFormatAlgorithm = o.m_sFormatAlgorithm;
		}

		/// <summary>
		/// Reads whichever keys the stream holds, so that older versions keep the defaults for
		/// the keys they lack.
		/// </summary>
		protected CControlBase(SerializationInfo info, StreamingContext context)
			: this((CSection) null)
		{
			try
			{
				foreach (SerializationEntry entry in info) {
					switch (entry.Name) {
						case "CControlBaseVersion":	m_iControlBaseVersion = info.GetInt32(entry.Name); break;
						case "Section":				m_section = (CSection) info.GetValue(entry.Name, typeof(CSection)); break;
						case "Location":			m_ptLocation = (Point) info.GetValue(entry.Name, typeof(Point)); break;
						case "Size":				m_size = (Size) info.GetValue(entry.Name, typeof(Size)); break;
						case "bPrintBackground":	m_bPrintBackground = info.GetBoolean(entry.Name); break;
						case "BackColour":			m_backColour = (Color) info.GetValue(entry.Name, typeof(Color)); break;
						case "ForeColour":			m_foreColour = (Color) info.GetValue(entry.Name, typeof(Color)); break;
						case "eFormatLanguage":		m_eFormatLanguage = (eLanguage) info.GetValue(entry.Name, typeof(eLanguage)); break;
						case "sFormatAlgorithm":	m_sFormatAlgorithm = info.GetString(entry.Name); break;
					}
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		public CSection section {
			get { return m_section; }
			set { m_section = value; }
		}

		public virtual Point ptLocation {
			get { return m_ptLocation; }
			set { m_ptLocation = value; }
		}
		public virtual Size	size {
			get { return m_size; }
			set { m_size = value; }
		}

		public bool bPrintBackground {
			get { return m_bPrintBackground; }
			set { m_bPrintBackground = value; }
		}
		public Color backColour {
			get { return m_backColour; }
			set { m_backColour = value; }
		}
		public Color foreColour {
			get { return m_foreColour; }
			set { m_foreColour = value; }
		}
		public eLanguage eFormatLanguage {
			get { return m_eFormatLanguage; }
			set { m_eFormatLanguage = value; }
		}
		public string sFormatAlgorithm {
			get { return m_sFormatAlgorithm; }
			set { m_sFormatAlgorithm = value; }
		}

		/// <summary>
		/// Structural comparison used instead of Equals. Each subclass calls this first and then
		/// casts the other object, which is only sound because this rejects null and differing
		/// runtime types.
		/// </summary>
		public virtual bool ValueEquals(CControlBase o) {
			// compare the CControlBase members
			if (o==null) return false;
			// Exact type match, not assignability, so a CData never equals a CAggregate even when
			// the shared fields agree.
			if (this.GetType()!=o.GetType()) return false;
			if (m_ptLocation!=o.m_ptLocation) return false;
			if (m_size!=o.m_size) return false;
			if (m_bPrintBackground!=o.m_bPrintBackground) return false;
			if (m_backColour!=o.m_backColour) return false;
			if (m_foreColour!=o.m_foreColour) return false;
			if (m_eFormatLanguage!=o.m_eFormatLanguage) return false;
			if (m_sFormatAlgorithm!=o.m_sFormatAlgorithm) return false;
			return true;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context){
			try
			{
				// Bump this number whenever a key is added here, so loaders can tell which keys a
				// stream holds.
				info.AddValue("CControlBaseVersion", 6);
				info.AddValue("Section", m_section);
				info.AddValue("Location", m_ptLocation);
				info.AddValue("Size", m_size);
				info.AddValue("bPrintBackground", m_bPrintBackground);
				info.AddValue("BackColour", m_backColour);
				info.AddValue("ForeColour", m_foreColour);
				info.AddValue("eFormatLanguage", m_eFormatLanguage);
				info.AddValue("sFormatAlgorithm", m_sFormatAlgorithm);
			}
			catch(SerializationException e)
			{
				// Serialization errors are shown to the user and swallowed, so a partially written
				// object can still reach the stream.
				MessageBox.Show(e.ToString());
			}
		}

		public virtual void	MoveTo(int x, int y) {
			m_ptLocation.X = x;
			m_ptLocation.Y = y;
		}

		/// <summary>
		/// Builds the print formatting for this element. The defaults come from InitFormat, and a
		/// user script may then change the same format object in place.
		/// </summary>
		internal void	GetFormat(CFormatControl format, System.Collections.Hashtable htData, ReportProperties reportProperties) {
			// Fill the format structure
			InitFormat(format);

			// An empty algorithm name means no script. A null name is not equal to the empty
			// string, so it still reaches the invoke call.
			if (m_sFormatAlgorithm!="") {
				// Attempt to find and execute the callback
				object[] parameters = new object[3] { htData, reportProperties, format };
				switch (m_eFormatLanguage) {
					// Needs m_section and its report to be set before printing.
					case eLanguage.eCSharp:		m_section.report.CSharpAlgorithms.invoke(m_sFormatAlgorithm, parameters); break;
					case eLanguage.eVBasic:		m_section.report.VBasicAlgorithms.invoke(m_sFormatAlgorithm, parameters); break;
					default:					Debug.Assert(false); break;
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void	InitFormat(CFormatControl format) {
			// The format keeps a reference back to this element, so scripts can read its settings.
			format.control = this;
			format.ptControlLocation = m_ptLocation;
			format.sizeControl = m_size;
			format.bPrintBackground = m_bPrintBackground;
			format.backColour = m_backColour;
			format.foreColour = m_foreColour;
		}
	}
}
