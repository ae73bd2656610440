using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanneZo;
using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Report;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Preview, print and page setup of a report over an SQLite file read through the OLE DB
	/// stand-in. The text laid out for each control is read by the report's own C# format
	/// algorithm, which CPrintDocument calls with each control's CFormatControl before drawing it.
	/// </summary>
	public class PrintTests : IDisposable
	{
		// Region, City, Amount: ordered by region, then city.
		private static readonly object[][] s_aRows =
		{
			new object[] { "North", "Leeds", 10.0 }, new object[] { "North", "Leeds", 21.0 }, new object[] { "North", "York", 5.0 },
			new object[] { "South", "Bath", 6.0 }, new object[] { "South", "Bath", 7.0 }, new object[] { "South", "Exeter", 11.0 },
		};

		private const string sTrace =
			"\t\tpublic void Trace( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
			"\t\t{\r\n\t\t\t((IList)AppDomain.CurrentDomain.GetData( \"drawn\" )).Add( format.sText );\r\n\t\t}\r\n";

		private readonly string m_sFile = Path.GetTempFileName();
		private readonly ArrayList m_drawn = new ArrayList();
		private readonly CReport m_report;

		public PrintTests()
		{
			Licence.Grant();
			AppDomain.CurrentDomain.SetData("drawn", m_drawn);
			using (SqliteConnection c = new SqliteConnection("Data Source=" + m_sFile))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				cmd.CommandText = "CREATE TABLE Sales (Id INTEGER PRIMARY KEY, Region TEXT, City TEXT, Amount REAL)";
				cmd.ExecuteNonQuery();
				cmd.CommandText = "INSERT INTO Sales (Region, City, Amount) VALUES (@r, @c, @a)";
				foreach (object[] row in s_aRows)
				{
					cmd.Parameters.Clear();
					cmd.Parameters.AddWithValue("@r", row[0]);
					cmd.Parameters.AddWithValue("@c", row[1]);
					cmd.Parameters.AddWithValue("@a", row[2]);
					cmd.ExecuteNonQuery();
				}
			}
			string sConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_sFile;
			CMetadata metadata = new CMetadata();
			Assert.True(metadata.Interrogate(sConnection));
			m_report = new CReport(sConnection, metadata);
			AddCSharp(sTrace);
		}

		public void Dispose()
		{
			File.Delete(m_sFile);
		}

		private void AddCSharp(string sMethod)
		{
			string s = m_report.CSharpAlgorithms.sCode;
			m_report.CSharpAlgorithms.sCode = s.Insert(s.LastIndexOf("//---"), sMethod);
		}

		/// <summary>Groups: [0] city inside [1] region; level 2 is the report total.</summary>
		private void GroupByRegionAndCity()
		{
			foreach (string sField in new string[] { "City", "Region" })
			{
				CSectionPair sp = new CSectionPair(m_report);
				m_report.SectionPairs.Add(sp);
				sp.SetTableField("Sales", sField);
				sp.sectionHeader.Controls.Add(Data(sp.sectionHeader, sField));
				m_report.Orders.Insert(0, new COrderItem("Sales", sField, EOrderDirection.Ascending));
			}
		}

		private CData Data(CSection s, string sField)
		{
			CData d = new CData(s);
			d.sTable = "Sales";
			d.sField = sField;
			d.sFormatAlgorithm = "Trace";
			return d;
		}

		private CAggregate Aggregate(CSection s, eAggregate e, int iLevel)
		{
			CAggregate a = new CAggregate(s);
			a.sTable = "Sales";
			a.sField = "Amount";
			a.eAggregate = e;
			a.iLevel = iLevel;
			a.sFormatAlgorithm = "Trace";
			return a;
		}

		/// <summary>
		/// Answers the next modal dialog whose caption is sCaption, as a user would, from a timer
		/// that runs inside the dialog's own message loop.
		/// </summary>
		private static void Answer(string sCaption, Action<Form> answer)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Text == sCaption);
				if (form == null)
					return;
				timer.Dispose();
				answer(form);
			};
			timer.Start();
		}

		[Fact]
		public void Preview_DrawsDetailRowsAGroupHeaderPerGroupAndEachGroupsAggregates()
		{
			GroupByRegionAndCity();
			m_report.sectionDetail.Controls.Add(Data(m_report.sectionDetail, "Amount"));
			m_report.SectionPairs[0].sectionFooter.Controls.Add(Aggregate(m_report.SectionPairs[0].sectionFooter, eAggregate.eSum, 0));
			// Controls are drawn from last to first: sum, count, average.
			CSection regionFooter = m_report.SectionPairs[1].sectionFooter;
			regionFooter.Controls.Add(Aggregate(regionFooter, eAggregate.eAverage, 1));
			regionFooter.Controls.Add(Aggregate(regionFooter, eAggregate.eCountRecords, 1));
			regionFooter.Controls.Add(Aggregate(regionFooter, eAggregate.eSum, 1));
			m_report.spReport.sectionFooter.Controls.Add(Aggregate(m_report.spReport.sectionFooter, eAggregate.eSum, 2));

			ArrayList expected = new ArrayList();
			foreach (var region in s_aRows.GroupBy(r => r[0]))
			{
				expected.Add(region.Key);
				foreach (var city in region.GroupBy(r => r[1]))
				{
					expected.Add(city.Key);
					expected.AddRange(city.Select(r => r[2].ToString()).ToArray());
					expected.Add(city.Sum(r => (double)r[2]).ToString());
				}
				expected.AddRange(new object[] { region.Sum(r => (double)r[2]).ToString(), region.Count().ToString(), region.Average(r => (double)r[2]).ToString() });
			}
			expected.Add(s_aRows.Sum(r => (double)r[2]).ToString());

			using (Form form = new Form())
			{
				CReportControl control = new CReportControl();
				control.Size = new Size(700, 500);
				form.Controls.Add(control);
				control.ViewState = CReportControl.EState.Preview;
				control.SetReport(m_report);
				form.Show();
				// Mono's PrintPreviewControl raises no Paint event, so CPreviewControl's page count
				// label stays empty; the document it previews tells the count.
				CPrintDocument document = (CPrintDocument)control.Controls.OfType<CPreviewControl>().Single().Controls.OfType<PrintPreviewControl>().Single().Document;
				Stopwatch watch = Stopwatch.StartNew();
				while (!document.bMaxPageSet && watch.Elapsed.TotalSeconds < 60)
					Application.DoEvents();
				Assert.Equal(1, document.iMaxPage);
			}
			Assert.Equal(expected, m_drawn);
		}
	}
}
