/*
 * Models the parts of a report layout: section pairs with a header and a footer, the sections
 * themselves with their controls and print settings, sort keys, and extra fields. Each type has a
 * copy constructor that attaches the copy to a given report, a ValueEquals that compares field by
 * field, and versioned serialization so older saved data still loads. A section with no pair is
 * the details section. After deserialization, each section's Fixup (run from OnDeserialization)
 * moves controls saved in the old list format into the collection and points each control back at
 * its section. The aggregate-level methods on a pair forward to both of its sections, and each
 * section shifts or swaps the level numbers of its aggregate controls.
 */
using System;
using System.Collections;

using System.Windows.Forms;

using System.Drawing;
using System.Runtime.Serialization;

using LanneZo.Controls;
using System.Diagnostics;

namespace LanneZo.Report
{
	/// <summary>
	/// Holds a header and a footer section for one report, with optional text, table, field and
	/// alias. Every constructor except the deserializing one creates both sections owned by this
	/// pair, so ValueEquals and the level methods can dereference them.
	/// </summary>
	[Serializable]
	public class CSectionPair : ISerializable
	{
		private CReport m_report = null;
		private string m_sText = "";
		private string m_sTable = "";
		private string m_sField = "";
		private string m_sAlias = "";
		private CSection m_sectionHeader = null;
		private CSection m_sectionFooter = null;

		public CReport report { get { return m_report; } }
		public string sText { get { return m_sText; } }
		public string sTable { get { return m_sTable; } }
		public string sField { get { return m_sField; } }
		public string sAlias { get { return m_sAlias; } }
		public CSection sectionHeader { get { return m_sectionHeader; } }
		public CSection sectionFooter { get { return m_sectionFooter; } }

		public CSectionPair(CReport report)
		{
			m_report = report;
			m_sectionHeader = new CSection(m_report, this);
			m_sectionFooter = new CSection(m_report, this);
		}

		/// <summary>
		/// sText becomes the prefix of both sections' DisplayText.
		/// </summary>
		public CSectionPair(CReport report, string sText)
		{
			m_report = report;
			m_sText = sText;
			m_sectionHeader = new CSection(m_report, this);
			m_sectionFooter = new CSection(m_report, this);
		}

		/// <summary>
		/// Deep copy: the strings are copied and both sections are rebuilt with this pair as their
		/// owner, so the copy shares no section with o; the report is the one passed in, not o's.
		/// </summary>
		public CSectionPair(CSectionPair o, CReport report)
		{
			m_report = report;
			m_sText = o.m_sText;
			m_sTable = o.m_sTable;
			m_sField = o.m_sField;
			m_sAlias = o.m_sAlias;
			m_sectionHeader = new CSection(o.m_sectionHeader, report, this);
			m_sectionFooter = new CSection(o.m_sectionFooter, report, this);
		}

		/// <summary>
		/// Requires an exact type match and compares the four strings and both sections; the report
		/// reference is not compared, so copies bound to different reports can still be equal.
		/// </summary>
		public virtual bool ValueEquals(CSectionPair o)
		{
			if (o == null) return false;
			if (GetType() != o.GetType()) return false;
			if (m_sText != o.m_sText) return false;
			if (m_sTable != o.m_sTable) return false;
			if (m_sField != o.m_sField) return false;
			if (m_sAlias != o.m_sAlias) return false;
			if (!m_sectionHeader.ValueEquals(o.m_sectionHeader)) return false;
			if (!m_sectionFooter.ValueEquals(o.m_sectionFooter)) return false;
			return true;
		}

		#region ISerializable Members

		/// <summary>
		/// Writes format version 1, including the report back-reference. A SerializationException
		/// raised while adding values is shown in a message box and not rethrown.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			info.AddValue("SectionPairVersion", 1);
    			info.AddValue("Report", m_report);
    			info.AddValue("sText", m_sText);
    			info.AddValue("sTable", m_sTable);
    			info.AddValue("sField", m_sField);
    			info.AddValue("sAlias", m_sAlias);
    			info.AddValue("sectionHeader", m_sectionHeader);
    			info.AddValue("sectionFooter", m_sectionFooter);
		    }
		    catch (SerializationException e)
		    {
		        MessageBox.Show(e.ToString());
		    }
		}

		/// <summary>
		/// Reads the same names written by GetObjectData; any failure is shown and then rethrown,
		/// so deserialization of the graph stops.
		/// </summary>
		public CSectionPair(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			int iVersion = info.GetInt32("SectionPairVersion");
    			m_report = (CReport) info.GetValue("Report", typeof(CReport));
    			m_sText = info.GetString("sText");
    			m_sTable = info.GetString("sTable");
    			m_sField = info.GetString("sField");
    			m_sAlias = info.GetString("sAlias");
    			m_sectionHeader = (CSection) info.GetValue("sectionHeader", typeof(CSection));
    			m_sectionFooter = (CSection) info.GetValue("sectionFooter", typeof(CSection));
		    }
		    catch (Exception e)
		    {
		        MessageBox.Show(e.ToString());
		        throw;
		    }
		}

		#endregion

		/// <summary>
		/// Needs m_report and its metadata set. The alias joins table and field with no separator
		/// when metadata knows the table, and with a dot otherwise: ("Orders","Date") gives
		/// "OrdersDate" or "Orders.Date". The text is always "Orders.Date", replacing any earlier
		/// text.
		/// </summary>
		public void SetTableField(string sTable, string sField)
		{
			m_sTable = sTable;
			m_sField = sField;
			if (m_report.metadata.GetTable(sTable) != null)
				m_sAlias = sTable + sField;
			else
				m_sAlias = sTable + "." + sField;
			m_sText = m_sTable + "." + m_sField;
		}

		/// <summary>
		/// Applies the same level change to header and footer so aggregates in both stay
		/// consistent.
		/// </summary>
		internal void IncrementAggregateLevelsFromIndexOutwards(int index)
		{
			sectionHeader.IncrementAggregateLevelsFromIndexOutwards(index);
			sectionFooter.IncrementAggregateLevelsFromIndexOutwards(index);
		}

		internal void DecrementAggregateLevelsFromIndexOutwards(int index)
		{
			sectionHeader.DecrementAggregateLevelsFromIndexOutwards(index);
			sectionFooter.DecrementAggregateLevelsFromIndexOutwards(index);
		}

		internal void SwapAggregateLevels(int i, int j)
		{
			sectionHeader.SwapAggregateLevels(i, j);
			sectionFooter.SwapAggregateLevels(i, j);
		}
	}

	/// <summary>
	/// One printable band of a report: its controls, height (26 by default), back colour, grid
	/// settings, page-break and first/last-record flags, and a format algorithm in a chosen
	/// language. Its role (header, footer, details, page or report band) is derived from the owning
	/// pair, not stored.
	/// </summary>
	[Serializable]
	public class CSection: ISerializable, IDeserializationCallback
	{
		private CReport m_report = null;
		private CSectionPair m_sectionPair = null;
		private ControlBaseCollection m_Controls = new ControlBaseCollection();
		private int m_iHeight = 26;
		private Color m_backColour = Color.White;
		private CGridSettings m_grid = new CGridSettings();
		private bool m_bPageBreakBefore = false;
		private bool m_bPageBreakAfter = false;
		private bool m_bDontPrintFirstRecord = false;
		private bool m_bDontPrintLastRecord = false;
		private eLanguage m_eFormatLanguage = eLanguage.eCSharp;
		private string m_sFormatAlgorithm = "";

		/// <summary>
		/// Non-null only between reading data older than version 3 and the next Fixup, which moves
		/// its contents into m_Controls.
		/// </summary>
		private ArrayList m_ObsoleteControls = null;


		public CReport report { get { return m_report; } }
		public CSectionPair SectionPair { get { return m_sectionPair; } }

		public ControlBaseCollection Controls { get { return m_Controls; } }
		public int iHeight 
		{
			get { return m_iHeight; }
			set { m_iHeight = value; }
		}
		public Color backColour
		{
			get { return m_backColour; }
			set { m_backColour = value; }
		}
		internal CGridSettings grid { get { return m_grid; } }
		public bool bPageBreakBefore 
		{
			get { return m_bPageBreakBefore; }
			set { m_bPageBreakBefore = value; }
		}
		public bool bPageBreakAfter 
		{
			get { return m_bPageBreakAfter; }
			set { m_bPageBreakAfter = value; }
		}
		public bool bDontPrintFirstRecord 
		{
			get { return m_bDontPrintFirstRecord; }
			set { m_bDontPrintFirstRecord = value; }
		}
		public bool bDontPrintLastRecord 
		{
			get { return m_bDontPrintLastRecord; }
			set { m_bDontPrintLastRecord = value; }
		}
		public eLanguage eFormatLanguage
		{
			get { return m_eFormatLanguage; }
			set { m_eFormatLanguage = value; }
		}
		public string sFormatAlgorithm
		{
			get { return m_sFormatAlgorithm; }
			set { m_sFormatAlgorithm = value; }
		}
		public bool bHeader 
		{
			// Reference comparison: true only for the exact section object the pair holds as
			// header.
			get { return m_sectionPair != null && m_sectionPair.sectionHeader == this; }
		}
		public bool bDetails 
		{
			// A section with no owning pair is treated as the details section.
			get { return m_sectionPair == null; }
		}
		public bool bFooter 
		{
			get { return m_sectionPair != null && m_sectionPair.sectionFooter == this; }
		}
		public bool bPageHeaderFooter 
		{
			// True when the owning pair is the report's spPage pair; spReport is checked the same
			// way below.
			get { return m_sectionPair != null && m_sectionPair.report.spPage == m_sectionPair; }
		}
		public bool bReportHeaderFooter 
		{
			get { return m_sectionPair != null && m_sectionPair.report.spReport == m_sectionPair; }
		}

		public CSection(CReport report, CSectionPair SectionPair)
		{
			m_report = report;
			m_sectionPair = SectionPair;
		}

		/// <summary>
		/// Each control is copied by its own type's copy constructor with this section as owner.
		/// The type tests run one after another, so a control matching several tests keeps the last
		/// copy made. A control of none of these types trips the assert and is left out. The grid
		/// settings are copied as well, not shared.
		/// </summary>
		public CSection(CSection o, CReport report, CSectionPair SectionPair)
		{
			m_report = report;
			m_sectionPair = SectionPair;
			CControlBase control;
			foreach (CControlBase c in o.m_Controls)
			{
				control = null;
				if (c is CLine) control = new CLine(c as CLine, this);
				if (c is CLabel) control = new CLabel(c as CLabel, this);
				if (c is CData) control = new CData(c as CData, this);
				if (c is CAggregate) control = new CAggregate(c as CAggregate, this);
				if (c is CAlgorithm) control = new CAlgorithm(c as CAlgorithm, this);
				if (control == null) Debug.Assert(false);
				else m_Controls.Add(control);
			}
			m_iHeight = o.m_iHeight;
			m_backColour = o.m_backColour;
			m_grid = new CGridSettings(o.m_grid);
			m_bPageBreakBefore = o.m_bPageBreakBefore;
			m_bPageBreakAfter = o.m_bPageBreakAfter;
			m_bDontPrintFirstRecord = o.m_bDontPrintFirstRecord;
			m_bDontPrintLastRecord = o.m_bDontPrintLastRecord;
			m_eFormatLanguage = o.m_eFormatLanguage;
			m_sFormatAlgorithm = o.m_sFormatAlgorithm;
		}

		/// <summary>
		/// Controls are compared by position, so the same controls in a different order are not
		/// equal. The report and pair references are not compared.
		/// </summary>
		public virtual bool ValueEquals(CSection o)
		{
			if (o == null) return false;
			if (GetType() != o.GetType()) return false;

			// Controls
			if (m_Controls.Count != o.m_Controls.Count) return false;
			for (int i = 0; i < m_Controls.Count; i++)
				if (!m_Controls[i].ValueEquals(o.m_Controls[i])) return false;

			// Properties
			if (m_iHeight != o.m_iHeight) return false;
			if (m_backColour != o.m_backColour) return false;
			if (!m_grid.ValueEquals(o.m_grid)) return false;

			if (m_bPageBreakBefore != o.m_bPageBreakBefore) return false;
			if (m_bPageBreakAfter != o.m_bPageBreakAfter) return false;
			if (m_bDontPrintFirstRecord != o.m_bDontPrintFirstRecord) return false;
			if (m_bDontPrintLastRecord != o.m_bDontPrintLastRecord) return false;
			if (m_eFormatLanguage != o.m_eFormatLanguage) return false;
			if (m_sFormatAlgorithm != o.m_sFormatAlgorithm) return false;
			return true;
		}

		#region ISerializable Members

		/// <summary>
		/// Version 3 stores controls as a ControlBaseCollection under "Controls", together with the
		/// report and pair back-references. A SerializationException is shown and not rethrown.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			info.AddValue("SectionVersion", 3);
    			info.AddValue("Controls", m_Controls);
    			info.AddValue("iHeight", m_iHeight);
    			info.AddValue("backColour", m_backColour);
    			info.AddValue("Grid", m_grid);
    			info.AddValue("bPageBreakBefore", m_bPageBreakBefore);
    			info.AddValue("bPageBreakAfter", m_bPageBreakAfter);
    			info.AddValue("bDontPrintFirstRecord", m_bDontPrintFirstRecord);
    			info.AddValue("bDontPrintLastRecord", m_bDontPrintLastRecord);
    			info.AddValue("Report", m_report);
    			info.AddValue("sectionPair", m_sectionPair);
    			info.AddValue("eFormatLanguage", m_eFormatLanguage);
    			info.AddValue("sFormatAlgorithm", m_sFormatAlgorithm);
		    }
		    catch (SerializationException e)
		    {
		        MessageBox.Show(e.ToString());
		    }
		}

		/// <summary>
		/// Field initializers still run here, so fields not read keep their defaults. Version 1
		/// data has no format settings, so the language stays C# and the algorithm stays empty.
		/// Data below version 3 keeps controls in an ArrayList under "alControls"; these wait in
		/// m_ObsoleteControls while m_Controls stays empty until Fixup. For example, version 2
		/// reads the format settings and then "alControls".
		/// </summary>
		public CSection(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			int iVersion = info.GetInt32("SectionVersion");
    			m_iHeight = info.GetInt32("iHeight");
    			m_backColour = (Color) info.GetValue("backColour", typeof(Color));
    			m_grid = (CGridSettings) info.GetValue("Grid", typeof(CGridSettings));
    			m_bPageBreakBefore = info.GetBoolean("bPageBreakBefore");
    			m_bPageBreakAfter = info.GetBoolean("bPageBreakAfter");
    			m_bDontPrintFirstRecord = info.GetBoolean("bDontPrintFirstRecord");
    			m_bDontPrintLastRecord = info.GetBoolean("bDontPrintLastRecord");
    			m_report = (CReport) info.GetValue("Report", typeof(CReport));
    			m_sectionPair = (CSectionPair) info.GetValue("sectionPair", typeof(CSectionPair));
				if (iVersion >= 2)
				{
					m_eFormatLanguage = (eLanguage) info.GetValue("eFormatLanguage", typeof(eLanguage));
					m_sFormatAlgorithm = info.GetString("sFormatAlgorithm");
				}
				if (iVersion < 3)
					m_ObsoleteControls = (ArrayList) info.GetValue("alControls", typeof(ArrayList));
				else
					m_Controls = (ControlBaseCollection) info.GetValue("Controls", typeof(ControlBaseCollection));
		    }
		    catch (Exception e)
		    {
		        MessageBox.Show(e.ToString());
		        throw;
		    }
		}

		/// <summary>
		/// Runs after the whole object graph has been deserialized, so the old control list and its
		/// controls are complete when Fixup reads them.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			Fixup();
		}

		/// <summary>
		/// Replaces the collection's contents with the old list and then clears that list, so a
		/// second call does not add the controls again. Every control then gets its section set to
		/// this, because deserialized controls do not hold that link yet.
		/// </summary>
		public void Fixup()
		{
			if (m_ObsoleteControls != null)
			{
				m_Controls.Clear();
				foreach (CControlBase o in m_ObsoleteControls)
					m_Controls.Add(o);
				m_ObsoleteControls = null;
			}
			foreach (CControlBase o in Controls)
				o.section = this;
		}

		/// <summary>
		/// Builds a label from the pair text plus Header or Footer, or "Details" when there is no
		/// pair, followed by one bracketed note per set flag and the algorithm. Example: header of
		/// "Orders.Date" with a page break before and C# algorithm "f" gives "Orders.Date Header
		/// (PageBreakBefore) (" + CCSharpAlgorithms.sLanguage + ":f)". An unknown language trips
		/// the assert and leaves only ":f" inside the brackets.
		/// </summary>
		public string DisplayText
		{
			get
			{
				string sTmp = "Details";
				if (m_sectionPair != null)
				{
					sTmp = m_sectionPair.sText;
					if (this == m_sectionPair.sectionHeader) sTmp += " Header";
					if (this == m_sectionPair.sectionFooter) sTmp += " Footer";
				}
				if (m_bPageBreakBefore) sTmp += " (PageBreakBefore)";
				if (m_bPageBreakAfter) sTmp += " (PageBreakAfter)";
				if (m_bDontPrintFirstRecord) sTmp += " (DontPrintFirstTime)";
				if (m_bDontPrintLastRecord) sTmp += " (DontPrintLastTime)";
				if (m_sFormatAlgorithm != "")
				{
					sTmp += " (";
					if (m_eFormatLanguage == eLanguage.eCSharp)
						sTmp += CCSharpAlgorithms.sLanguage;
					else if (m_eFormatLanguage == eLanguage.eVBasic)
						sTmp += CVBasicAlgorithms.sLanguage;
					else
						Debug.Assert(false);
					sTmp += ":" + m_sFormatAlgorithm + ")";

				}
				return sTmp;
			}
		}
			
		#endregion

		/// <summary>
		/// Every aggregate at level index or above moves out by one, so levels 1, 2, 3 with index 2
		/// become 1, 3, 4. A level above SectionPairs.Count+1 trips the assert and is clamped to
		/// that bound.
		/// </summary>
		internal void IncrementAggregateLevelsFromIndexOutwards(int index)
		{
			CAggregate CurA;
			foreach (CControlBase c in Controls)
				if (c is CAggregate)
				{
					CurA = (CAggregate) c;
					if (CurA.iLevel >= index) CurA.iLevel += 1;
					if (CurA.iLevel > report.SectionPairs.Count+1)
					{
						Debug.Assert(false);
						CurA.iLevel = report.SectionPairs.Count+1;
					}
				}
		}

		/// <summary>
		/// Every aggregate at level index or above moves in by one, so levels 1, 3, 4 with index 2
		/// become 1, 2, 3. A level that falls below 0 trips the assert and is set to 0.
		/// </summary>
		internal void DecrementAggregateLevelsFromIndexOutwards(int index)
		{
			CAggregate CurA;
			foreach (CControlBase c in Controls)
				if (c is CAggregate)
				{
					CurA = (CAggregate) c;
					if (CurA.iLevel >= index) CurA.iLevel -= 1;
					if (CurA.iLevel < 0)
					{
						Debug.Assert(false);
						CurA.iLevel = 0;
					}
				}
		}

		/// <summary>
		/// Both lists are collected before any level changes, so an aggregate moved from i to j is
		/// not moved back by the second loop. With i equal to j, both lists hold the same
		/// aggregates and they end at level i.
		/// </summary>
		internal void SwapAggregateLevels(int i, int j)
		{
			ControlBaseCollection iAggregates = new ControlBaseCollection();
			ControlBaseCollection jAggregates = new ControlBaseCollection();
			CAggregate CurA;
			foreach (CControlBase c in Controls)
				if (c is CAggregate)
				{
					CurA = (CAggregate) c;
					if (CurA.iLevel == i) iAggregates.Add(CurA);
					if (CurA.iLevel == j) jAggregates.Add(CurA);
				}
			foreach (CControlBase c in iAggregates) ((CAggregate) c).iLevel = j;
			foreach (CControlBase c in jAggregates) ((CAggregate) c).iLevel = i;
		}
	}

	/// <summary>
	/// One sort key: table, field and direction. Table and field are null until set.
	/// </summary>
	[Serializable] 
	public class COrderItem: ISerializable
	{
		private string m_sTable = null;
		private string m_sField = null;
		private EOrderDirection m_OrderDirection = EOrderDirection.Ascending;

		public string Table
		{
			get { return m_sTable; }
			set { m_sTable = value; }
		}
		public string Field
		{
			get { return m_sField; }
			set { m_sField = value; }
		}
		public EOrderDirection OrderDirection
		{
			get { return m_OrderDirection; }
			set { m_OrderDirection = value; }
		}

		public COrderItem() {}

		public COrderItem(COrderItem o)
		{
			m_sTable = o.m_sTable;
			m_sField = o.m_sField;
			m_OrderDirection = o.m_OrderDirection;
		}

		public COrderItem(string sTable, string sField, EOrderDirection OrderDirection)
		{
			m_sTable = sTable;
			m_sField = sField;
			m_OrderDirection = OrderDirection;
		}

		public virtual bool ValueEquals(COrderItem o)
		{
			if (o == null) return false;
			if (GetType() != o.GetType()) return false;
			if (m_sTable != o.m_sTable) return false;
			if (m_sField != o.m_sField) return false;
			if (m_OrderDirection != o.m_OrderDirection) return false;
			return true;
		}

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			info.AddValue("OrderItemVersion", 2);
    			info.AddValue("sTable", m_sTable);
    			info.AddValue("sField", m_sField);
    			info.AddValue("OrderDirection", m_OrderDirection);
		    }
		    catch (SerializationException e)
		    {
		        MessageBox.Show(e.ToString());
		    }
		}

		/// <summary>
		/// Version 1 data stored the direction under "eOrderType"; later versions use
		/// "OrderDirection".
		/// </summary>
		public COrderItem(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			int iVersion = info.GetInt32("OrderItemVersion");
    			m_sTable = info.GetString("sTable");
    			m_sField = info.GetString("sField");
				if (iVersion < 2)
					m_OrderDirection = (EOrderDirection) info.GetValue("eOrderType", typeof(EOrderDirection));
				else
					m_OrderDirection = (EOrderDirection) info.GetValue("OrderDirection", typeof(EOrderDirection));
		    }
		    catch (Exception e)
		    {
		        MessageBox.Show(e.ToString());
		        throw;
		    }
		}
		#endregion

		/// <summary>
		/// Passes table and field through Helper.brackets, joins them with a dot, and appends "
		/// ASC" or " DESC". Any other direction adds no suffix.
		/// </summary>
		public string DisplayText
		{
			get
			{
				string sTmp = Helper.brackets(m_sTable)+"."+Helper.brackets(m_sField);
				if (m_OrderDirection == EOrderDirection.Ascending) sTmp += " ASC";
				if (m_OrderDirection == EOrderDirection.Descending) sTmp += " DESC";
				return sTmp;
			}
		}
	}

	[Serializable] 
	public class CExtraField: ISerializable
	{
		private string _Table = "";
		private string _Field = "";

		public string Table
		{
			get { return _Table; }
			set { _Table = value; }
		}
		public string Field
		{
			get { return _Field; }
			set { _Field = value; }
		}

		/// <summary>
		/// Joins table and field with no separator, the same form SetTableField gives a pair when
		/// its table is known.
		/// </summary>
		public string Alias
		{
			get { return _Table + _Field; }
		}
		public string DisplayText
		{
			get { return _Table + "." + _Field; }
		}

		public CExtraField() {}

		public CExtraField(string Table, string Field)
		{
			_Table = Table;
			_Field = Field;
		}

		public virtual bool ValueEquals(CExtraField o)
		{
			if (o == null) return false;
			if (GetType() != o.GetType()) return false;
			if (_Table != o._Table) return false;
			if (_Field != o._Field) return false;
			return true;
		}

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			info.AddValue("ExtraFieldVersion", 1);
    			info.AddValue("sTable", _Table);
    			info.AddValue("sField", _Field);
		    }
		    catch (SerializationException e)
		    {
		        MessageBox.Show(e.ToString());
		    }
		}

		public CExtraField(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			int iVersion = info.GetInt32("ExtraFieldVersion");
    			_Table = info.GetString("sTable");
    			_Field = info.GetString("sField");
		    }
		    catch (Exception e)
		    {
		        MessageBox.Show(e.ToString());
		        throw;
		    }
		}

		#endregion
	}
}
