using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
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
		// Region, City, Amount: ordered by region, city and row.
		private static readonly object[][] s_aRows =
		{
			new object[] { "North", "Leeds", 10.0 }, new object[] { "North", "Leeds", 21.0 }, new object[] { "North", "York", 5.0 },
			new object[] { "South", "Bath", 6.0 }, new object[] { "South", "Bath", 7.0 }, new object[] { "South", "Exeter", 11.0 },
		};

		/// <summary>
		/// The compiled algorithm cannot see the test object, so it reaches the list through the
		/// AppDomain's "drawn" slot.
		/// </summary>
		private const string sTrace =
			"\t\tpublic void Trace( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
			"\t\t{\r\n\t\t\t((IList)AppDomain.CurrentDomain.GetData( \"drawn\" )).Add( format.sText );\r\n\t\t}\r\n";

		/// <summary>
		/// The temp file starts empty, and SQLite makes a new database in it.
		/// </summary>
		private readonly string m_sFile = Path.GetTempFileName();
		private readonly ArrayList m_drawn = new ArrayList();
		private readonly CReport m_report;

		public PrintTests()
		{
			Licence.Grant();
			// This is set before any algorithm runs. Each test's instance points "drawn" at its
			// own list.
			AppDomain.CurrentDomain.SetData("drawn", m_drawn);
			using (SqliteConnection c = new SqliteConnection("Data Source=" + m_sFile))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				// Qty stays null until a test fills it.
				cmd.CommandText = "CREATE TABLE Sales (Id INTEGER PRIMARY KEY, Region TEXT, City TEXT, Amount DOUBLE, Qty SMALLINT)";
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
			// The method goes in before the last "//---" marker. The code must hold that marker,
			// or LastIndexOf gives -1 and Insert throws.
			m_report.CSharpAlgorithms.sCode = s.Insert(s.LastIndexOf("//---"), sMethod);
		}

		/// <summary>Groups: [0] city inside [1] region; level 2 is the report total.</summary>
		private void GroupByRegionAndCity()
		{
			// City is added first, so SectionPairs[0] is city and [1] is region. Inserting each at
			// 0 orders the rows by Region, then City, then Id.
			foreach (string sField in new string[] { "City", "Region" })
			{
				CSectionPair sp = new CSectionPair(m_report);
				m_report.SectionPairs.Add(sp);
				sp.SetTableField("Sales", sField);
				sp.sectionHeader.Controls.Add(Data(sp.sectionHeader, sField));
				m_report.Orders.Insert(0, new COrderItem("Sales", sField, EOrderDirection.Ascending));
			}
			m_report.Orders.Add(new COrderItem("Sales", "Id", EOrderDirection.Ascending));
		}

		private CData Data(CSection s, string sField)
		{
			CData d = new CData(s);
			d.sTable = "Sales";
			d.sField = sField;
			// Every drawn text passes through Trace into m_drawn.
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
				// The last matching form is the one opened most recently. Until it is up, the
				// timer keeps ticking.
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Text == sCaption);
				if (form == null)
					return;
				// The timer is disposed before answering, so only one dialog is answered.
				timer.Dispose();
				answer(form);
			};
			timer.Start();
		}

		/// <summary>
		/// Answers each modal dialog whose caption is sCaption, until the returned timer is disposed.
		/// </summary>
		private static Timer AnswerEach(string sCaption, Action<Form> answer)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// A form already given a result may still be open and is skipped. The forms are
				// copied first because answering can close them.
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Text == sCaption && f.DialogResult == DialogResult.None).ToArray())
					answer(f);
			};
			timer.Start();
			return timer;
		}

		private void Execute(string sSql)
		{
			using (SqliteConnection c = new SqliteConnection("Data Source=" + m_sFile))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				cmd.CommandText = sSql;
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>The report in a CReportControl's preview on form, as View > Preview shows it.</summary>
		private CPreviewControl Preview(Form form)
		{
			CReportControl control = new CReportControl();
			control.Size = new Size(700, 500);
			form.Controls.Add(control);
			control.ViewState = CReportControl.EState.Preview;
			control.SetReport(m_report);
			return control.Controls.OfType<CPreviewControl>().Single();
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
					// The expected order is region header, city header, the city's amounts, the
					// city sum, the region's sum, count and average, and the total last.
					expected.AddRange(city.Select(r => r[2].ToString()).ToArray());
					expected.Add(city.Sum(r => (double)r[2]).ToString());
				}
				expected.AddRange(new object[] { region.Sum(r => (double)r[2]).ToString(), region.Count().ToString(), region.Average(r => (double)r[2]).ToString() });
			}
			expected.Add(s_aRows.Sum(r => (double)r[2]).ToString());

			using (Form form = new Form())
			{
				CPreviewControl preview = Preview(form);
				form.Show();
				CPrintDocument document = (CPrintDocument)preview.Controls.OfType<PrintPreviewControl>().Single().Document;
				Stopwatch watch = Stopwatch.StartNew();
				// The page count is final once bMaxPageSet is set. The time limit turns a hang
				// into a failure.
				while (!document.bMaxPageSet && watch.Elapsed.TotalSeconds < 180)
					Application.DoEvents();
				// "Page 1 of 1", and the page spin box stops at 1.
				Assert.Equal("1", preview.Controls["lblMaxPage"].Text);
				Assert.Equal(1, ((NumericUpDown)preview.Controls["udPage"]).Maximum);
			}
			Assert.Equal(expected, m_drawn);
		}

		[Fact]
		public void Preview_AFailingFormatAlgorithmIsReportedOnceThoughThePreviewRepaintsMeanwhile()
		{
			AddCSharp("\t\tpublic void Fail( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
				"\t\t{\r\n\t\t\tif( format.sText == \"York\" ) throw new Exception( \"no York\" );\r\n\t\t}\r\n");
			CData d = Data(m_report.sectionDetail, "City");
			d.sFormatAlgorithm = "Fail";
			m_report.sectionDetail.Controls.Add(d);

			using (Form form = new Form())
			{
				PrintPreviewControl preview = Preview(form).Controls.OfType<PrintPreviewControl>().Single();
				// The algorithm's message, then Mono's preview's own; the preview is repainted while
				// the first is up, as when a window moves over it.
				int iAlgorithmErrors = 0;
				bool bPreviewError = false;
				Timer timer = AnswerEach("Error", f =>
				{
					// msgbox_text is the message box form's private text field.
					if (!((string)f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f)).StartsWith("Error in algorithm"))
						bPreviewError = true;
					else if (iAlgorithmErrors++ == 0)
						preview.Invalidate();
					f.DialogResult = DialogResult.OK;
				});
				form.Show();
				Stopwatch watch = Stopwatch.StartNew();
				try
				{
					// The preview's own message comes after the algorithm's, so waiting for it
					// ends the run.
					while (!bPreviewError && watch.Elapsed.TotalSeconds < 180)
						Application.DoEvents();
				}
				finally { timer.Dispose(); }
				Assert.Equal(1, iAlgorithmErrors);
			}
		}

		[Fact]
		public void Aggregates_NullsCountApartAndMinimumAndMaximumRestartPerGroup()
		{
			// The null makes North 4 records, 3 data and 1 null, with a minimum of 5, a maximum of
			// 21 and an average of 12. South is 3 records, 6, 11 and 8.
			Execute("INSERT INTO Sales (Region, City, Amount) VALUES ('North', 'Hull', NULL)");
			CSectionPair sp = new CSectionPair(m_report);
			m_report.SectionPairs.Add(sp);
			sp.SetTableField("Sales", "Region");
			m_report.Orders.Add(new COrderItem("Sales", "Region", EOrderDirection.Ascending));
			// Drawn last to first: records, data, nulls, minimum, maximum, average.
			foreach (eAggregate e in new eAggregate[] { eAggregate.eAverage, eAggregate.eMaximum, eAggregate.eMinimum, eAggregate.eCountNull, eAggregate.eCountData, eAggregate.eCountRecords })
				sp.sectionFooter.Controls.Add(Aggregate(sp.sectionFooter, e, 0));

			PreviewPages();

			ArrayList expected = new ArrayList();
			// The null row comes last as it was inserted. GroupBy keeps first-seen order, North
			// then South.
			foreach (var region in s_aRows.Concat(new object[][] { new object[] { "North", "Hull", null } }).GroupBy(r => r[0]))
			{
				double[] ad = region.Where(r => r[2] != null).Select(r => (double)r[2]).ToArray();
				expected.AddRange(new object[] { region.Count().ToString(), ad.Length.ToString(), (region.Count() - ad.Length).ToString(),
					ad.Min().ToString(), ad.Max().ToString(), ad.Average().ToString() });
			}
			Assert.Equal(expected, m_drawn);
		}

		[Fact]
		public void Aggregates_SumsOfByteAndUInt16ColumnsGoPastTheirTypesMaximum()
		{
			// Summed as UpdateAggregates does: zeroed in the column's type, and zeroed again by
			// the total's own type when a new group starts.
			object o = null;
			AggregateObject.SetZero(typeof(byte), ref o);
			// 200 + 100 = 300 is past a byte's 255, so the total must not stay a byte.
			AggregateObject.Add(ref o, (byte)200);
			AggregateObject.Add(ref o, (byte)100);
			Assert.Equal("300", o.ToString());
			Assert.Equal("150", AggregateObject.Divide(o, 2).ToString());
			AggregateObject.SetZero(ref o);
			// 255 + 1 = 256 after the reset shows the widened type is kept.
			AggregateObject.Add(ref o, (byte)255);
			AggregateObject.Add(ref o, (byte)1);
			Assert.Equal("256", o.ToString());

			AggregateObject.SetZero(typeof(ushort), ref o);
			AggregateObject.Add(ref o, (ushort)65535);
			AggregateObject.Add(ref o, (ushort)1);
			Assert.Equal("65536", o.ToString());
		}

		[Fact]
		public void Preview_ARecordThatDoesNotFitMovesToTheNextPage()
		{
			AddCSharp("\t\tpublic void TracePage( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
				"\t\t{\r\n\t\t\t((IList)AppDomain.CurrentDomain.GetData( \"drawn\" )).Add( format.iPage + \":\" + format.sText );\r\n\t\t}\r\n");
			CData d = Data(m_report.sectionDetail, "Amount");
			d.sFormatAlgorithm = "TracePage";
			m_report.sectionDetail.Controls.Add(d);
			m_report.Orders.Add(new COrderItem("Sales", "Id", EOrderDirection.Ascending));
			PageSettings page = m_report.PageSettings;
			// Two records fit between the margins, above the page footer (the margin bounds are
			// worked out as CReport.SetWidth does).
			m_report.sectionDetail.iHeight = (page.Bounds.Height - page.Margins.Top - page.Margins.Bottom - m_report.spPage.sectionFooter.iHeight) / 2;

			Assert.Equal(3, PreviewPages().Length);
			// Rows 0 and 1 go on page 1, 2 and 3 on page 2, 4 and 5 on page 3.
			Assert.Equal(s_aRows.Select((r, i) => (i / 2 + 1) + ":" + r[2]).ToArray(), m_drawn.ToArray());
		}

		/// <summary>Lays the report out as CPreviewControl's PrintPreviewControl does, and returns the pages.</summary>
		private PreviewPageInfo[] PreviewPages()
		{
			PreviewPrintController controller = new PreviewPrintController();
			CPrintDocument document = new CPrintDocument(m_report);
			document.PrintController = controller;
			// The preview controller draws the pages into images, and no printer is used.
			document.Print();
			return controller.GetPreviewPageInfo();
		}

		[Fact]
		public void Algorithms_CSharpAndVBValuesCompileAndAppearOnThePage()
		{
			// Each declares a variable it never uses: the compilers warn, and a warning is no error.
			AddCSharp("\t\tpublic double Twice( Hashtable htData, ReportProperties props )\r\n\t\t{\r\n\t\t\tdouble dUnused;\r\n" +
				"\t\t\treturn 2 * (double)((CHashTableData)htData[ \"SalesAmount\" ]).oData;\r\n\t\t}\r\n");
			string sVB = m_report.VBasicAlgorithms.sCode;
			// The function goes in before the class's last "End Class".
			m_report.VBasicAlgorithms.sCode = sVB.Insert(sVB.LastIndexOf("End Class"),
				"Public Function Town( ByVal htData As Hashtable, ByVal props As ReportProperties ) As String\r\n\tDim sUnused As String\r\n" +
				"\tReturn \"in \" & CType( htData( \"SalesCity\" ), CHashTableData ).oData\r\nEnd Function\r\n");
			Assert.True(m_report.CSharpAlgorithms.Compile(false));
			Assert.True(m_report.VBasicAlgorithms.Compile(false));
			CSection detail = m_report.sectionDetail;
			detail.Controls.Add(Data(detail, "Amount"));
			CAlgorithm vb = new CAlgorithm(detail);
			vb.eLanguage = eLanguage.eVBasic;
			vb.sMethod = "Town";
			CAlgorithm cs = new CAlgorithm(detail);
			cs.sMethod = "Twice";
			foreach (CAlgorithm a in new CAlgorithm[] { vb, cs })
			{
				a.sFormatAlgorithm = "Trace";
				detail.Controls.Add(a);
			}
			m_report.Orders.Add(new COrderItem("Sales", "Id", EOrderDirection.Ascending));
			// The VB algorithm reads City, which no control shows: the report selects it as an extra field.
			m_report.ExtraFields.Add(new CExtraField("Sales", "City"));

			PreviewPages();

			// Per row, drawn last to first: C# Twice, VB Town, then the amount.
			Assert.Equal(s_aRows.SelectMany(r => new object[] { (2 * (double)r[2]).ToString(), "in " + r[1], r[2].ToString() }).ToArray(), m_drawn.ToArray());
		}

		[Fact]
		public void Algorithms_InsertedSumOfASmallintColumnAppearsOnThePage()
		{
			Execute("UPDATE Sales SET Qty = 10000");
			// Each returns the report's Sum of Qty, read by the lines the algorithms editor inserts;
			// the total, 60000, is past Int16's range.
			string sCS = "\t\tpublic int SumQty( Hashtable htData, ReportProperties props )\r\n\t\t{\r\n\t\t\treturn SumOfQty_Level0;\r\n\t\t}\r\n";
			// The inserted lines declare and fill SumOfQty_Level0 before the return. 6 rows of
			// 10000 make 60000.
			m_report.CSharpAlgorithms.InsertVariableAggregate(ref sCS, sCS.IndexOf("\t\t\treturn"), "Int16", "Qty", "SalesQty", eAggregate.eSum, 0);
			AddCSharp(sCS);
			string sVB = "Public Function SumQty( ByVal htData As Hashtable, ByVal props As ReportProperties ) As Integer\r\n\tReturn SumOfQty_Level0\r\nEnd Function\r\n";
			m_report.VBasicAlgorithms.InsertVariableAggregate(ref sVB, sVB.IndexOf("\tReturn"), "Int16", "Qty", "SalesQty", eAggregate.eSum, 0);
			m_report.VBasicAlgorithms.sCode = m_report.VBasicAlgorithms.sCode.Insert(m_report.VBasicAlgorithms.sCode.LastIndexOf("End Class"), sVB);
			Assert.True(m_report.CSharpAlgorithms.Compile(false));
			Assert.True(m_report.VBasicAlgorithms.Compile(false));
			CSection footer = m_report.spReport.sectionFooter;
			foreach (eLanguage e in new eLanguage[] { eLanguage.eVBasic, eLanguage.eCSharp })
			{
				CAlgorithm a = new CAlgorithm(footer);
				a.eLanguage = e;
				a.sMethod = "SumQty";
				a.sFormatAlgorithm = "Trace";
				footer.Controls.Add(a);
			}
			// No control shows Qty, so it is selected as an extra field.
			m_report.ExtraFields.Add(new CExtraField("Sales", "Qty"));

			// A failing algorithm's message is answered, so the test fails instead of waiting.
			Timer timer = AnswerEach("Error", f => f.DialogResult = DialogResult.OK);
			try { PreviewPages(); }
			finally { timer.Dispose(); }

			// Both languages give the same total, so the order they are drawn in does not matter
			// here.
			Assert.Equal(new object[] { "60000", "60000" }, m_drawn.ToArray());
		}

		[Fact]
		public void Print_SendsThePagesToThePrinterAsAPdf()
		{
			m_report.sectionDetail.Controls.Add(Data(m_report.sectionDetail, "City"));
			// The printed PDF is looked for in this folder. Files already there are left out.
			string sDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
			string[] asBefore = Directory.Exists(sDir) ? Directory.GetFiles(sDir) : new string[0];
			CReportControl control = new CReportControl();
			control.ViewState = CReportControl.EState.Sql;
			control.SetReport(m_report);

			Answer("Print", f => ((Button)f.AcceptButton).PerformClick());
			control.Print();

			string sText = "";
			Stopwatch watch = Stopwatch.StartNew();
			// The PDF may still be half written, so it is read again every half second until every
			// city shows.
			while (!s_aRows.All(r => sText.Contains((string)r[1])) && watch.Elapsed.TotalSeconds < 180)
			{
				System.Threading.Thread.Sleep(500);
				foreach (string sPdf in Directory.Exists(sDir) ? Directory.GetFiles(sDir, "*.pdf").Except(asBefore) : new string[0])
				{
					// With "-" as the output, pdftotext writes the text to standard output.
					Process p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + sPdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
					sText = p.StandardOutput.ReadToEnd();
					p.WaitForExit();
				}
			}
			Assert.All(s_aRows, r => Assert.Contains((string)r[1], sText));
		}

		[Fact]
		public void PageSetup_KeepsMarginsOnOkAndWiderMarginsNarrowTheReportWidth()
		{
			CReportControl control = new CReportControl();
			control.ViewState = CReportControl.EState.Sql;
			control.SetReport(m_report);
			m_report.SetWidth();
			int iWidth = m_report.iWidth;
			Margins before = (Margins)m_report.PageSettings.Margins.Clone();

			// A metric region, where the dialog speaks millimetres.
			CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
			// Cached culture data is cleared so the new region's metric setting is read.
			culture.ClearCachedData();
			try
			{
				// OK alone keeps the margins, but for the dialog's rounding to whole millimetres.
				Answer("Page Setup", f => ((Button)f.Controls.Find("button_ok", true)[0]).PerformClick());
				control.ShowPageSettings();
				// Margins are in hundredths of an inch, and rounding to whole millimetres can lose
				// up to 3 of them.
				Assert.InRange(m_report.PageSettings.Margins.Left, before.Left - 3, before.Left);
				Assert.InRange(m_report.PageSettings.Margins.Top, before.Top - 3, before.Top);

				// 40 mm is 1.57 inches.
				Answer("Page Setup", f =>
				{
					f.Controls.Find("textbox_left", true)[0].Text = "40";
					f.Controls.Find("textbox_right", true)[0].Text = "40";
					((Button)f.Controls.Find("button_ok", true)[0]).PerformClick();
				});
				control.ShowPageSettings();
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
				culture.ClearCachedData();
			}

			// 40 mm is 1.5748 inches, or 157 hundredths.
			Assert.Equal(157, m_report.PageSettings.Margins.Left);
			Assert.True(m_report.iWidth < iWidth, m_report.iWidth + " < " + iWidth);
		}

		[Fact]
		public void UncompilableAlgorithm_StopsWithTheCompilersErrorsAndDrawsNoPage()
		{
			m_report.sectionDetail.Controls.Add(Data(m_report.sectionDetail, "City"));
			AddCSharp("\t\tpublic int Broken( Hashtable htData, ReportProperties props ) { return ; }\r\n");
			// The VB algorithms compiled by an earlier print, as after a first preview.
			Assert.True(m_report.VBasicAlgorithms.Compile(false));
			int iMessages = 0;
			Timer timer = AnswerEach("Error", f => { iMessages++; f.DialogResult = DialogResult.OK; });

			PreviewPageInfo[] pages;
			try { pages = PreviewPages(); }
			finally { timer.Dispose(); }

			// The compile failure's message only.
			Assert.Equal(1, iMessages);
			// The one page must be blank, checked on every fourth pixel each way.
			Bitmap page = (Bitmap)pages.Single().Image;
			for (int x = 0 ; x < page.Width ; x += 4)
				for (int y = 0 ; y < page.Height ; y += 4)
					Assert.Equal(Color.White.ToArgb(), page.GetPixel(x, y).ToArgb());
			System.CodeDom.Compiler.CompilerError error = m_report.CSharpAlgorithms.CompileCore().Cast<System.CodeDom.Compiler.CompilerError>().Single();
			// Compiler lines count from 1, so the error's line is Broken's index plus one.
			Assert.Equal(m_report.CSharpAlgorithms.sCode.Split('\n').ToList().FindIndex(l => l.Contains("Broken")) + 1, error.Line);
		}

		[Fact]
		public void PrintAndSettingsButtons_DoNothingBeforeAReportIsSet()
		{
			using (Form form = new Form())
			{
				CReportControl control = new CReportControl();
				form.Controls.Add(control);
				form.Show();
				foreach (string sButton in new string[] { "btnPrint", "btnPrintSettings" })
					Assert.Null(Record.Exception(() => ((Button)control.Controls[sButton]).PerformClick()));
			}
		}
	}
}
