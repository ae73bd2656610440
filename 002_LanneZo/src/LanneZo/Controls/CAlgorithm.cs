/*
 * Defines a formatted-number control whose value comes from a named method in one of the report's
 * two algorithm collections, chosen by language. It keeps the language and the method name,
 * copying, comparing and serializing them after the base state. sDisplayText and sAlias dispatch
 * on the language, and an unknown language trips a debug assertion.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace LanneZo.Controls
{
	[Serializable]
	public class CAlgorithm : CFormatedNumber, ISerializable {
		private eLanguage _eLanguage=eLanguage.eCSharp;
		/// <summary>
		/// Starts empty until a method is chosen.
		/// </summary>
		private string m_sMethod="";

		public CAlgorithm(LanneZo.Report.CSection s)
			: base(s)
		{}

		public CAlgorithm(CAlgorithm o, LanneZo.Report.CSection s)
			: base(o, s)
		{
			eLanguage = o.eLanguage;
			m_sMethod = o.m_sMethod;
		}

		public eLanguage eLanguage {
			get { return _eLanguage; }
			set { _eLanguage=value; }
		}
		public string	sMethod {
			get { return m_sMethod; }
			set { m_sMethod=value; }
		}

		public override bool ValueEquals(CControlBase o) {
			// compare the CAlgorithm members
			if (!base.ValueEquals(o)) return false;
			CAlgorithm a=o as CAlgorithm;
			if (eLanguage!=a.eLanguage) return false;
			if (m_sMethod!=a.m_sMethod) return false;
			return true;
		}

		/// <summary>
		/// The keys match those read by the deserialization constructor; a SerializationException
		/// is shown and swallowed.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("AlgorithmVersion", 1);
				info.AddValue("eLanguage", eLanguage);
				info.AddValue("sMethod", m_sMethod);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		//--------------------------------
		// Constructors
		//--------------------------------

		public CAlgorithm(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Any read failure is shown and rethrown, so the load fails.
			try
			{
				int version=info.GetInt32("AlgorithmVersion");
				eLanguage=(eLanguage) info.GetValue("eLanguage", typeof(eLanguage));
				m_sMethod=info.GetString("sMethod");
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// For example, eVBasic with method "Total" gives "VB: Total".
		/// </summary>
		public string sDisplayText {
			get {
				switch (eLanguage) {
					case eLanguage.eCSharp:		return "C#: "+m_sMethod;
					case eLanguage.eVBasic:		return "VB: "+m_sMethod;
					default:					Debug.Assert(false); return "fubar";
				}
			}
		}

		/// <summary>
		/// The alias comes from the collection that matches the language, looked up by the method
		/// name.
		/// </summary>
		public string sAlias {
			get {
				switch (eLanguage) {
					case eLanguage.eCSharp:		return section.report.CSharpAlgorithms.sAlias(m_sMethod);
					case eLanguage.eVBasic:		return section.report.VBasicAlgorithms.sAlias(m_sMethod);
					default:					Debug.Assert(false); return "fubar";
				}
			}
		}
	}
}
