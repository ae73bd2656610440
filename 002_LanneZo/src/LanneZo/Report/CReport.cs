/*
 * Holds a report definition and turns it into a SQL statement, a saved file or a print job. The
 * definition covers the connection, metadata, page settings, the report, page and grouping section
 * pairs, the detail section, orders, extra tables and fields, the where tree and the C# and VB
 * algorithm sets. Saving writes a ReportHeader and then the report with BinaryFormatter. Loading
 * reads them back, fixes up control-to-section links and deep-copies the result into the existing
 * instance. Section pairs and sections keep a back-reference to the report, which copying passes
 * in and CheckSections asserts in debug builds.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Where;

namespace LanneZo.Report
{
	/// <summary>
	/// The definition of a report.
	/// </summary>
	[Serializable()]
	public class CReport : ISerializable, IDeserializationCallback
	{
		//
		// Data
		//

		/// <summary>
		/// The connection string.
		/// e.g. "server=.\\NetSDK;database=Northwind;trusted_connection=true;"
		/// </summary>
		private string m_sConnection = null;
		public string sConnection
		{
			get { return m_sConnection; }
			// Assigning a connection rebuilds the where tree's fixup against the new connection,
			// so assign through this property rather than the field when the tree must follow. The
			// constructors and copy write the field directly and skip that step.
			set
			{
				m_sConnection = value;
				FixupWhereTree();
			}
		}

		/// <summary>
		/// The database metadata.
		/// </summary>
		private CMetadata m_metadata = null;
		public CMetadata metadata
		{
			get { return m_metadata; }
			set { m_metadata = value; }
		}
		
		private CPageSettings m_PageSettings = new CPageSettings();
		public CPageSettings PageSettings
		{
			get { return m_PageSettings; }
			set { m_PageSettings = value; }
		}

		/// <summary>
		/// Only SetWidth, copying and deserialization write this; there is no public setter.
		/// </summary>
		private int m_iWidth = 0;
		public int iWidth
		{
			get { return m_iWidth; }
		}

		private string m_sDocumentName = "NorvavanReport";
		public string sDocumentName
		{
			get { return m_sDocumentName; }
			set { m_sDocumentName = value; }
		}

		/// <summary>
		/// A special section pair, which surrounds every page.
		/// </summary>
		private CSectionPair m_spReport = null;
		public CSectionPair spReport
		{
			get { return m_spReport; }
		}

		/// <summary>
		/// A special section pair, which surrounds each page minus the first and last.
		/// </summary>
		private CSectionPair m_spPage = null;
		public CSectionPair spPage
		{
			get { return m_spPage; }
		}

		/// <summary>
		/// An ordered list of section pairs.
		/// </summary>
		private SectionPairCollection m_SectionPairs = new SectionPairCollection();
		public SectionPairCollection SectionPairs
		{
			get { return m_SectionPairs; }
		}

		/// <summary>
		/// The detail section.
		/// </summary>
		private CSection m_sectionDetail = null;
		public CSection sectionDetail
		{
			get { return m_sectionDetail; }
		}

		/// <summary>
		/// A list of ordering directives for the SQL.
		/// </summary>
		private OrderItemCollection m_Orders = new OrderItemCollection();
		public OrderItemCollection Orders
		{
			get	{ return m_Orders; }
		}

		/// <summary>
		/// A list of extra tables, to be included in the FROM without another purpose.
		/// </summary>
		private StringCollection m_ExtraTables = new StringCollection();
		public StringCollection ExtraTables
		{
			get { return m_ExtraTables; }
		}

		/// <summary>
		/// A list of extra fields, to be included in the SELECT without another purpose.
		/// </summary>
		private ExtraFieldCollection m_ExtraFields = new ExtraFieldCollection();
		public ExtraFieldCollection ExtraFields
		{
			get { return m_ExtraFields; }
		}

		/// <summary>
		/// The criteria limiting which records we include.
		/// </summary>
		private WhereTree m_WhereTree = new WhereTree();
		public WhereTree WhereTree { get { return m_WhereTree; } }

		/// <summary>
		/// Both algorithm sets are created empty by the field initializers. Deserializing an older
		/// file that lacks them leaves these defaults in place.
		/// </summary>
		private CCSharpAlgorithms m_CSharpAlgorithms = new CCSharpAlgorithms();
		internal CCSharpAlgorithms CSharpAlgorithms
		{
			get { return m_CSharpAlgorithms; }
		}

		private CVBasicAlgorithms m_VBasicAlgorithms = new CVBasicAlgorithms();
		internal CVBasicAlgorithms VBasicAlgorithms
		{
			get { return m_VBasicAlgorithms; }
		}

		/// <summary>
		/// Copied by CopyNotAlgorithms but neither written by GetObjectData nor compared by
		/// ValueEquals.
		/// </summary>
		private int _PageCount = 0;
		public int PageCount
		{
			get { return _PageCount; }
			set { _PageCount = value; }
		}

		//
		// Methods
		//

		public CReport()
		{
			// Check license.
			if (!CLicense.bRun)
				throw new System.ComponentModel.LicenseException(typeof(LanneZo.Report.CReport));

			// Init needs m_PageSettings already set, which the field initializer guarantees,
			// because SetWidth reads it.
			Init();
		}

		/// <summary>
		/// The connection goes into the field, not the property, so the where tree is not fixed up
		/// here.
		/// </summary>
		public CReport(string sConnection, CMetadata metadata)
		{
			// Check license.
			if (!CLicense.bRun)
				throw new System.ComponentModel.LicenseException(typeof(LanneZo.Report.CReport));

			m_sConnection = sConnection;
			m_metadata = metadata;

			Init();
		}

		private void Init()
		{
			// Update the width.
			SetWidth();

			// Create the SectionPair for the report and page (the section pairs
			// themselves don't know whether the pairs are the report and page pairs
			// so we need to get them created now.
			m_spReport = new CSectionPair(this, "Report");
			// These two pairs live outside SectionPairs and are never reordered with it.
			m_spPage = new CSectionPair(this, "Page");

			// And the detail section.
			m_sectionDetail = new CSection(this, null);

			// And complete the SectionPairs with its Report reference
			// from the temporary one used in the constructor
			m_SectionPairs.Report = this;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public CReport(CReport o)
		{
			// Check license.
			if (!CLicense.bRun)
				throw new System.ComponentModel.LicenseException(typeof(LanneZo.Report.CReport));

			// The field initializers have already created empty collections, which Copy clears and
			// refills.
			Copy(o);
		}

		public void Copy(CReport o)
		{
			// Copy first shares the source's algorithm objects through CopyNotAlgorithms and then
			// replaces them with independent copies. After Copy the two reports share no algorithm
			// state.
			CopyNotAlgorithms(o);

			m_CSharpAlgorithms = new CCSharpAlgorithms(o.m_CSharpAlgorithms);
			m_VBasicAlgorithms = new CVBasicAlgorithms(o.m_VBasicAlgorithms);
		}

		internal void CopyNotAlgorithms(CReport o)
		{
			// Most members are rebuilt with copy constructors that take this report as the new
			// owner, so the copied sections point back here and not at o. The connection string,
			// width, name and extra table strings are plain values.
			m_sConnection = o.m_sConnection;
			m_metadata = new CMetadata(o.m_metadata);
			m_PageSettings = new CPageSettings(o.m_PageSettings);
			m_iWidth = o.m_iWidth;
			m_sDocumentName = o.m_sDocumentName;

			m_spReport = new CSectionPair(o.m_spReport, this);
			m_spPage = new CSectionPair(o.m_spPage, this);

			// Complete the section pair collection by copying the new report
			//reference here
			m_SectionPairs.Report = this;
			// The collection object is kept and emptied rather than replaced, so the Report
			// reference set just above stays on it.
			m_SectionPairs.Clear();
			// We need to disable the aggregate level updating right now since
			// we are copying direct from the collection
			m_SectionPairs.bUpdateAggregateLevels = false;
			foreach (CSectionPair sp in o.m_SectionPairs)
				m_SectionPairs.Add(new CSectionPair(sp, this));
			// Now re-enable it
			m_SectionPairs.bUpdateAggregateLevels = true;

			m_sectionDetail = new CSection(o.m_sectionDetail, this, null);
			
			m_Orders.Clear();
			foreach(COrderItem item in o.m_Orders)
				m_Orders.Add(new COrderItem(item));
			
			m_ExtraTables.Clear();
			foreach (string s in o.m_ExtraTables)
				m_ExtraTables.Add(s);
			
			m_ExtraFields.Clear();
			foreach (CExtraField f in o.m_ExtraFields)
				m_ExtraFields.Add(new CExtraField(f.Table, f.Field));
			
			m_WhereTree = new WhereTree(o.m_WhereTree);

			// These assignments make this report use the same algorithm objects as o, not copies
			// of them. GetConnectionString relies on that for its temporary report, and Copy
			// overwrites them afterwards.
			m_CSharpAlgorithms = o.m_CSharpAlgorithms;
			m_VBasicAlgorithms = o.m_VBasicAlgorithms;
			PageCount = o.PageCount;

		}

		/// <summary>
		/// Tests whether all the properties are equal.
		/// </summary>
		public virtual bool ValueEquals(CReport o)
		{
			//
			// Classes
			//

			// Null and different types are not equal to CReport.
			if (o == null)
				return false;
			// Comparing exact runtime types means a subclass instance never equals a base CReport,
			// even with identical fields.
			if (this.GetType() != o.GetType())
				return false;

			//
			// Data
			//

			if (m_sConnection != o.m_sConnection)
				return false;
			// m_metadata is dereferenced without a null check, so a report whose metadata is null
			// throws here instead of returning false.
			if (!m_metadata.ValueEquals(o.m_metadata))
				return false;
			if (!m_PageSettings.ValueEquals(o.m_PageSettings))
				return false;
			if (m_iWidth != o.m_iWidth)
				return false;
			if (m_sDocumentName != o.m_sDocumentName)
				return false;
			if (!m_spReport.ValueEquals(o.m_spReport))
				return false;
			if (!m_spPage.ValueEquals(o.m_spPage))
				return false;
			// Collections are compared by count first and then element by element in order. The
			// same section pairs in a different order are therefore unequal.
			if (m_SectionPairs.Count != o.m_SectionPairs.Count)
				return false;
			for (int i = 0; i < m_SectionPairs.Count; i++)
				if (!m_SectionPairs[i].ValueEquals(o.m_SectionPairs[i]))
					return false;
			if (!m_sectionDetail.ValueEquals(o.m_sectionDetail))
				return false;
			if (m_Orders.Count != o.m_Orders.Count)
				return false;
			for (int i = 0; i < m_Orders.Count; i++)
				if (!m_Orders[i].ValueEquals(o.m_Orders[i]))
					return false;
			if (m_ExtraTables.Count != o.m_ExtraTables.Count)
				return false;
			for (int i = 0; i < m_ExtraTables.Count; i++)
				if (m_ExtraTables[i] != o.m_ExtraTables[i])
					return false;
			if (m_ExtraFields.Count != o.m_ExtraFields.Count)
				return false;
			for (int i = 0; i < m_ExtraFields.Count; i++)
				if (! m_ExtraFields[i].ValueEquals(o.m_ExtraFields[i]))
					return false;
			// The where trees are compared through a static helper taking both trees, not an
			// instance call.
			if (!WhereTree.ValueEquals(m_WhereTree, o.m_WhereTree))
				return false;
			if (!m_CSharpAlgorithms.ValueEquals(o.m_CSharpAlgorithms))
				return false;
			if (!m_VBasicAlgorithms.ValueEquals(o.m_VBasicAlgorithms))
				return false;

			return true;
		}

		/// <summary>
		/// Resets the page width.
		/// </summary>
		public void SetWidth()
		{
			// When the printer settings are valid, the width is the page bounds minus both side
			// margins. For example, a bounds width of 850 with margins of 100 on each side gives
			// 650. Otherwise the fixed fallback of 627 is used.
			if (m_PageSettings.PrinterSettings.IsValid)
				m_iWidth = m_PageSettings.Bounds.Width 
						   - m_PageSettings.Margins.Right
						   - m_PageSettings.Margins.Left;
			else
				m_iWidth = 627;
		}

		#region Serialization
		/// <summary>
		/// The version number written here drives the branches in the deserialization constructor.
		/// Any new field needs a higher version and a matching version check on read.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				//
				// Data.
				//
			
				info.AddValue("ReportVersion",			7);

				info.AddValue("Connection",				m_sConnection);
				info.AddValue("Metadata",				m_metadata);
				info.AddValue("PageSettings",			m_PageSettings);
				info.AddValue("SectionPairReport",		m_spReport);
				info.AddValue("SectionPairPage",		m_spPage);
				info.AddValue("SectionPairs",			m_SectionPairs);
				info.AddValue("SectionDetail",			m_sectionDetail);
				info.AddValue("Width",	 				m_iWidth);
				info.AddValue("WhereTree",				m_WhereTree);
				info.AddValue("Orders",			 		m_Orders);
				info.AddValue("ExtraTables",	 		m_ExtraTables);
				info.AddValue("ExtraFields",	 		m_ExtraFields);
				info.AddValue("CSharpAlgorithms",		m_CSharpAlgorithms);
				info.AddValue("VBasicAlgorithms",		m_VBasicAlgorithms);
				info.AddValue("sDocumentName",			m_sDocumentName);
			}
			catch(System.Runtime.Serialization.SerializationException ex)
			{
				// A SerializationException is shown to the user and not rethrown, so the values
				// after the failing one are not added and the save continues.
				MessageBox.Show(ex.ToString());
			}
		}
		
		/// <summary>
		/// The field initializers run before this body, so any value an older version did not store
		/// keeps its default: an empty collection, new algorithm sets, or the default document
		/// name.
		/// </summary>
		public CReport(SerializationInfo info, StreamingContext context)
		{
			// Check license.
			if (!CLicense.bRun)
				throw new System.ComponentModel.LicenseException(typeof(LanneZo.Report.CReport));

			try
			{
				//
				// Version, for backwards compatibility.
				//

				int iVersion = info.GetInt32("ReportVersion");

				//
				// Data.
				//

				m_sConnection = info.GetValue("Connection",				typeof(string)) as string;
				// Values read with "as" become null rather than throwing if the stored type
				// differs.
				m_metadata = info.GetValue("Metadata",					typeof(CMetadata)) as CMetadata;
				m_PageSettings = info.GetValue("PageSettings",			typeof(CPageSettings)) as CPageSettings;
				m_spReport = info.GetValue("SectionPairReport",			typeof(CSectionPair)) as CSectionPair;
				m_spPage = info.GetValue("SectionPairPage",				typeof(CSectionPair)) as CSectionPair;
				m_sectionDetail = info.GetValue("SectionDetail",		typeof(CSection)) as CSection;
				m_iWidth = info.GetInt32("Width");

				//
				// Algorithms.
				//

				if (iVersion >= 2)
					m_CSharpAlgorithms = info.GetValue("CSharpAlgorithms",		typeof(CCSharpAlgorithms)) as CCSharpAlgorithms;

				// The version gates read as follows. C# algorithms are stored from version 2, VB
				// algorithms from 4 and the document name from 5. Extra fields inside the
				// ArrayList layout are stored from version 3.
				if (iVersion >= 4)
					m_VBasicAlgorithms = info.GetValue("VBasicAlgorithms",		typeof(CVBasicAlgorithms)) as CVBasicAlgorithms;

				//
				// DocumentName.
				// Before Version 5 this keeps its default value.
				//
				if (iVersion >= 5)
					m_sDocumentName = info.GetString("sDocumentName");

				//
				// Up to Version 5, ArrayLists are used.
				//

				if (iVersion < 6)
				{
					//
					// Section Pairs.
					//

					ArrayList al = info.GetValue("SectionPairs", typeof(ArrayList)) as ArrayList;

					// Unlike the version 6+ branch, this branch reuses the initializer's
					// collection and sets its Report to this. The section pairs are added as
					// deserialized, without copying.
					m_SectionPairs.Clear();
					m_SectionPairs.Report = this;
					foreach(CSectionPair item in al)
						m_SectionPairs.Add(item);

					//
					// Orders.
					//

					al = info.GetValue("Order", typeof(ArrayList)) as ArrayList;

					// Pre-version-6 files store orders under "Order", tables under "Tables" and
					// fields under "Fields", not the names GetObjectData writes now.
					m_Orders.Clear();
					foreach (COrderItem item in al)
						m_Orders.Add(item);

					//
					// ExtraTables.
					//

					al = info.GetValue("Tables", typeof(ArrayList)) as ArrayList;

					m_ExtraTables.Clear();
					foreach (string item in al)
						m_ExtraTables.Add(item);

					//
					// ExtraFields.
					// This was introduced in Version 3.
					//

					if (iVersion >= 3)
					{
						// For versions 1 and 2 this block is skipped and ExtraFields stays empty.
						al = info.GetValue("Fields", typeof(ArrayList)) as ArrayList;
						m_ExtraFields.Clear();
						foreach (CExtraField item in al)
							m_ExtraFields.Add(item);
					}
				}

				//
				// Version 6+, standard collections are used.
				//

				else
				{
					// The deserialized collections replace the initializer's instances outright.
					// Their internal state, including the section pair collection's Report, comes
					// from the stream and is not set here.
					m_SectionPairs = info.GetValue("SectionPairs", typeof(SectionPairCollection)) as SectionPairCollection;
					m_Orders = info.GetValue("Orders", typeof(OrderItemCollection)) as OrderItemCollection;
					m_ExtraTables = info.GetValue("ExtraTables", typeof(StringCollection)) as StringCollection;
					m_ExtraFields = info.GetValue("ExtraFields", typeof(ExtraFieldCollection)) as ExtraFieldCollection;
				}

				//
				// Where Tree.
				//

				if (iVersion < 7)
					m_WhereTree = info.GetValue("Where", typeof(WhereTree)) as WhereTree;
				else
					m_WhereTree = info.GetValue("WhereTree", typeof(WhereTree)) as WhereTree;
				
			}
			catch(Exception ex)
			{
				// Any failure is shown and then rethrown, so BinaryFormatter.Deserialize fails and
				// no partly built report is returned.
				MessageBox.Show(ex.ToString());
				throw;
			}
		}

		//
		// Deserialization callback.
		//

		public void OnDeserialization(object sender)
		{
			// Fixup the Section objects.
			//
			FixupSections();

			// Fixup the Where tree.
			//
			FixupWhereTree();
		}

		/// <summary>
		/// Fixup the where tree.
		/// </summary>
		private void FixupWhereTree()
		{
			// Metadata is passed as null, so this fixup depends only on the connection string.
			CSql sql = new CSql(sConnection, null);
			m_WhereTree.Fixup(sql);
		}

		/// <summary>
		/// Some things aren't worth their own serialization, so instead make them, well, FIXUP!
		/// </summary>
		public void Fixup()
		{
			// Only the metadata is fixed up. Sections and the where tree are handled by
			// OnDeserialization.
			if (m_metadata != null) m_metadata.Fixup();
		}

		/// <summary>
		/// Fixup all the Section objects.
		/// </summary>
		private void FixupSections()
		{
			// Walks the same structure as CheckSections: report pair, page pair, each grouping
			// pair in order, then the detail section.
			FixupSections(m_spReport);
			FixupSections(m_spPage);
			foreach (CSectionPair sp in m_SectionPairs)
				FixupSections(sp);
			FixupSections(m_sectionDetail);
		}

		private void FixupSections(CSectionPair sp)
		{
			FixupSections(sp.sectionHeader);
			FixupSections(sp.sectionFooter);
		}

		private void FixupSections(CSection s)
		{
			// A control with no owning section is reattached to the section that lists it. The
			// assert flags that case in debug builds, because a correct stream never needs it.
			foreach (LanneZo.Controls.CControlBase c in s.Controls)
				if (c.section == null)
				{
					Debug.Assert(false);
					c.section = s;
				}
		}
		
		//
		// DEBUG
		//

		private void CheckSections()
		{
			// These checks exist only as Debug.Assert calls, so release builds do nothing here.
			Debug.Assert(m_SectionPairs.Report == this);
			
			CheckSections(m_spReport);
			CheckSections(m_spPage);
			foreach (CSectionPair sp in m_SectionPairs)
				CheckSections(sp);
			CheckSections(m_sectionDetail);
		}

		private void CheckSections(CSectionPair sp)
		{
			// Each pair must point at this report, and each pair's header and footer must point
			// back at that pair.
			Debug.Assert(sp.report == this);
			Debug.Assert(sp.sectionHeader.SectionPair == sp);
			Debug.Assert(sp.sectionFooter.SectionPair == sp);
			CheckSections(sp.sectionHeader);
			CheckSections(sp.sectionFooter);
		}

		private void CheckSections(CSection s)
		{
			Debug.Assert(s.report == this);
			foreach (LanneZo.Controls.CControlBase c in s.Controls)
				Debug.Assert(c.section == s);
		}
		//
		// END
		//
		#endregion

		public void SaveToFile(string filename)
		{
			// The file is created or truncated before any serialization, so a failure part-way
			// leaves a partial file.
			Stream stream = File.Open(filename, FileMode.Create);
			BinaryFormatter bf = new BinaryFormatter();

			try
			{
				// Save the ReportHeader.
				bf.Serialize(stream, new ReportHeader());

				// Save the CReport object.
				bf.Serialize(stream, this);
			}
			finally
			{
				// The stream is closed even if serialization throws, and the exception still
				// propagates.
				stream.Close();
			}
		}

		public void LoadFromFile(string filename)
		{
			// The custom binder maps type names found in the stream during both Deserialize calls
			// below.
			Stream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new DeserializationBinder();

			CReport report = null;
			try
			{
				// Files without a header hold the report as their first object. Newer files hold a
				// ReportHeader first and the report second.
				object obj = bf.Deserialize(stream);
				if (obj is CReport)
				{
					//
					// Old format.
					//
					report = (CReport)obj;
				}
				else if (obj is ReportHeader)
				{
					//
					// New format.
					//

					// Check the report header.
					ReportHeader rheaderLoaded = (ReportHeader)obj;
					ReportHeader rheaderSaveFormat = new ReportHeader();
					// The loaded header is compared with the one this build writes. A file saved
					// by a newer format raises VersionException rather than being read.
					if (rheaderLoaded > rheaderSaveFormat)
						throw new VersionException(rheaderLoaded);
					
					// Load the report.
					report = bf.Deserialize(stream) as CReport;
				}
				else
					throw new Exception("This is not an LanneZo file.");
			}
			finally
			{
				stream.Close();
			}

			// The loaded report is prepared and checked first, then deep-copied into this
			// instance. This object's identity is kept, and the rebuilt sections point at this,
			// not at the temporary report.
			report.Fixup();
			report.CheckSections();

			Copy(report);
			CheckSections();
		}

		public void Print()
		{
			// Printing is delegated entirely to CPrintDocument, which receives this report.
			CPrintDocument document = new CPrintDocument(this);
			document.Print();
		}

		public void MoveSectionPairIn(int i)
		{
			// Moving in swaps pair i with i-1, so i must be 1 to Count-1. For example, with 3
			// pairs, i = 2 swaps pairs 2 and 1. An out-of-range i only fires a debug assert;
			// release builds silently do nothing.
			if (i < 1 || i > m_SectionPairs.Count - 1)
				Debug.Assert(false);
			else
				SwapSectionPairs(i, i-1);
		}

		public void MoveSectionPairOut(int i)
		{
			// Moving out swaps pair i with i+1, so i must be 0 to Count-2. With a single pair, no
			// index is valid.
			if (i < 0 || i > m_SectionPairs.Count - 2)
				Debug.Assert(false);
			else
				SwapSectionPairs(i, i+1);
		}

		public void SwapSectionPairs(int i, int j)
		{
			Debug.Assert(i >= 0 && i < m_SectionPairs.Count);
			Debug.Assert(j >= 0 && j < m_SectionPairs.Count);
			Debug.Assert(i != j);

			// The pairs are swapped in place through the collection indexer and then every
			// section's aggregate levels are swapped with the same indices. Both steps are needed
			// so aggregates keep referring to the same grouping.
			CSectionPair sp = m_SectionPairs[i];
			m_SectionPairs[i] = m_SectionPairs[j];
			m_SectionPairs[j] = sp;

			SwapAggregateLevels(i, j);
		}

		/// <summary>
		/// The index is applied to the report pair, page pair, every grouping pair and the detail
		/// section, so that no section's aggregate levels disagree with the others.
		/// </summary>
		public void IncrementAggregateLevelsFromIndexOutwards(int index)
		{
			m_spReport.IncrementAggregateLevelsFromIndexOutwards(index);
			m_spPage.IncrementAggregateLevelsFromIndexOutwards(index);

			foreach (CSectionPair csp in SectionPairs)
				csp.IncrementAggregateLevelsFromIndexOutwards(index);

			m_sectionDetail.IncrementAggregateLevelsFromIndexOutwards(index);
		}

		public void DecrementAggregateLevelsFromIndexOutwards(int index)
		{
			m_spReport.DecrementAggregateLevelsFromIndexOutwards(index);
			m_spPage.DecrementAggregateLevelsFromIndexOutwards(index);

			foreach (CSectionPair csp in SectionPairs)
				csp.DecrementAggregateLevelsFromIndexOutwards(index);

			m_sectionDetail.DecrementAggregateLevelsFromIndexOutwards(index);
		}

		public void SwapAggregateLevels(int i, int j)
		{
			m_spReport.SwapAggregateLevels(i, j);
			m_spPage.SwapAggregateLevels(i, j);

			foreach (CSectionPair csp in SectionPairs)
				csp.SwapAggregateLevels(i, j);

			m_sectionDetail.SwapAggregateLevels(i, j);
		}

		public void MoveOrderUp(int i)
		{
			// Same bounds rule as the section pair moves: up needs i of at least 1, and down needs
			// i of at most Count-2.
			if (i < 1 || i > m_Orders.Count - 1)
				Debug.Assert(false);
			else
				SwapOrders(i, i-1);
		}

		public void MoveOrderDown(int i)
		{
			if (i < 0 || i > m_Orders.Count - 2)
				Debug.Assert(false);
			else
				SwapOrders(i, i+1);
		}

		private void SwapOrders(int i, int j)
		{
			Debug.Assert(i >= 0 && i < m_Orders.Count);
			Debug.Assert(j >= 0 && j < m_Orders.Count);
			Debug.Assert(i != j);

			// Swapping orders changes only the ORDER BY sequence; unlike section pairs, no
			// aggregate levels are touched.
			COrderItem item = m_Orders[i];
			m_Orders[i] = m_Orders[j];
			m_Orders[j] = item;
		}

		public void MoveExtraTableUp(int i)
		{
			if (i < 1 || i > m_ExtraTables.Count - 1)
				Debug.Assert(false);
			else
				SwapExtraTables(i, i-1);
		}

		public void MoveExtraTableDown(int i)
		{
			if (i < 0 || i > m_ExtraTables.Count - 2)
				Debug.Assert(false);
			else
				SwapExtraTables(i, i+1);
		}
		
		private void SwapExtraTables(int i, int j)
		{
			Debug.Assert(i >= 0 && i < m_ExtraTables.Count);
			Debug.Assert(j >= 0 && j < m_ExtraTables.Count);
			Debug.Assert(i != j);

			string s = m_ExtraTables[i];
			m_ExtraTables[i] = m_ExtraTables[j];
			m_ExtraTables[j] = s;
		}

		public void MoveExtraFieldUp(int i)
		{
			if (i < 1 || i > m_ExtraFields.Count - 1)
				Debug.Assert(false);
			else
				SwapExtraFields(i, i-1);
		}

		public void MoveExtraFieldDown(int i)
		{
			if (i < 0 || i > m_ExtraFields.Count - 2)
				Debug.Assert(false);
			else
				SwapExtraFields(i, i+1);
		}

		private void SwapExtraFields(int i, int j)
		{
			Debug.Assert(i >= 0 && i < m_ExtraFields.Count);
			Debug.Assert(j >= 0 && j < m_ExtraFields.Count);
			Debug.Assert(i != j);

			CExtraField f = m_ExtraFields[i];
			m_ExtraFields[i] = m_ExtraFields[j];
			m_ExtraFields[j] = f;
		}

		/// <summary>
		/// Return the SQL statement, basically constituting the Arrangement and the Filter.
		/// </summary>
		public string sql
		{
			get
			{
				// The getter builds a fresh CSql on every read. It has side effects:
				// DetectUnjoinedTables may show dialogs and append link tables to ExtraTables.
				CSql sql = new CSql(m_sConnection, m_metadata);

				// Columns are added in layout order: report header, page header, each grouping
				// pair (its group field, header, then footer), detail, page footer, report footer.
				AddSelect(sql, m_spReport.sectionHeader);
				AddSelect(sql, m_spPage.sectionHeader);
				foreach (CSectionPair sp in m_SectionPairs)
				{
					// Special case for sections pairs based on tables not in the 
					//metadata, ie. detail.
					if (m_metadata.GetTable(sp.sTable) != null)
						sql.AddSelect(sp.sTable, sp.sField, sp.sAlias);
					AddSelect(sql, sp.sectionHeader);
					AddSelect(sql, sp.sectionFooter);
				}
				AddSelect(sql, m_sectionDetail);
				AddSelect(sql, m_spPage.sectionFooter);
				AddSelect(sql, m_spReport.sectionFooter);

				foreach (COrderItem item in m_Orders)
					sql.AddOrder(item);

				foreach (string s in m_ExtraTables)
					sql.AddTable(s);

				foreach (CExtraField field in m_ExtraFields)
					sql.AddSelect(field.Table, field.Field, field.Alias);

				// Only WhereItem nodes are examined. Each operand in field mode brings its table
				// into FROM before the where tree itself is added.
				foreach (object o in m_WhereTree)
				{
					if (o is WhereItem)
					{
						WhereItem item = (WhereItem)o;
						if (item.lhs.Mode == WhereItemItem.EMode.field)
							sql.AddTable(item.lhs.Table);
						if (item.rhs.Mode == WhereItemItem.EMode.field)
							sql.AddTable(item.rhs.Table);
					}
				}
				sql.AddWhereTree(m_WhereTree);
				
				// This runs last so that every table gathered above is considered when checking
				// joins.
				DetectUnjoinedTables(sql);

				return sql.sStatement;
			}
		}

		private void AddSelect(CSql sql, CSection section)
		{
			foreach (CControlBase c in section.Controls)
			{
				// Both checks are independent ifs, and controls of other types contribute nothing.
				if (c is CData)
				{
					CData data = c as CData;
					sql.AddSelect(data.sTable, data.sField, data.sAlias);
				}

				if (c is CAggregate)
				{
					CAggregate aggregate = c as CAggregate;
					// Count-records aggregates need no column. Other aggregates are skipped when
					// their table is not in the metadata.
					if (aggregate.eAggregate != eAggregate.eCountRecords)
						if (m_metadata.GetTable(aggregate.sTable) != null)
							sql.AddSelect(aggregate.sTable, aggregate.sField, aggregate.sAlias);
				}
			}
		}

		private void DetectUnjoinedTables(CSql sql)
		{
			// A suggestion is offered only when its link table is not already in the query.
			// Accepting it adds the table both to this query and permanently to ExtraTables.
			CSql.CJoinSuggestion[] suggestions = sql.GetJoinSuggestions();

			foreach (CSql.CJoinSuggestion suggestion in suggestions)
			{
				if (!sql.bIsTableAlreadyPresent(suggestion.sTableLink))
				{
					string s = "Table " + suggestion.sTableUnjoined + " is not joined.\n";
					s += suggestion.sTableLink + " joins " 
						 + suggestion.sTableUnjoined + " to " + suggestion.sTableOther + ".\n\n";
					s += "Do you want to add table " + suggestion.sTableLink + "?\n";
					if (MessageBox.Show(	s, 
										"Warning: Join tables", 
										MessageBoxButtons.YesNo, 
										MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						m_ExtraTables.Add(suggestion.sTableLink);
						sql.AddTable(suggestion.sTableLink);
					}
				}
			}

			// With a single FROM table there is nothing to join. With more, each table still
			// unjoined gets an error box, but the statement is still returned.
			if (sql.m_alFrom.Count > 1)
			{
				foreach (CSql.CFromItem item in sql.m_alFrom)
				{
					if (!sql.bIsJoined(item.sTable))
					{
						MessageBox.Show(	"Table " + item.sTable + " is not joined!\n\n" + "Please add link tables in Report Properties.",
										"Error: Join tables",
										MessageBoxButtons.OK,
										MessageBoxIcon.Error);
					}
				}
			}
		}

		/// <summary>
		/// All comparisons ignore case, so ("orders", "id") matches a control bound to ("Orders",
		/// "ID"). Grouping fields, data controls, non-count aggregates and extra fields are
		/// searched; orders and the where tree are not.
		/// </summary>
		public bool TableFieldIsIncluded(string Table, string Field)
		{
			if (TableFieldIsIncluded(m_spReport, Table, Field))
				return true;

			if (TableFieldIsIncluded(m_spPage, Table, Field))
				return true;

			foreach (CSectionPair sp in m_SectionPairs)
				if (TableFieldIsIncluded(sp, Table, Field))
					return true;

			if (TableFieldIsIncluded(m_sectionDetail, Table, Field))
				return true;

			foreach (CExtraField field in m_ExtraFields)
				if (	string.Compare(field.Table, Table, true) == 0 &&
					string.Compare(field.Field, Field, true) == 0)
					return true;

			return false;
		}

		private bool TableFieldIsIncluded(CSectionPair sp, string Table, string Field)
		{
			if (	string.Compare(sp.sTable, Table, true) == 0 &&
				string.Compare(sp.sField, Field, true) == 0)
				return true;

			if (TableFieldIsIncluded(sp.sectionHeader, Table, Field))
				return true;

			if (TableFieldIsIncluded(sp.sectionFooter, Table, Field))
				return true;

			return false;
		}

		private bool TableFieldIsIncluded(CSection section, string Table, string Field)
		{
			foreach (CControlBase c in section.Controls)
			{
				if (c is CData)
				{
					CData data = c as CData;
					if (	string.Compare(data.sTable, Table, true) == 0 &&
						string.Compare(data.sField, Field, true) == 0)
						return true;
				}

				if (c is CAggregate)
				{
					CAggregate aggregate = c as CAggregate;
					if (aggregate.eAggregate != eAggregate.eCountRecords)
						if (	string.Compare(aggregate.sTable, Table, true) == 0 &&
							string.Compare(aggregate.sField, Field, true) == 0)
							return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the connection string for a report.
		/// </summary>
		internal bool GetConnectionString(out string sConnection)
		{
			// On any failure the output stays an empty string and the method returns false.
			sConnection = "";

			// Do a local (limited) copy of the current report.
			CReport report = new CReport();
			// The temporary report shares this report's algorithm objects, because
			// CopyNotAlgorithms assigns them by reference. Compiling and instantiating below
			// therefore act on those shared objects.
			report.CopyNotAlgorithms(this);

			// Compile and instantiate.
			if (!report.Compile(true))
				return false;
			// If instantiation fails, the method returns before ReleaseObjects is called.
			if (!report.InstantiateObjects())
				return false;

			// Run OnSetConnection.
			bool bRun = report.InvokeOnSetConnection();

			// Release the assembly.
			report.ReleaseObjects();

			if (!bRun)
				return false;

			// The connection is taken from the temporary report, which OnSetConnection can change
			// through props.report. This report's own connection is left unchanged.
			sConnection = report.sConnection;
			return true;
		}

		internal bool Compile(bool bShowMessageBoxOnError)
		{
			// C# compiles first; if it fails, VB is not compiled.
			if (!CSharpAlgorithms.Compile(bShowMessageBoxOnError))
				return false;
			if (!VBasicAlgorithms.Compile(bShowMessageBoxOnError))
				return false;

			return true;
		}

		/// <summary>
		/// Calls CAlgorithms.InstantiateObject for all the CAlgorithms in this report.
		/// </summary>
		internal bool InstantiateObjects()
		{
			if (!InstantiateObjects(CSharpAlgorithms)) return false;
			if (!InstantiateObjects(VBasicAlgorithms)) return false;

			return true;
		}

		/// <summary>
		/// Helper function for InstantiateObjects
		/// </summary>
		private bool InstantiateObjects(CAlgorithms algorithms)
		{
			// An uncompiled set counts as failure, so Compile must succeed before this is called.
			if (algorithms.IsCompiled == false) return false;

			return algorithms.InstantiateObject();
		}

		internal void ReleaseObjects()
		{
			CSharpAlgorithms.ReleaseObject();
			VBasicAlgorithms.ReleaseObject();
		}

		private bool InvokeOnSetConnection()
		{
			// Build up the arguments.
			LanneZo.Algorithms.ReportProperties props = new LanneZo.Algorithms.ReportProperties();
			// The maximum level is one less than the pair count. For example, 3 pairs give 2, and
			// no pairs give -1.
			props.iMaxHeaderFooterLevel = SectionPairs.Count - 1;
			props.report = this;

			// Cancel print is ignored in this case, but needed anyway.
			PrintEventArgs e = new PrintEventArgs();

			// Invoke the method.
			return InvokeOnSetConnection(props, e);
		}

		/// <summary>
		/// This method runs the OnSetConnection algorithm for all CAlgorithms owned by this CReport.
		/// If the return value is false, the report should be terminated.
		/// </summary>
		internal bool InvokeOnSetConnection(LanneZo.Algorithms.ReportProperties props, PrintEventArgs e)
		{
			// Run each CAlgorithm.
			if (!InvokeOnSetConnection(CSharpAlgorithms, props, e)) return false;
			// The same props and event args go to both languages, so the VB handler sees whatever
			// the C# handler set. A stop from C# returns before VB runs.
			if (!InvokeOnSetConnection(VBasicAlgorithms, props, e)) return false;

			return true;
		}

		/// <summary>
		/// This method runs the OnSetConnection algorithm of one CAlgorithms.
		/// If the return value is false, the report should be terminated.
		/// </summary>
		private bool InvokeOnSetConnection(CAlgorithms algorithms, LanneZo.Algorithms.ReportProperties props, PrintEventArgs e)
		{
			// The order of checks decides the result. An uncompiled set fails. A missing handler
			// counts as success. A throwing handler fails. The handler can then stop the run
			// through props.bStopPrint or e.Cancel.
			if (algorithms.IsCompiled == false) return false;

			// Setup the argument.
			LanneZo.Algorithms.OnSetConnectionArgs args = new LanneZo.Algorithms.OnSetConnectionArgs(e);

			// Do it.
			object[] parm = { props, args };
			
			// Check the algorithm exists.
			if (algorithms.bMethodExists("OnSetConnection", parm) == false) return true;
			
			try
			{
				algorithms.invoke("OnSetConnection", parm);
			}
			catch
			{
				return false;
			}

			if (props.bStopPrint) return false;
			if (e.Cancel) return false;
			
			return true;
		}
	}
}
