using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlmeLia;
using LanneZo;
using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Report;
using LanneZo.Where;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
	/// <summary>
	/// AlmeLia's prompts, called as a report's OnSetConnection algorithm calls them; the test answers
	/// each dialog as a user would.
	/// </summary>
	public class AlmeLiaTests
	{
		// Answers the next dialog named sName once it shows: fill sets its controls and presses a button.
		static void Answer(string sName, Action<Form> fill)
		{
			Timer t = new Timer { Interval = 50 };
			t.Tick += (s, e) =>
			{
				Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Name == sName && x.Visible);
				if (f == null)
					return;
				t.Dispose();
				try { fill(f); }
				catch { f.DialogResult = DialogResult.Abort; }
			};
			t.Start();
		}

		static void Press(Form f, string sButton)
		{
			((Button)f.Controls[sButton]).PerformClick();
		}

		// An SQLite file of orders, served as the Jet provider by stubs/OleDb.
		static string MakeOrders()
		{
			string sFile = Path.Combine(Path.GetTempPath(), "almelia-" + Guid.NewGuid().ToString("N") + ".db");
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + sFile))
			{
				conn.Open();
				SqliteCommand cmd = conn.CreateCommand();
				cmd.CommandText = "CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, Customer TEXT, Qty INTEGER);" +
					"INSERT INTO Orders (Customer, Qty) VALUES ('Bob', 5), ('Ann', 3), ('Bob', 7), ('Cid', 3);";
				cmd.ExecuteNonQuery();
			}
			return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sFile;
		}

		// A report listing the orders' quantities, with a "?" condition per function given (Customer, Qty).
		static CReport MakeReport(string sConnection, params WhereItem.EFunction[] aFunctions)
		{
			CMetadata metadata = new CMetadata();
			Assert.True(metadata.Interrogate(sConnection));
			CReport report = new CReport(sConnection, metadata);
			CData data = new CData(report.sectionDetail);
			data.sTable = "Orders";
			data.sField = "Qty";
			report.sectionDetail.Controls.Add(data);
			string[] asFields = { "Customer", "Qty" };
			for (int i = aFunctions.Length - 1; i >= 0; i--)
			{
				WhereItem wi = new WhereItem(sConnection);
				wi.lhs.Table = "Orders";
				wi.lhs.Field = asFields[i];
				wi.Function = aFunctions[i];
				wi.rhs.Mode = WhereItemItem.EMode.text;
				wi.rhs.Text = "?";
				WhereTreeNode andOr, item;
				WhereTreeNode.InsertRootChild(report.WhereTree.root, wi, out andOr, out item);
			}
			return report;
		}

		[Fact]
		public void GetLoginAppendsUserAndPasswordAndCancelLeavesConnection()
		{
			Licence.Grant();
			CReport report = new CReport("A=1", new CMetadata());

			Login.RememberUserID = true;
			Answer("DlgLogin", f => { f.Controls["tbUserID"].Text = "ann"; f.Controls["tbPassword"].Text = "pw"; Press(f, "btnOK"); });
			Assert.True(Login.GetLogin(report));
			Assert.Equal("A=1;User ID=\"ann\";Password=\"pw\";", report.sConnection);

			// The remembered user ID is offered again; the password is not.
			string sShown = null;
			Answer("DlgLogin", f => { sShown = f.Controls["tbUserID"].Text + "/" + f.Controls["tbPassword"].Text; Press(f, "btnCancel"); });
			Assert.False(Login.GetLogin(report));
			Login.RememberUserID = false;
			Assert.Equal("ann/", sShown);
			Assert.Equal("A=1;User ID=\"ann\";Password=\"pw\";", report.sConnection);
		}

		[Fact]
		public void GetParametersFillsCombosFromDatabaseAndPutsChoicesInSql()
		{
			Licence.Grant();
			CReport report = MakeReport(MakeOrders(), WhereItem.EFunction.equals, WhereItem.EFunction.greaterthanorequals);

			string[][] aasItems = null;
			Answer("CDialog", f =>
			{
				ComboBox[] acb = f.Controls.OfType<ComboBox>().ToArray();
				aasItems = acb.Select(cb => cb.Items.Cast<object>().Select(o => o.ToString()).ToArray()).ToArray();
				acb[0].SelectedIndex = 1;
				acb[1].SelectedIndex = 1;
				Press(f, "ButtonOK");
			});
			ArrayList a = Parameters.GetParameters(report);

			Assert.Equal(new[] { new[] { "Ann", "Bob", "Cid" }, new[] { "3", "5", "7" } }, aasItems);
			Assert.Equal(new object[] { "Bob", 5L }, a.Cast<Parameter>().Select(p => p.Data).ToArray());
			Assert.EndsWith("WHERE Orders.Customer = 'Bob' AND Orders.Qty >= 5", report.sql);
			Assert.Null(AlmeLia.Global.Report);

			// The next report with the same conditions offers the last choices as typed text, which
			// is converted to the column's type; a report without "?" shows no dialog.
			report = MakeReport(report.sConnection, WhereItem.EFunction.equals, WhereItem.EFunction.greaterthanorequals);
			string sShown = null;
			Answer("CDialog", f => { sShown = string.Join("/", f.Controls.OfType<ComboBox>().Select(cb => cb.Text)); Press(f, "ButtonOK"); });
			a = Parameters.GetParameters(report);
			Assert.Equal("Bob/5", sShown);
			Assert.Equal(new object[] { "Bob", 5L }, a.Cast<Parameter>().Select(p => p.Data).ToArray());
			Assert.Empty(Parameters.GetParameters(MakeReport(report.sConnection)));

			// Closing the dialog, or a number too large for the column, gives null and leaves the
			// "?" in place; the next dialog offers the values that were valid and the list's first.
			report = MakeReport(report.sConnection, WhereItem.EFunction.equals, WhereItem.EFunction.greaterthanorequals);
			Answer("CDialog", f => f.Close());
			Assert.Null(Parameters.GetParameters(report));
			Answer("CDialog", f =>
			{
				// Mono's message box has no name.
				Answer("", m => m.Controls.OfType<Button>().Single().PerformClick());
				ComboBox cb = f.Controls.OfType<ComboBox>().Last();
				cb.SelectedIndex = -1;
				cb.Text = "99999999999999999999";
				Press(f, "ButtonOK");
			});
			Assert.Null(Parameters.GetParameters(report));
			Assert.EndsWith("WHERE Orders.Customer = ? AND Orders.Qty >= ?", report.sql);
			Answer("CDialog", f => { sShown = string.Join("/", f.Controls.OfType<ComboBox>().Select(cb => cb.Text)); Press(f, "ButtonOK"); });
			a = Parameters.GetParameters(report);
			Assert.Equal("Bob/3", sShown);
			Assert.Equal(new object[] { "Bob", 3L }, a.Cast<Parameter>().Select(p => p.Data).ToArray());
		}

		[Fact]
		public void ExampleAlgorithmMakesPreviewAskAndPrintOnlyMatchingRows()
		{
			Licence.Grant();
			CReport report = MakeReport(MakeOrders(), WhereItem.EFunction.equals);
			((CData)report.sectionDetail.Controls[0]).sFormatAlgorithm = "Trace";
			ArrayList drawn = new ArrayList();
			AppDomain.CurrentDomain.SetData("drawn", drawn);
			// The README's example, and a format algorithm that notes each text laid out.
			report.CSharpAlgorithms.AddAssemblyReference(".\\AlmeLia.dll");
			string sCode = report.CSharpAlgorithms.sCode;
			report.CSharpAlgorithms.sCode = sCode.Insert(sCode.LastIndexOf("//---"),
				"\t\tpublic void OnSetConnection( ReportProperties props, OnSetConnectionArgs args )\r\n" +
				"\t\t{\r\n" +
				"\t\t\tif( ! AlmeLia.Login.GetLogin( props.report ) )\r\n" +
				"\t\t\t\tprops.bStopPrint = true;\r\n" +
				"\t\t\telse if( AlmeLia.Parameters.GetParameters( props.report ) == null )\r\n" +
				"\t\t\t\tprops.bStopPrint = true;\r\n" +
				"\t\t}\r\n" +
				"\t\tpublic void Trace( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
				"\t\t{\r\n\t\t\t((IList)AppDomain.CurrentDomain.GetData( \"drawn\" )).Add( format.sText );\r\n\t\t}\r\n");

			// The preview is repainted while the login prompt is up, as when a window moves over it.
			PrintPreviewControl preview = null;
			Answer("DlgLogin", f => { preview.Invalidate(); preview.Update(); f.Controls["tbUserID"].Text = "ann"; Press(f, "btnOK"); });
			Answer("CDialog", f => { f.Controls.OfType<ComboBox>().Single().SelectedIndex = 1; Press(f, "ButtonOK"); });
			Exception thrown = null;
			System.Threading.ThreadExceptionEventHandler handler = (s, e) => thrown = e.Exception;
			Application.ThreadException += handler;
			using (Form form = new Form())
			{
				CReportControl control = new CReportControl();
				control.Size = new Size(700, 500);
				form.Controls.Add(control);
				control.ViewState = CReportControl.EState.Preview;
				control.SetReport(report);
				preview = control.Controls.OfType<CPreviewControl>().Single().Controls.OfType<PrintPreviewControl>().Single();
				form.Show();
				CPrintDocument document = (CPrintDocument)preview.Document;
				Stopwatch watch = Stopwatch.StartNew();
				while (!document.bMaxPageSet && watch.Elapsed.TotalSeconds < 180)
					Application.DoEvents();
				preview.Refresh();
			}
			Application.ThreadException -= handler;
			Assert.Null(thrown);
			// The preview got its page images.
			Assert.NotEmpty((Array)typeof(PrintPreviewControl).GetField("image_cache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(preview));
			// Bob's two orders only.
			Assert.Equal(new[] { "5", "7" }, drawn.Cast<string>().ToArray());
		}
	}
}
