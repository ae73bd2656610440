using System;
using System.Linq;
using System.Windows.Forms;
using LanneZo;
using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Report;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The report and algorithm dialogs driven as the user does: each modal dialog is answered
	/// from a timer of the message loop that ShowDialog runs.
	/// </summary>
	public class DialogTests
	{
		/// <summary>
		/// First failure of the current Show, set from timer ticks and rethrown by Show after
		/// ShowDialog returns. It is static, so two tests must not drive dialogs at once.
		/// </summary>
		static Exception s_error;

		/// <summary>
		/// Runs act on the next visible dialog of type T (named sType, if given). After a minute
		/// without one, or when act throws, every open dialog is cancelled and the test
		/// fails.
		/// </summary>
		static void Answer<T>(Action<T> act, string sType = null) where T : Form
		{
			// A Windows Forms timer ticks from the message loop, which ShowDialog keeps running,
			// so the answer runs while the dialog is open.
			Timer timer = new Timer();
			timer.Interval = 50;
			int iTicks = 0;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible && (sType == null || f.GetType().Name == sType))
					{
						// Disposed before act, because act may open a nested modal dialog whose
						// loop would tick this timer again and repeat act on the same form.
						timer.Dispose();
						try { act((T)f); }
						catch (Exception e) { Fail(e); }
						return;
					}
				// 1200 ticks of 50 ms make the minute.
				if (++iTicks == 1200)
				{
					timer.Dispose();
					Fail(new TimeoutException(typeof(T).Name + " did not show"));
				}
			};
			timer.Start();
		}

		static void Fail(Exception e)
		{
			// Only the first error is kept, so later failures do not hide the cause.
			if (s_error == null)
				s_error = e;
			// Copied first, because each DialogResult closes its form and changes OpenForms.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.DialogResult = DialogResult.Cancel;
		}

		static DialogResult Show(Form f)
		{
			s_error = null;
			// A dialog nobody answers (say, a message box) is closed after five minutes.
			Timer watchdog = new Timer();
			watchdog.Interval = 300000;
			watchdog.Tick += delegate { watchdog.Dispose(); Fail(new TimeoutException("dialogs left open")); };
			watchdog.Start();
			DialogResult result = f.ShowDialog();
			// Disposed at once, so it cannot fire into a later test.
			watchdog.Dispose();
			if (s_error != null)
				throw new Exception("Dialog failed", s_error);
			return result;
		}

		static void AnswerMessageBox(DialogResult result)
		{
			// Mono's message box closes only from its buttons, which are named by their result.
			Answer<Form>(f => { foreach (Control c in f.Controls) if (c.Text == result.ToString()) ((Button)c).PerformClick(); }, "MessageBoxForm");
		}

		static T Ctl<T>(Form f, string sName) where T : Control
		{
			// Searches all descendants, so controls inside tab pages are found; throws when none
			// has the name.
			return (T)f.Controls.Find(sName, true)[0];
		}

		static void Click(Form f, string sName)
		{
			Ctl<Button>(f, sName).PerformClick();
		}

		/// <summary>
		/// Fails unless the button lies within its tab page, where the user can see it.
		/// </summary>
		static void AssertOnPage(Form f, string sName)
		{
			Button b = Ctl<Button>(f, sName);
			// Bounds is in the parent's client coordinates, the same space as ClientRectangle.
			Assert.True(b.Parent.ClientRectangle.Contains(b.Bounds), sName + " at " + b.Bounds + " outside " + b.Parent.ClientRectangle);
		}

		/// <summary>
		/// Customers (Id, City) and Orders (CustomerId, Total), joined by a foreign key.
		/// </summary>
		static CReport Report()
		{
			Licence.Grant();
			CMetadata m = new CMetadata();
			m.AddTable(new TableInfo { Name = "Customers" });
			m.AddTable(new TableInfo { Name = "Orders" });
			m.AddColumn(new ColumnInfo { TableName = "Customers", ColumnName = "Id", DataType = 3 });
			m.AddColumn(new ColumnInfo { TableName = "Customers", ColumnName = "City", DataType = 130 });
			m.AddColumn(new ColumnInfo { TableName = "Orders", ColumnName = "CustomerId", DataType = 3 });
			m.AddColumn(new ColumnInfo { TableName = "Orders", ColumnName = "Total", DataType = 5 });
			m.AddForeignKey(new ForeignKeyInfo { PKTableName = "Customers", PKColumnName = "Id", FKTableName = "Orders", FKColumnName = "CustomerId" });
			return new CReport("", m);
		}

		[Fact]
		public void ReportPropertiesAddExtraTableAndFieldToSql()
		{
			CReport report = Report();
			Answer<CDlgReport>(d =>
			{
				AssertOnPage(d, "btnNewTable");
				AssertOnPage(d, "buttonFieldsNew");
				// PerformClick does nothing on a button that cannot be selected, so the tab
				// holding it is shown first.
				Ctl<TabControl>(d, "tabControl").SelectedIndex = 2;
				// Registered before the click, since the click blocks in the nested ShowDialog
				// until that dialog closes.
				Answer<CDlgExtraTable>(t =>
				{
					Ctl<ComboBox>(t, "cbTable").SelectedItem = "Customers";
					Click(t, "btnOK");
				});
				Click(d, "btnNewTable");
				Ctl<TabControl>(d, "tabControl").SelectedIndex = 3;
				Answer<CDlgExtraField>(f =>
				{
					Ctl<ComboBox>(f, "cbTable").SelectedItem = "Orders";
					Ctl<ComboBox>(f, "cbField").SelectedItem = "Total";
					Click(f, "btnOK");
				});
				Click(d, "buttonFieldsNew");
				Click(d, "buttonOK");
			});
			Assert.Equal(DialogResult.OK, Show(new CDlgReport(report)));

			// Customers appears only through the extra table, joined to Orders by the foreign key
			// built in Report.
			Assert.Equal("SELECT Orders.Total AS OrdersTotal FROM Customers INNER JOIN Orders ON Customers.Id=Orders.CustomerId", report.sql);
		}

		[Fact]
		public void WhereItemEditedAsTextGoesIntoSql()
		{
			CReport report = Report();
			report.ExtraFields.Add(new CExtraField("Customers", "City"));
			Answer<CDlgReport>(d =>
			{
				AssertOnPage(d, "btnWhereNew");
				Ctl<TabControl>(d, "tabControl").SelectedIndex = 4;
				Answer<CDlgWhere>(w =>
				{
					Answer<CDlgEditText>(t =>
					{
						Ctl<TextBox>(t, "textText").Text = "Customers.City LIKE 'P%'";
						Click(t, "btnOK");
					});
					Click(w, "buttonText");
					Click(w, "btnOK");
				});
				Click(d, "btnWhereNew");
				Click(d, "buttonOK");
			});
			Assert.Equal(DialogResult.OK, Show(new CDlgReport(report)));

			Assert.EndsWith("FROM Customers WHERE Customers.City LIKE 'P%'", report.sql);
		}

		/// <summary>
		/// The default C# algorithms with one more data algorithm whose body is sBody.
		/// </summary>
		static string Code(CAlgorithms a, string sBody)
		{
			// If the default code lacks the dtNow line, Replace changes nothing and the new
			// algorithm is missing.
			return a.sCode.Replace("\t\tpublic DateTime dtNow",
				"\t\tpublic String Reversed( Hashtable htData, ReportProperties props )\r\n\t\t{\r\n\t\t\t" + sBody + "\r\n\t\t}\r\n\r\n\t\tpublic DateTime dtNow");
		}

		[Fact]
		public void ReferenceAddedLetsAlgorithmsUsingItCompile()
		{
			CReport report = Report();
			CAlgorithms a = report.CSharpAlgorithms;
			a.sCode = Code(a, "return Microsoft.VisualBasic.Strings.StrReverse( \"abc\" );");
			// Not null shows the code fails to compile before the reference is added.
			Assert.NotNull(a.CompileCore());

			Answer<CDlgAlgorithmsEdit>(e =>
			{
				Answer<CDlgAlgorithmReferences>(r =>
				{
					Ctl<TextBox>(r, "textReference").Text = "Microsoft.VisualBasic.dll";
					Click(r, "buttonAdd");
					Click(r, "buttonOK");
				});
				Click(e, "buttonReferences");
				Click(e, "buttonOK");
			});
			Assert.Equal(DialogResult.OK, Show(new CDlgAlgorithmsEdit(report, a)));

			Assert.Contains("Microsoft.VisualBasic.dll", a.scReferencedAssemblies.Cast<string>());
			Assert.Null(a.CompileCore());
			Assert.Contains("Reversed", a.DataAlgorithms.Cast<string>());
		}

		[Fact]
		public void InsertedDataAlgorithmIsWrittenAndCompiles()
		{
			CReport report = Report();
			CAlgorithms a = report.CSharpAlgorithms;
			Answer<CDlgAlgorithmsEdit>(e =>
			{
				// The user clicks into the class before inserting.
				TextBox code = Ctl<TextBox>(e, "textCode");
				// IndexOf gives -1 if the text is missing, and a negative SelectionStart throws.
				code.SelectionStart = code.Text.IndexOf("\t\tpublic DateTime dtNow");
				Answer<CDlgAlgorithmsInsertAlgorithm>(i => Click(i, "buttonOK"));
				Answer<CDlgAlgorithmsInsertAlgorithmData>(d =>
				{
					Ctl<TextBox>(d, "textAlgorithmName").Text = "Discount";
					Ctl<ComboBox>(d, "comboReturnType").SelectedItem = "Double";
					Click(d, "buttonOK");
				});
				Click(e, "buttonInsertAlgorithm");
				// The new algorithm's result, not yet saved, is read in another algorithm.
				code.SelectionStart = code.Text.IndexOf("\t\t\treturn DateTime.Now;");
				Answer<CDlgAlgorithmsInsertVariable>(v =>
				{
					Ctl<ComboBox>(v, "cbTable").SelectedItem = CCSharpAlgorithms.sTable;
					Ctl<ComboBox>(v, "cbField").SelectedItem = "Discount";
					Click(v, "buttonOK");
				});
				Click(e, "buttonInsertVariable");
				Click(e, "buttonOK");
			});
			Assert.Equal(DialogResult.OK, Show(new CDlgAlgorithmsEdit(report, a)));

			Assert.Contains("public Double Discount( Hashtable htData, ReportProperties props )", a.sCode);
			Assert.Contains("\t\t\tCHashTableData htdDiscount = (CHashTableData)htData[ \"C#.Algorithms.Discount\" ];\r\n\t\t\tDouble Discount = (Double)htdDiscount.oData;", a.sCode);
			Assert.Null(a.CompileCore());
			Assert.Contains("Discount", a.DataAlgorithms.Cast<string>());
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(true, false)]
		[InlineData(false, true)]
		[InlineData(true, true)]
		public void AlgorithmInsertedAtTheEndOfTheCodeIsAppended(bool bVBasic, bool bEmpty)
		{
			CReport report = Report();
			CAlgorithms a = bVBasic ? (CAlgorithms)report.VBasicAlgorithms : report.CSharpAlgorithms;
			string sBefore = bEmpty ? "" : a.sCode;
			string sCode = null;
			Answer<CDlgAlgorithmsEdit>(e =>
			{
				// The user clears the code, or puts the caret after its last line.
				TextBox code = Ctl<TextBox>(e, "textCode");
				code.Text = sBefore;
				// The caret after the last character, where the insert must append.
				code.SelectionStart = code.Text.Length;
				Answer<CDlgAlgorithmsInsertAlgorithm>(i =>
				{
					Ctl<RadioButton>(i, "RadioOnEndPrint").Checked = true;
					Click(i, "buttonOK");
				});
				Click(e, "buttonInsertAlgorithm");
				// Read before Cancel, which discards the edited text.
				sCode = code.Text;
				Click(e, "buttonCancel");
			});
			Assert.Equal(DialogResult.Cancel, Show(new CDlgAlgorithmsEdit(report, a)));

			Assert.StartsWith(sBefore, sCode);
			Assert.Contains("OnEndPrint( ", sCode.Substring(sBefore.Length));
		}

		[Fact]
		public void FormatChosenIsTheOneDataIsFormattedWith()
		{
			CReport report = Report();
			CData data = new CData(report.sectionDetail);
			data.sTable = "Orders";
			data.sField = "Total";
			Answer<CDlgData>(d =>
			{
				Answer<CDlgFormat>(f =>
				{
					Ctl<ComboBox>(f, "comboFormat").Text = "N2";
					Click(f, "btnOK");
				});
				Click(d, "buttonFormat");
				Click(d, "btnOK");
			});
			Assert.Equal(DialogResult.OK, Show(new CDlgData(report, data)));

			// N2 follows the current culture, so the expected value is formatted the same way.
			Assert.Equal(1234.5678.ToString("N2"), data.Format(1234.5678));
		}

		[Fact]
		public void InsertedAggregateVariableOffersItsField()
		{
			CReport report = Report();
			CAlgorithms a = report.CSharpAlgorithms;
			string sCode = null;
			Answer<CDlgAlgorithmsEdit>(e =>
			{
				TextBox code = Ctl<TextBox>(e, "textCode");
				code.SelectionStart = code.Text.IndexOf("\t\t\treturn DateTime.Now;");
				Answer<CDlgAlgorithmsInsertVariable>(v =>
				{
					Ctl<ComboBox>(v, "cbTable").SelectedItem = "Orders";
					Ctl<ComboBox>(v, "cbField").SelectedItem = "Total";
					Ctl<RadioButton>(v, "radioAggregate").Checked = true;
					Ctl<ComboBox>(v, "comboAggregate").SelectedItem = "Sum";
					Ctl<TextBox>(v, "textVariableName").Text = "Total";
					// Orders.Total is in no control, so the editor offers it as an extra field.
					AnswerMessageBox(DialogResult.Yes);
					Click(v, "buttonOK");
				});
				Click(e, "buttonInsertVariable");
				sCode = code.Text;
				Click(e, "buttonCancel");
			});
			Assert.Equal(DialogResult.Cancel, Show(new CDlgAlgorithmsEdit(report, a)));

			Assert.Contains("\t\t\tDouble SumOfTotal_Level0 = (Double)oaSumOfTotal[0];", sCode);
			Assert.Equal("Orders.Total", report.ExtraFields[0].DisplayText);
		}
	}
}
