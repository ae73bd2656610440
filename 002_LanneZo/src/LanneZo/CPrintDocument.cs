using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Common;
using LanneZo.Report;
using LanneZo.Controls;
using LanneZo.Algorithms;

namespace LanneZo
{
	internal partial class CPrintDocument : PrintDocument
	{
		private CReport							OriginalReport		= null;
		private	CReport							m_report			= null;		//	this is a copy of the report
		private OleDbConnection					m_connection		= null;
		private OleDbCommand					m_command			= null;
		private OleDbDataReader					m_reader			= null;

		private int								m_iPage				= 0;
		private int								m_iMaxPage			= 0;
		private	bool							m_bMaxPageSet		= false;
		private int								m_y;
		private int								m_yMax;
		private	int								m_dy;
		private int								m_iSectionPairMax;
		private int								m_iSectionPair;
		private int								m_iNextSectionPairMax;
		private int								m_iNextSectionPair;

		private bool							m_bStopPrint;

		private bool							m_bBeforeFirstRecord;
		private bool							m_bFirstRecord;
		private bool							m_bLastRecord;
		private bool							m_bTopOfPage;
		private bool							m_bPageBreakAfter;
		private bool							m_bFinishedPage;
		private bool							m_bFinishedReport;
		private bool							m_bNewRecord;
		private bool							m_bPrintReportHeader;
		private bool							m_bPrintPageHeader;
		private bool							m_bPageIsInPrintRange	= true;

		enum eState
		{
			eNone				= 0,
			eReportHeader,
			ePageHeader,
			eHeaders,
			eDetails,
			eFooters,
			ePageFooter,
			eReportFooter
		}

		private eState							m_eState			= eState.eNone;
		private eState							m_eContinueState	= eState.eNone;

		private Hashtable						m_htNext			= null;
		private Hashtable						m_htCurrent			= null;
		private Hashtable						m_htLastPrinted		= null;
		private ReportProperties				m_reportProperties	= null;
		private	PrintPageEventArgs				m_e					= null;

		public	int								iMaxPage			{ get { return m_iMaxPage; } }
		public	bool							bMaxPageSet			{ get { return m_bMaxPageSet; } }

		/// <summary>
		/// Prints a working copy of the report. Scripts are compiled into the copy, and only the
		/// page count is written back to the original.
		/// </summary>
		public CPrintDocument(CReport r)
		{
			Debug.Assert(r != null);
			OriginalReport = r;
			m_report = new CReport();
			m_report.CopyNotAlgorithms(r);
		}

		/// <summary>
		/// Scripts are compiled and instantiated before the query opens, so a compile failure stops
		/// the print without touching the database. OnSetConnection runs first so scripts can
		/// adjust the connection, or cancel, before any data is read.
		/// </summary>
		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);

			m_bStopPrint	= false;

			//	create the per-report functions
			InitReportProperties();
			CompileAlgorithms();
			InstantiateObjects();
			InvokeOnSetConnection(e);
			if (e.Cancel)
				return;
			if (m_reportProperties.bStopPrint)
				m_bStopPrint = true;
			if (m_bStopPrint)
				return;

			//	this is Windows.Forms17.2 which provids embardassingly bad mouse feedback. override it.
			using (new CWaitCursor())
			{
				//	initilaise the algorithms for this report
				InvokeOnBeginPrint(e);
			}
			if (e.Cancel)
				return;
			if (m_reportProperties.bStopPrint)
				m_bStopPrint = true;
			if (m_bStopPrint)
				return;

			DefaultPageSettings	= m_report.PageSettings;
			PrinterSettings		= m_report.PageSettings.PrinterSettings;
			DocumentName		= m_report.sDocumentName;

			string sql = m_report.sql;
			// An empty query leaves no reader. m_bStopPrint makes InitHashtables return and
			// OnPrintPage end at once.
			try
			{
				if (sql.Length == 0)
					m_bStopPrint = true;
				else
				{
					//	get the data for hte report
					m_connection = new OleDbConnection(m_report.sConnection);
					m_connection.Open();
					m_command = m_connection.CreateCommand();
					m_command.CommandText = sql;
					m_reader = m_command.ExecuteReader();
				}

				//	initialise the hashtables which hold the data and aggregates
				InitHashtables();
			}
			catch
			{
				//	OnEndPrint does not run after a failed begin, so the reader and connection
				//	opened above are closed here.
				if (m_reader != null)
					m_reader.Close();
				if (m_connection != null)
					m_connection.Close();
				throw;
			}

			//	initialise the print cycle
			m_iPage				= 0;
			m_dy = 0;
			m_dy++;
			m_bBeforeFirstRecord= true;
			m_bFirstRecord		= true;
			m_bLastRecord		= false;
			m_bPageBreakAfter	= false;
			m_eState			= eState.eNone;
			m_eContinueState	= eState.eNone;
			m_bFinishedReport	= false;
			m_bNewRecord		= false;
			m_bPrintReportHeader= false;
			m_bPrintPageHeader	= false;
			m_iSectionPairMax	= -1;
			m_iSectionPair		= -1;
			m_iNextSectionPairMax	= -1;
			m_iNextSectionPair		= -1;
		}


		/// <summary>
		/// Prints one physical page and resumes where the previous page stopped. The record cursor
		/// runs one row ahead: m_htNext holds the row just read, m_htCurrent the row being printed
		/// and m_htLastPrinted the values the page footer shows, so group changes can be detected
		/// before the current row's footers are printed.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);

			m_iPage++;
			m_e			= e;

			m_bPageIsInPrintRange	= true;
			if (PrinterSettings.PrintRange == PrintRange.SomePages)
				if (m_iPage < PrinterSettings.FromPage)
					m_bPageIsInPrintRange	= false;

			//	start printing from top of page
			m_y			= e.MarginBounds.Top;
			m_yMax		= e.MarginBounds.Bottom;
			// Space for the page footer is reserved before any body section is placed. The
			// reservation is skipped only on page 1 when the footer is suppressed there, so page 1
			// can use the full margin height.
			if (m_iPage != 1 || !m_report.spPage.sectionFooter.bDontPrintFirstRecord)
				m_yMax	-= m_report.spPage.sectionFooter.iHeight;
			m_bTopOfPage= true;
			m_bFinishedPage	= false;

			if (m_bStopPrint)
				e.HasMorePages	= false;
			else
			{
				// Only the first page primes the one-row lookahead. With no rows, the first read
				// sets m_bLastRecord and the document ends with a blank page.
				if (m_bBeforeFirstRecord)
				{
					//	fetch the first record
					NextRecord();

					//	will there be any more records?
					if (m_bLastRecord)
					{
						e.HasMorePages	= false;
						return;
					}

					//	first record
					SetNextHashtableDataOnly();

					//	update algorithm at level -1 or higher
					m_reportProperties.iCurrentMaxHeaderLevel = -1;
					m_reportProperties.iCurrentMaxFooterLevel = -1;
					EvaluateSectionPairAlgorithms(m_htNext);

					//	calc next group level
					m_iNextSectionPairMax	= m_iNextSectionPair = m_report.SectionPairs.Count - 1;
				}
				if (m_bStopPrint)
					e.HasMorePages	= false;
				else
				{
					//	initialise the print cycle
					if (m_iPage == 1)
						m_bPrintReportHeader	= true;
					m_bPrintPageHeader		= true;

					//	start printing up to the first group header
					if (m_eContinueState != eState.eReportFooter)
					{
						// m_eContinueState restores the header, detail or footer stage the last
						// page stopped in. This lets a group that broke across pages resume
						// mid-way instead of reprinting the record from its headers.
						m_eState = m_eContinueState;
						while (!m_bFinishedPage && !m_bFinishedReport && !m_bStopPrint)
							PrintRecord();
						m_eContinueState = m_eState;
					}

					if (m_bFinishedReport)
					{
						//	print the report footer
						m_eState = eState.eReportFooter;
						PrintSection(m_report.spReport.sectionFooter, true);
						if (m_bFinishedPage)
							m_eContinueState = eState.eReportFooter;
						else
							m_eContinueState = eState.eNone;
					}

					//	now show the page footer
					m_y				= m_yMax;
					m_yMax			= e.MarginBounds.Bottom;
					m_eState		= eState.ePageFooter;
					PrintSection(m_report.spPage.sectionFooter, true);

					// Another page is requested while records remain, or when the report footer
					// did not fit and must continue on the next page.
					e.HasMorePages	= (m_bFinishedReport == false || m_eContinueState == eState.eReportFooter);

					if (m_bStopPrint)
						e.HasMorePages	= false;
					else
					{
						if (PrinterSettings.PrintRange == PrintRange.SomePages)
							if (m_iPage >= PrinterSettings.ToPage)
								e.HasMorePages	= false;

						// Pages before FromPage are laid out but drawn nothing, because every draw
						// is gated on m_bPageIsInPrintRange. Calling OnPrintPage again reuses the
						// same event arguments, so skipped pages never reach the printer and the
						// count keeps advancing. Recursion depth grows with FromPage.
						if (!m_bPageIsInPrintRange && e.HasMorePages)
							OnPrintPage(e);

						m_e				= null;
					}
				}
			}
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint(e);

			if (m_reader != null)
				m_reader.Close();
			m_reader						= null;
			m_command						= null;
			if (m_connection != null)
				m_connection.Close();
			if (m_connection != null)
				m_connection.Dispose();
			m_connection					= null;

			//	if printing all pages, store the max number of pages
			if (PrinterSettings.PrintRange == PrintRange.AllPages)
			{
				m_iMaxPage					= m_iPage;
				m_bMaxPageSet				= true;

				m_report.PageCount			= m_iPage;
				OriginalReport.PageCount	= m_iPage;
			}

			//	this is Windows.Forms17.2 which provids embardassingly bad mouse feedback. override it.
			using (new CWaitCursor())
			{
				//	dispose of the algorithms for this report
				InvokeOnEndPrint(e);
			}
			InvokeDispose();
			ReleaseObjects();
		}


		/// <summary>
		/// Failure here and in InstantiateObjects makes OnBeginPrint return before any connection
		/// is opened.
		/// </summary>
		private void CompileAlgorithms()					{ if (!m_report.Compile(true)) m_bStopPrint = true; }
		private void InstantiateObjects()					{ if (!m_report.InstantiateObjects()) m_bStopPrint = true; }
		private void InvokeOnSetConnection(PrintEventArgs e){ m_report.InvokeOnSetConnection(m_reportProperties, e); }

		private void InvokeOnBeginPrint(PrintEventArgs e)
		{
			InvokeOnBeginPrint(m_report.CSharpAlgorithms, e);
			InvokeOnBeginPrint(m_report.VBasicAlgorithms, e);
		}
		private void InvokeOnBeginPrint(CAlgorithms algorithms, PrintEventArgs e)
		{
			if (!algorithms.IsCompiled)
				return;

			//	prepare the arguments to pass to OnBeginPrint()
			OnBeginPrintArgs obpargs	= new OnBeginPrintArgs(e);

			//	and the algorithm's arguments
			object[] args				= new object[] {m_reportProperties, obpargs};
			if (!algorithms.bMethodExists("OnBeginPrint", args))
				return;

			//	and finally...
			try
			{
				algorithms.invoke("OnBeginPrint", args);
			}
			catch
			{
				m_bStopPrint			= true;
			}
		}

		private void InvokeOnEndPrint(PrintEventArgs e)
		{
			InvokeOnEndPrint(m_report.CSharpAlgorithms, e);
			InvokeOnEndPrint(m_report.VBasicAlgorithms, e);
		}
		private void InvokeOnEndPrint(CAlgorithms algorithms, PrintEventArgs e)
		{
			// Only an instance made for this print: after a failed compile the other language's
			// algorithms may be compiled still, from an earlier print, with no instance.
			if (!algorithms.IsInstantiated)
				return;

			//	prepare the arguments to pass to OnEndPrint()
			OnEndPrintArgs onepargs		= new OnEndPrintArgs(e);

			//	and the algorithm's arguments
			object[] args				= new object[] {m_reportProperties, onepargs};
			if (!algorithms.bMethodExists("OnEndPrint", args))
				return;

			//	and finally...
			try
			{
				algorithms.invoke("OnEndPrint", args);
			}
			catch
			{
				m_bStopPrint			= true;
			}
		}

		private void InvokeDispose()
		{
			InvokeDispose(m_report.CSharpAlgorithms);
			InvokeDispose(m_report.VBasicAlgorithms);
		}
		private void InvokeDispose(CAlgorithms algorithms)
		{
			if (!algorithms.IsInstantiated)
				return;

			//	the algorithm's arguments
			object[] args				= new object[] {};
			if (!algorithms.bMethodExists("Dispose", args))
				return;

			//	and finally...
			try
			{
				algorithms.invoke("Dispose", args);
			}
			catch
			{
				m_bStopPrint			= true;
			}
		}

		private void ReleaseObjects()
		{
			ReleaseObjects(m_report.CSharpAlgorithms);
			ReleaseObjects(m_report.VBasicAlgorithms);
		}
		private void ReleaseObjects(CAlgorithms algorithms)	{ algorithms.ReleaseObject(); }



		/// <summary>
		/// Every field and script alias gets one slot per group level plus one for the report. For
		/// example, 2 section pairs give arrays of length 3. Field and alias names must be unique,
		/// because Hashtable.Add throws on a duplicate key.
		/// </summary>
		private void InitHashtables()
		{
			//	early exit on error condition
			if (m_bStopPrint)
				return;

			//	we need a hashtable for the database fields and each algorithm
			//	thus, we need to know how many algorithms
			int nAlgorithms = m_report.SectionPairs.Count + 1;

			//	create the Hashtables
			m_htNext		= new Hashtable();
			m_htCurrent		= new Hashtable();
			m_htLastPrinted	= new Hashtable();

			//	initialise the hashtable with the database fields
			for (int i = 0 ; i < m_reader.FieldCount ; i++)
			{
				string sField			= m_reader.GetName(i);
				Type type				= m_reader.GetFieldType(i);
				m_htNext.Add(sField,		new CHashTableData(sField, false, nAlgorithms, type));
				m_htCurrent.Add(sField,		new CHashTableData(sField, false, nAlgorithms, type));
				m_htLastPrinted.Add(sField,	new CHashTableData(sField, false, nAlgorithms, type));
			}

			//	initialise the hashtable with the report's algorithms
			InitHashtables(m_report.CSharpAlgorithms);
			InitHashtables(m_report.VBasicAlgorithms);

			//	initialise the hashtable with the count of records aggregate
			m_htNext.Add("CountOfRecords",		new int[nAlgorithms]);
			m_htCurrent.Add("CountOfRecords",	new int[nAlgorithms]);
			m_htLastPrinted.Add("CountOfRecords",new int[nAlgorithms]);
		}
		private void InitHashtables(CAlgorithms algorithms)
		{
			//	we need a hashtable for the database fields and each algorithm
			//	thus, we need to know how many algorithms
			int nAlgorithms = m_report.SectionPairs.Count + 1;

			//	initialise the hashtable with the report's algorithms
			StringCollection dataAlgorithms	= algorithms.DataAlgorithms;
			foreach(string sMethod in dataAlgorithms)
			{
				Type type				= algorithms.GetReturnType(sMethod);

				//	has an exception occurred during compilation
				if (type == null)		{ Debug.Assert(false); m_bStopPrint = true; return; }

				//	add the algorithm - using the Alias
				string sAlias			= algorithms.sAlias(sMethod);
				m_htNext.Add(sAlias, new CHashTableData(sAlias, true, nAlgorithms, type));
				m_htCurrent.Add(sAlias, new CHashTableData(sAlias, true, nAlgorithms, type));
				m_htLastPrinted.Add(sAlias, new CHashTableData(sAlias, true, nAlgorithms, type));
			}
		}

		private void InitReportProperties()
		{
			m_reportProperties					= new ReportProperties();
			m_reportProperties.report			= m_report;
			m_reportProperties.iMaxHeaderFooterLevel = m_report.SectionPairs.Count - 1;
		}

		/// <summary>
		/// Copies values and per-level aggregates into htDest, which must already hold every key of
		/// htFrom. The int[] entry is always the CountOfRecords array.
		/// </summary>
		private void CopyHashTable(Hashtable htFrom, Hashtable htDest)
		{
			//	we need a hashtable for the database fields and each algorithm
			//	thus, we need to know how many algorithms
			int nAlgorithms = m_report.SectionPairs.Count + 1;

			//	initialise the hashtable with the database fields
			foreach (object o in htFrom.Values)
			{
				//	the aggregates at each level
				if (o is int[])
				{
					int[]	s	= o as int[];
					int[]	d	= htDest["CountOfRecords"] as int[];
					for (int i = 0 ; i < nAlgorithms ; i++)
						d[i]		= s[i];
				}

				//	the value for the item
				if (o is CHashTableData)
				{
					CHashTableData	s	= o as CHashTableData;
					CHashTableData	d	= htDest[s.sAlias] as CHashTableData;
					d.oData			= s.oData;

					for (int i = 0 ; i < nAlgorithms ; i++)
					{
						d.iaCountData[i]= s.iaCountData[i];
						d.iaCountNull[i]= s.iaCountNull[i];
						d.oaMinimum[i]	= s.oaMinimum[i];
						d.oaMaximum[i]	= s.oaMaximum[i];
						d.oaSum[i]		= s.oaSum[i];
					}
				}
			}
		}
		private void CopyHashTableDataOnly(Hashtable htFrom, Hashtable htDest)
		{
			//	initialise the hashtable with the database fields
			foreach (object o in htFrom.Values)
			{
				//	the value for the item
				if (o is CHashTableData)
				{
					CHashTableData	s	= o as CHashTableData;
					CHashTableData	d	= htDest[s.sAlias] as CHashTableData;
					d.oData			= s.oData;
				}
			}
		}


		/// <summary>
		/// Advances to the next record only when the previous record finished its footers, which is
		/// state eNone. Otherwise it re-enters the stage that ran out of room.
		/// </summary>
		private void PrintRecord()
		{
			bool bRecordLimitedByFooter = (m_eState != eState.eNone);
			Debug.Assert(!m_bLastRecord || bRecordLimitedByFooter);
			if (!m_bLastRecord && !bRecordLimitedByFooter)
			{
				//	shift the next/current hashtables
				Shift();
				m_reportProperties.iCurrentMaxHeaderLevel	= m_iSectionPairMax;

				//	update the aggregates which do not relate to SectionPair values
				//	this code is different because the code path for the first record does not do it
				UpdateNonAlgorithmAggregates(m_htCurrent, m_iSectionPairMax);
				UpdateSectionPairAlgorithmAggregates(m_htCurrent, m_iSectionPairMax);

				//	get the next record
				NextRecord();

				//	is the current record the last one?
				if (!m_bLastRecord)
				{
					//	get the next hastable data
					SetNextHashtableDataOnly();

					//	update algorithm at level 0 or higher
					m_reportProperties.iCurrentMaxFooterLevel = -1;
					EvaluateSectionPairAlgorithms(m_htNext);

					//	we may now know that there are no more records
					if (m_reportProperties.bLastRecord)
						m_bLastRecord			= true;
				}

				// Must run after the next row is loaded, because the footer level depends on
				// comparing current against next.
				SetNextSectionPairLevel();

				//	update all other algorithms and aggregates, base them upon the next record
				m_reportProperties.iCurrentMaxFooterLevel	= m_iNextSectionPairMax;
				EvaluateAndUpdateAggregatesForRemainingAlgorithms(m_htCurrent, m_iSectionPairMax);
				if (m_reportProperties.bStopPrint)
					m_bStopPrint			= true;

				m_eState = eState.eHeaders;
			}

			//	now print the record
			if (m_bPrintReportHeader)
			{
				m_bPrintReportHeader		= false;
				m_eState					= eState.eReportHeader;
				PrintSection(m_report.spReport.sectionHeader, true);
				m_eState					= eState.eHeaders;

				//	page breaking after the section is as if the breaking was before the next section
				if (m_report.spReport.sectionHeader.bPageBreakAfter)
				{
					m_bFinishedPage			= true;
					return;
				}
			}

			if (m_eState == eState.eHeaders)
				PrintHeaders();
			if (m_bFinishedPage)
				return;

			if (m_eState == eState.eDetails)
				PrintDetails();
			if (m_bFinishedPage)
				return;

			if (m_eState == eState.eFooters)
				PrintFooters();
			if (m_bFinishedPage)
				return;

			//	check I have really finished the report - otherwise I re-enter before the pagefooter
			if (m_bLastRecord)
				m_bFinishedReport = true;
		}
		/// <summary>
		/// Prints headers from index m_iSectionPairMax down to 0. If a page breaks mid-way,
		/// m_iSectionPair keeps the index still to print so the next page resumes there.
		/// </summary>
		private void PrintHeaders()
		{
			//	there may be no headers, in which case the start condition will be -1
			if (m_iSectionPairMax >= 0)
			{
				// Clamps a resume index left over from a deeper change. It is -1 after a completed
				// pass, which makes the loop start at the max.
				if (m_iSectionPair > m_iSectionPairMax)			m_iSectionPair = m_iSectionPairMax;

				//	print section headers, from deep to shallow
				while (m_iSectionPair >= 0)
				{
					CSectionPair sectionPair	= m_report.SectionPairs[m_iSectionPair];

					PrintSection(sectionPair.sectionHeader, true);
					if (m_bFinishedPage)
						return;

					m_iSectionPair--;
				}
				m_iSectionPair				= -1;
			}

			m_eState = eState.eDetails;
		}
		private void PrintDetails()
		{
			PrintSection(m_report.sectionDetail, true);
			if (m_bFinishedPage)
				return;

			m_eState = eState.eFooters;
		}
		/// <summary>
		/// Prints footers from index 0 up to m_iNextSectionPairMax, the reverse of the header
		/// order, and resumes at m_iNextSectionPair after a page break.
		/// </summary>
		private void PrintFooters()
		{
			//	there may be no footers, in which case the start condition will be -1
			if (m_iNextSectionPairMax >= 0)
			{
				// A value of -1 means a fresh pass, so it starts at index 0.
				if (m_iNextSectionPair < 0)						m_iNextSectionPair = 0;

				//	print section footers, from deep to shallow
				while (m_iNextSectionPair <= m_iNextSectionPairMax)
				{
					CSectionPair sectionPair	= m_report.SectionPairs[m_iNextSectionPair];

					PrintSection(sectionPair.sectionFooter, true);
					if (m_bFinishedPage)
						return;

					m_iNextSectionPair++;
				}
				// After a completed pass the index is left at the max. Shift copies it into
				// m_iSectionPair, and PrintHeaders clamps it.
				m_iNextSectionPair			= m_iNextSectionPairMax;
			}
			m_eState = eState.eNone;
		}

		/// <summary>
		/// The first call only clears m_bBeforeFirstRecord. The second clears m_bFirstRecord, so
		/// that flag stays true while the first row is current.
		/// </summary>
		private void NextRecord()
		{
			if (m_bBeforeFirstRecord)
				m_bBeforeFirstRecord		= false;
			else
				if (m_bFirstRecord)
					m_bFirstRecord			= false;

			if (!m_reader.Read())
				m_bLastRecord				= true;
			//	this could not have been set in OnFirstRecord()
			if (m_reportProperties.bLastRecord)
				m_bLastRecord				= true;

			//	if this is the last record, sync the reportProperties flag
			m_reportProperties.bLastRecord	= m_bLastRecord;
		}
		/// <summary>
		/// Copies only the raw field values. Script aliases in m_htNext are filled by evaluation.
		/// </summary>
		private void SetNextHashtableDataOnly()
		{
			//	read the data into the next hastable
			Debug.Assert(!m_bLastRecord);
			for (int i = 0 ; i < m_reader.FieldCount ; i++)
			{
				String sAlias				= m_reader.GetName(i);
				object oData				= m_reader.GetValue(i);	

				CHashTableData	hashTableData	= m_htNext[sAlias] as CHashTableData;
				if (hashTableData == null)
					Debug.Assert(false);
				else
					hashTableData.oData		= oData;
			}
		}

		/// <summary>
		/// Moves only the data values forward. Aggregates in m_htCurrent keep accumulating across
		/// records.
		/// </summary>
		private void Shift()
		{
			//	this cannot be called in the first or last record case
			Debug.Assert(!m_bLastRecord);

			//	copy the columns from next to current
			foreach(object o in m_htNext.Values)
			{
				CHashTableData	dataNext	= o as CHashTableData;
				if (dataNext == null)
					continue;

				CHashTableData	dataCurrent	= m_htCurrent[dataNext.sAlias] as CHashTableData;
				if (dataCurrent == null)
					Debug.Assert(false);
				else
					dataCurrent.oData		= dataNext.oData;
			}

			//	moving along
			m_bNewRecord					= true;
			m_iSectionPair					= m_iNextSectionPair;
			m_iSectionPairMax				= m_iNextSectionPairMax;
		}

		/// <summary>
		/// m_iNextSectionPairMax is the highest group index whose value differs between the current
		/// and next row. All lower indices close with it. After the last row every group closes. -1
		/// means no footers and no headers for the following row.
		/// </summary>
		private void SetNextSectionPairLevel()
		{
			//	maximum number of headers is the number of SectionPairsm or zero if there are none
			if (m_bLastRecord)
			{
				m_iNextSectionPair				= -1;
				m_iNextSectionPairMax			= m_report.SectionPairs.Count - 1;
				return;
			}

			//	Get the maxium level of grouping that has changed since the last group
			for (int i = m_report.SectionPairs.Count - 1 ; i >= 0 ; i--)
			{
				CSectionPair	sectionPair		= m_report.SectionPairs[i];

				if (bHasChanged(sectionPair.sAlias))
				{
					m_iNextSectionPair			= -1;
					m_iNextSectionPairMax		= i;
					return;
				}
			}

			//	if no group changes, then no sections to print
			m_iNextSectionPairMax = m_iNextSectionPair					= -1;
		}
		/// <summary>
		/// Two nulls, whether DBNull or null, count as equal, and null against a value counts as a
		/// change. Boxed values are unboxed to their own type because comparing boxed objects with
		/// == compares references. An unlisted type always reports a change.
		/// </summary>
		private bool bHasChanged(string sAlias)
		{
			//	fetch the current and next data
			CHashTableData	htCurrent	= m_htCurrent[sAlias] as CHashTableData;
			if (htCurrent == null) { Debug.Assert(false); return true; }
			object oCurrent				= htCurrent.oData;

			CHashTableData	htNext		= m_htNext[sAlias] as CHashTableData;
			if (htNext == null) { Debug.Assert(false); return true; }
			object oNext				= htNext.oData;

			//	NULL == NULL
			bool bCurrentIsNull			= (oCurrent is DBNull) || (oCurrent == null);
			bool bNextIsNull			= (oNext is DBNull) || (oNext == null);
			if (bCurrentIsNull && bNextIsNull)	return false;

			//	NULL != X
			if (bCurrentIsNull)			return true;
			if (bNextIsNull)			return true;

			//	compare 2 strongly typed items
			Debug.Assert(oCurrent.GetType() == oNext.GetType());
			if (oCurrent is bool)		return !((bool)oCurrent == (bool)oNext);
			if (oCurrent is byte)		return !((byte)oCurrent == (byte)oNext);
			if (oCurrent is char)		return !((char)oCurrent == (char)oNext);
			if (oCurrent is DateTime)	return !((DateTime)oCurrent == (DateTime)oNext);
			if (oCurrent is decimal)	return !((decimal)oCurrent == (decimal)oNext);
			if (oCurrent is double)		return !((double)oCurrent == (double)oNext);
			if (oCurrent is Guid)		return !((Guid)oCurrent == (Guid)oNext);
			if (oCurrent is short)		return !((short)oCurrent == (short)oNext);
			if (oCurrent is int)		return !((int)oCurrent == (int)oNext);
			if (oCurrent is long)		return !((long)oCurrent == (long)oNext);
			if (oCurrent is IntPtr)		return !((IntPtr)oCurrent == (IntPtr)oNext);
			if (oCurrent is sbyte)		return !((sbyte)oCurrent == (sbyte)oNext);
			if (oCurrent is float)		return !((float)oCurrent == (float)oNext);
			if (oCurrent is string)		return !((string)oCurrent == (string)oNext);
			if (oCurrent is TimeSpan)	return !((TimeSpan)oCurrent == (TimeSpan)oNext);
			if (oCurrent is ushort)		return !((ushort)oCurrent == (ushort)oNext);
			if (oCurrent is uint)		return !((uint)oCurrent == (uint)oNext);
			if (oCurrent is ulong)		return !((ulong)oCurrent == (ulong)oNext);
			if (oCurrent is UIntPtr)	return !((UIntPtr)oCurrent == (UIntPtr)oNext);

			Debug.Assert(false);
			return true;
		}

		private void EvaluateSectionPairAlgorithms(Hashtable htData)
		{
			EvaluateSectionPairAlgorithms(htData, m_report.CSharpAlgorithms);
			EvaluateSectionPairAlgorithms(htData, m_report.VBasicAlgorithms);
		}
		/// <summary>
		/// Group-field scripts are evaluated on the next row ahead of the others, since their
		/// values decide whether a group changes.
		/// </summary>
		private void EvaluateSectionPairAlgorithms(Hashtable htData, CAlgorithms algorithms)
		{
			foreach(CSectionPair sectionPair in m_report.SectionPairs)
				if (sectionPair.sTable == algorithms.Table)
					EvaluateAlgorithm(htData, algorithms, sectionPair.sField, false, 0);
		}

		private void EvaluateAndUpdateAggregatesForRemainingAlgorithms(Hashtable htData, int iLevel)
		{
			EvaluateAndUpdateAggregatesForRemainingAlgorithms(htData, iLevel, m_report.CSharpAlgorithms);
			EvaluateAndUpdateAggregatesForRemainingAlgorithms(htData, iLevel, m_report.VBasicAlgorithms);
		}
		private void EvaluateAndUpdateAggregatesForRemainingAlgorithms(Hashtable htData, int iLevel, CAlgorithms algorithms)
		{
			StringCollection dataAlgorithms		= algorithms.DataAlgorithms;
			foreach(string sMethod in dataAlgorithms)
			{
				//	skip any algrithms which relate to Page or Report properties
				bool bPageOrReportProperty		= false;
				foreach (CSectionPair sectionPair in m_report.SectionPairs)
					if (sectionPair.sTable == algorithms.Table && sectionPair.sField == sMethod)
						bPageOrReportProperty	= true;
				if (bPageOrReportProperty)
					continue;

				//	evaluate the algorithm, and update aggregates with the result
				EvaluateAlgorithm(htData, algorithms, sMethod, true, iLevel);
				if (m_bStopPrint)
					return;
				// A script may end the data during evaluation. The footer level is then recomputed
				// so every group closes on this record.
				if (m_reportProperties.bLastRecord)
				{
					m_bLastRecord			= true;
					SetNextSectionPairLevel();
					m_reportProperties.iCurrentMaxFooterLevel = m_iNextSectionPairMax;
				}
			}
		}

		/// <summary>
		/// Any exception from a user script stops the whole print rather than propagating into the
		/// print loop.
		/// </summary>
		private void EvaluateAlgorithm(Hashtable htData, CAlgorithms algorithms, string sMethod, bool bUpdateAggregates, int iLevel)
		{
			//	fetch the data fromthe hashtable
			string sAlias						= algorithms.sAlias(sMethod);
			CHashTableData	hashTableData		= htData[sAlias] as CHashTableData;
			if (hashTableData == null)		Debug.Assert(false);
			else
			{
				//	build up the arguments
				object[] args = new object[]
				{
					htData,
					m_reportProperties
				};

				//	fetch the algorithm value
				try
				{
					hashTableData.oData = algorithms.invoke(sMethod, args);
					if (m_reportProperties.bStopPrint)
					{
						m_bStopPrint		= true;
						return;
					}
				}
				catch
				{
					m_bStopPrint			= true;
					return;
				}

				//	update aggregate data
				if (bUpdateAggregates)
					UpdateAggregates(hashTableData, iLevel);
			}
		}

		private void UpdateSectionPairAlgorithmAggregates(Hashtable htData, int iLevel)
		{
			UpdateSectionPairAlgorithmAggregates(htData, iLevel, m_report.CSharpAlgorithms);
			UpdateSectionPairAlgorithmAggregates(htData, iLevel, m_report.VBasicAlgorithms);
		}
		private void UpdateSectionPairAlgorithmAggregates(Hashtable htData, int iLevel, CAlgorithms algorithms)
		{
			//	for all algorithms linked to Group fields
			foreach (CSectionPair sectionPair in m_report.SectionPairs)
			{
				//	skip if not the correct table
				if (sectionPair.sTable != algorithms.Table)
					continue;

				//	get the name for this algorithm
				string sAlias		= algorithms.sAlias(sectionPair.sField);

				//	fetch the data
				CHashTableData	ht	= htData[sAlias] as CHashTableData;
				if (ht == null)					Debug.Assert(false);
				else							UpdateAggregates(ht, iLevel);
			}
		}

		/// <summary>
		/// Decides whether a section fits, honours page breaks and suppression rules, and draws it.
		/// It returns false when nothing was drawn. It sets m_bFinishedPage when the section must
		/// move to the next page, and the caller then keeps its state so the section is retried
		/// there.
		/// </summary>
		private bool PrintSection(CSection section, bool bPrint)
		{
			if (m_bStopPrint)
			{
				m_bFinishedPage = true;
				return false;
			}

			//	format the section
			CFormatSection format				= new CFormatSection(m_iPage, section, m_y, m_iSectionPair, m_iNextSectionPair, m_e, m_bTopOfPage, m_yMax);
			InvokeFormatSection(format, section);
			if (!format.bPrint)
				return false;

			//	is it time for a page break?
			if (m_y + format.iSectionHeight > m_yMax && !m_bTopOfPage)
			{
				//	won't fit vertically
				m_bFinishedPage = true;
				return false;
			}
			if (format.bPageBreakBefore && !m_bTopOfPage)
			{
				//	has a page break before
				m_bFinishedPage = true;
				return false;
			}
			// A pending break-after takes effect at the next section with height, except in page
			// header and footer bands, so the footer of the page is still drawn.
			if (m_bPageBreakAfter && format.iSectionHeight != 0 &&
				m_eState != eState.ePageFooter && m_eState != eState.ePageHeader)
			{
				m_bPageBreakAfter = false;
				if (!m_bTopOfPage)
				{
					//	has a page break after
					m_bFinishedPage = true;
					return false;
				}
			}
			if (format.bPageBreakAfter)
				m_bPageBreakAfter		= true;

			//	some boundary conditions to prevent printing
			switch(m_eState)
			{
				case eState.ePageHeader:
					//	check section is not suppressed on first page
					if (format.bDontPrintFirstRecord && m_iPage == 1)
						return false;
					break;

				case eState.ePageFooter:
					//	check section is not suppressed on first page
					if (format.bDontPrintFirstRecord && m_iPage == 1)
						return false;
					break;

				case eState.eHeaders:
					//	check section is not suppressed on first record
					if (format.bDontPrintFirstRecord && m_iSectionPair < m_iSectionPairMax)
						return false;
					break;

				case eState.eDetails:
					Debug.Assert(m_iSectionPair == -1 && m_iNextSectionPair == -1);
					//	check section is not suppressed on first record
					if (format.bDontPrintFirstRecord && m_iSectionPairMax >= 0)
						return false;
					//	check section is not suppressed on last record
					if (format.bDontPrintLastRecord && m_iNextSectionPairMax >= 0)
						return false;
					break;

				case eState.eFooters:
					//	check section is not suppressed on last record
					if (format.bDontPrintLastRecord && m_iNextSectionPair < m_iNextSectionPairMax)
						return false;
					break;
			}
			//	in all cases, don't print zero height sections
			if (format.iSectionHeight == 0)
				return false;

			//	if required - do not print anything else
			if (!bPrint)
				return true;

			//	check for page header
			if (m_bPrintPageHeader && m_eState != eState.eReportHeader)
			{
				m_bPrintPageHeader			= false;
				eState eOldState			= m_eState;
				m_eState					= eState.ePageHeader;
				PrintSection(m_report.spPage.sectionHeader, true);
				m_eState					= eOldState;
			}

			// The values of the last printed row are snapshotted once per record, on its first
			// visible section, so the page footer shows the last row actually on this page.
			if (m_bNewRecord && m_eState != eState.ePageFooter)
			{
				m_bNewRecord				= false;
				CopyHashTable(m_htCurrent, m_htLastPrinted);
			}

			//	default: print data from current hash table
			Hashtable hashTable				= m_htCurrent;
			//	if printing page footer, show data from last printed row
			if (m_eState == eState.ePageFooter)
				hashTable					= m_htLastPrinted;

			//	fill in the background
			if (m_bPageIsInPrintRange)
			{
				if (format.bPrintBackground)
				{
					Rectangle rect			= new Rectangle(m_e.MarginBounds.Left, m_y, m_e.MarginBounds.Width, format.iSectionHeight);
					Brush bBack				= new SolidBrush(format.backColour);
					using (bBack)			m_e.Graphics.FillRectangle(bBack, rect);
				}
			}

			//	process the subordinates
			ControlBaseCollection controls	= section.Controls;
			// Controls are drawn from last to first, so earlier controls paint over later ones.
			// Controls starting below the section's height are skipped.
			for (int i = controls.Count - 1 ; i >= 0 ; i--)
			{
				CControlBase c				= controls[i];
				if (c.ptLocation.Y > format.iSectionHeight)
					continue;

				if (c is CLine)				PrintLine(format, section, c as CLine, hashTable);
				else if (c is CLabel)		PrintLabel(format, section, c as CLabel, hashTable);
				else if (c is CData)		PrintData(format, section, c as CData, hashTable);
				else if (c is CAggregate)	PrintAggregate(format, section, c as CAggregate, hashTable);
				else if (c is CAlgorithm)	PrintAlgorithm(format, section, c as CAlgorithm, hashTable);
				else Debug.Assert(false);
			}

			m_y								+= format.iSectionHeight;
			// Page and report headers do not clear m_bTopOfPage, so the first body section after
			// them may still overflow instead of forcing an endless break.
			if (m_eState != eState.ePageHeader && m_eState != eState.eReportHeader && format.iSectionHeight > 0)
				m_bTopOfPage				= false;
			return true;
		}

		/// <summary>
		/// A section's format script can change height, visibility and page breaks before layout. A
		/// script that throws here is not caught.
		/// </summary>
		private void InvokeFormatSection(CFormatSection format, CSection section)
		{
			if(section.sFormatAlgorithm != "")
			{
				object[] args				= new object[]
				{
					//	arguments for LabelFormat signature
					m_htCurrent,
					m_reportProperties,
					format,
				};

				switch(section.eFormatLanguage)
				{
					case eLanguage.eCSharp:	m_report.CSharpAlgorithms.invoke(		section.sFormatAlgorithm, args);	return;
					case eLanguage.eVBasic:	m_report.VBasicAlgorithms.invoke(		section.sFormatAlgorithm, args);	return;
					default: Debug.Assert(false); break;
				}
			}
		}

		private void PrintLine(CFormatSection formatSection, CSection section, CLine l, Hashtable htData)
		{
			//	format the layout
			CFormatControl	format			= new CFormatControl(m_iPage, section, m_y, formatSection.iSectionHeight, m_iSectionPair, m_iNextSectionPair, m_e, m_bTopOfPage, "");
			l.GetFormat(format, htData, m_reportProperties);
			if (!format.bPrint)
				return;

			if (!m_bPageIsInPrintRange)
				return;

			//	calc the coordinates
			Pen p							= new Pen(format.foreColour, format.iLineWidth);
			p.DashStyle						= format.lineDashStyle;
			int x1							= m_e.MarginBounds.Left + format.ptLineStart.X;
			int x2							= m_e.MarginBounds.Left + format.ptLineEnd.X;
			int y1							= m_y + format.ptLineStart.Y;
			int y2							= m_y + format.ptLineEnd.Y;

			using (p)						m_e.Graphics.DrawLine(p, x1, y1, x2, y2);
		}

		private void PrintLabel(CFormatSection formatSection, CSection section, CLabel l, Hashtable htData)
		{
			//	format the layout
			CFormatControl	format			= new CFormatControl(m_iPage, section, m_y, formatSection.iSectionHeight, m_iSectionPair, m_iNextSectionPair, m_e, m_bTopOfPage, l.sText);
			l.GetFormat(format, htData, m_reportProperties);
			if (!format.bPrint)
				return;

			if (!m_bPageIsInPrintRange)
				return;

			//	calc the rectangle
			Rectangle rect					= CalcRect(formatSection, format);

			//	fill in the background
			if (format.bPrintBackground)
			{
				Brush bBack					= new SolidBrush(format.backColour);
				using (bBack)				m_e.Graphics.FillRectangle(bBack, rect);
			}
			//	write the text
			Brush bText						= new SolidBrush(format.foreColour);
			using (format.font)
			using (format.stringFormat)
			using (bText)					m_e.Graphics.DrawString(format.sText, format.font, bText, rect, format.stringFormat);
		}
		private void PrintData(CFormatSection formatSection, CSection section, CData d, Hashtable htData)
		{
			//	format the value
			string sz						= Evaluate(d, htData);

			//	format the layout
			CFormatControl format			= new CFormatControl(m_iPage, section, m_y, formatSection.iSectionHeight, m_iSectionPair, m_iNextSectionPair, m_e,
												m_bTopOfPage, sz);
			d.GetFormat(format, htData, m_reportProperties);
			if (!format.bPrint)
				return;

			if (!m_bPageIsInPrintRange)
				return;

			//	calc the rectangle
			Rectangle rect					= CalcRect(formatSection, format);

			//	fill in the background
			if (format.bPrintBackground)
			{
				Brush bBack					= new SolidBrush(format.backColour);
				using (bBack)				m_e.Graphics.FillRectangle(bBack, rect);
			}
			//	write the text
			Brush bText						= new SolidBrush(format.foreColour);
			using (format.font)
			using (format.stringFormat)
			using (bText)					m_e.Graphics.DrawString(format.sText, format.font, bText, rect, format.stringFormat);
		}
		private void PrintAggregate(CFormatSection formatSection, CSection section, CAggregate a, Hashtable htData)
		{
			//	format the value
			string sz						= Evaluate(a, htData);

			//	format the layout
			CFormatControl format			= new CFormatControl(m_iPage, section, m_y, formatSection.iSectionHeight, m_iSectionPair, m_iNextSectionPair, m_e, m_bTopOfPage,
												sz);
			a.GetFormat(format, htData, m_reportProperties);
			if (!format.bPrint)
				return;

			if (!m_bPageIsInPrintRange)
				return;

			//	calc the rectangle
			Rectangle rect					= CalcRect(formatSection, format);

			//	fill in the background
			if (format.bPrintBackground)
			{
				Brush bBack					= new SolidBrush(format.backColour);
				using (bBack)				m_e.Graphics.FillRectangle(bBack, rect);
			}
			//	write the text
			Brush bText						= new SolidBrush(format.foreColour);
			using (format.font)
			using (format.stringFormat)
			using (bText)					m_e.Graphics.DrawString(format.sText, format.font, bText, rect, format.stringFormat);
		}
		private void PrintAlgorithm(CFormatSection formatSection, CSection section, CAlgorithm a, Hashtable htData)
		{
			//	format the value
			string sz						= Evaluate(a, htData);

			//	format the layout
			CFormatControl format			= new CFormatControl(m_iPage, section, m_y, formatSection.iSectionHeight, m_iSectionPair, m_iNextSectionPair, m_e, m_bTopOfPage,
												sz);
			a.GetFormat(format, htData, m_reportProperties);
			if (!format.bPrint)
				return;

			if (!m_bPageIsInPrintRange)
				return;

			//	calc the rectangle
			Rectangle rect					= CalcRect(formatSection, format);

			//	fill in the background
			if (format.bPrintBackground)
			{
				Brush bBack					= new SolidBrush(format.backColour);
				using (bBack)				m_e.Graphics.FillRectangle(bBack, rect);
			}
			//	write the text
			Brush bText						= new SolidBrush(format.foreColour);
			using (format.font)
			using (format.stringFormat)
			using (bText)					m_e.Graphics.DrawString(format.sText, format.font, bText, rect, format.stringFormat);
		}

		/// <summary>
		/// Clamps a control's rectangle inside the section band and the right and bottom margins.
		/// For example, with the left margin at 100, the right at 800, X at 650 and width 200, x is
		/// 750 and width is 50. The width or height may reach 0.
		/// </summary>
		private Rectangle CalcRect(CFormatSection formatSection, CFormatControl format)
		{
			int x	= m_e.MarginBounds.Left + format.ptControlLocation.X;
			if (x > m_e.MarginBounds.Right)
				x = m_e.MarginBounds.Right;
			int y	= m_y + format.ptControlLocation.Y;
			if (y > m_y + formatSection.iSectionHeight)
				y = m_y + formatSection.iSectionHeight;
			if (y > m_e.MarginBounds.Bottom)
				y = m_e.MarginBounds.Bottom;

			int width	= format.sizeControl.Width;
			if (x + width > m_e.MarginBounds.Right)
				width	= m_e.MarginBounds.Right - x;
			int height	= format.sizeControl.Height;
			if (y + height > m_y + formatSection.iSectionHeight)
				height	= m_y + formatSection.iSectionHeight - y;
			if (y + height > m_e.MarginBounds.Bottom)
				height	= m_e.MarginBounds.Bottom - y;
			return new Rectangle(x, y, width, height);
		}

		/// <summary>
		/// A null field value is treated as an error string, while DBNull reaches d.Format.
		/// </summary>
		private string Evaluate(CData d, Hashtable htData)
		{
			//	fetch the data from the hashtable
			CHashTableData	hashTableData	= htData[d.sAlias] as CHashTableData;
			if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

			//	fetch the record value
			object o						= hashTableData.oData;
			if (o == null) { Debug.Assert(false); return "fubar"; }

			//	format the value
			return d.Format(o);
		}

		/// <summary>
		/// Aggregates are arrays indexed by group level, so a.iLevel must lie within
		/// 0..SectionPairs.Count. Average is the sum divided by the count of non-null data.
		/// </summary>
		private string Evaluate(CAggregate a, Hashtable htData)
		{
			object	o = null;
			switch(a.eAggregate)
			{
				case eAggregate.eCountRecords:
				{
					//	fetch the count of records
					int[] iOccurrences	= htData["CountOfRecords"] as int[];
					if (iOccurrences == null) { Debug.Assert(false); return "fubar"; }
					o					= iOccurrences[a.iLevel];
				}
					break;

				case eAggregate.eCountData:
				{
					//	fetch the data from the hashtable
					CHashTableData hashTableData = htData[a.sAlias] as CHashTableData;
					if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

					//	fetch the aggregate value
					o				= hashTableData.iaCountData[a.iLevel];
				}
					break;

				case eAggregate.eCountNull:
				{
					//	fetch the data from the hashtable
					CHashTableData hashTableData = htData[a.sAlias] as CHashTableData;
					if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

					//	fetch the aggregate value
					o				= hashTableData.iaCountNull[a.iLevel];
				}
					break;

				case eAggregate.eMinimum:
				{
					//	fetch the data from the hashtable
					CHashTableData hashTableData = htData[a.sAlias] as CHashTableData;
					if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

					//	fetch the aggregate value
					o				= hashTableData.oaMinimum[a.iLevel];
				}
					break;

				case eAggregate.eMaximum:
				{
					//	fetch the data from the hashtable
					CHashTableData hashTableData = htData[a.sAlias] as CHashTableData;
					if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

					//	fetch the aggregate value
					o				= hashTableData.oaMaximum[a.iLevel];
				}
					break;

				case eAggregate.eSum:
				{
					//	fetch the data from the hashtable
					CHashTableData hashTableData = htData[a.sAlias] as CHashTableData;
					if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

					//	fetch the aggregate value
					o				= hashTableData.oaSum[a.iLevel];
				}
					break;

				case eAggregate.eAverage:
				{
					//	fetch the data from the hashtable
					CHashTableData hashTableData = htData[a.sAlias] as CHashTableData;
					if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

					//	fetch the aggregate value
					o				= AggregateObject.Divide(hashTableData.oaSum[a.iLevel], hashTableData.iaCountData[a.iLevel]);
				}
					break;

				default:
					Debug.Assert(false);
					break;
			}

			if (o == null)
				return "fubar";
			//	format the value
			return a.Format(o);
		}

		/// <summary>
		/// A script value may be null, and it is passed to Format as it stands.
		/// </summary>
		private string Evaluate(CAlgorithm a, Hashtable htData)
		{
			//	fetch the data from the hashtable
			CHashTableData	hashTableData	= htData[a.sAlias] as CHashTableData;
			if (hashTableData == null) { Debug.Assert(false); return "fubar"; }

			//	fetch the field value
			object o						= hashTableData.oData;

			//	format the value
			return a.Format(o);
		}
	}
}
