using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LanneZo.Metadata;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using MetadataViewer;
using Xunit;

namespace Tests
{
	/// <summary>
	/// MetadataViewer's jobs through FormMain's own menu and tree handlers, on an SQLite file that
	/// the OLE DB stand-in serves. Modal dialogs are answered from a WinForms timer.
	/// </summary>
	public class MetadataViewerTests
	{
		// Orders has a declared foreign key to Customers; Notes has the same column without one.
		const string Shop =
			"CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name VARCHAR(40), City TEXT);" +
			"CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INT REFERENCES Customers, Amount CURRENCY);" +
			"CREATE TABLE Notes (NoteID INTEGER PRIMARY KEY, CustomerID INT, Note TEXT);";

		static string MakeDatabase()
		{
			// A new file per call, so tests never share a database.
			string sFile = Path.Combine(Path.GetTempPath(), "viewer-" + Guid.NewGuid().ToString("N") + ".db");
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + sFile))
			{
				conn.Open();
				SqliteCommand cmd = conn.CreateCommand();
				cmd.CommandText = Shop;
				cmd.ExecuteNonQuery();
			}
			return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sFile;
		}

		static void SetDefaultConnection(string sConnection)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Global.NorvavanReporterRegistrySettingsPath))
			{
				key.SetValue(Global.DefaultConnectionValueName, sConnection);
				// With interrogation on, a new report reads the tables from this connection.
				key.SetValue(Global.DefaultInterrogateValueName, 1);
			}
		}

		// The viewer as started, with no report yet and its start-up timer stopped, then let past
		// the licence check. A clean start has no grid layout kept from before.
		static FormMain Start(bool bClean = true)
		{
			// With false, a missing key does not throw.
			if (bClean) Registry.CurrentUser.DeleteSubKeyTree(Global.DataGridRegistryPath, false);
			// Global.Report is static and outlives a test, so each start clears it.
			Global.Report = null;
			FormMain form = new FormMain();
			((Timer)Field(form, "Timer")).Enabled = false;
			Licence.Grant();
			form.Show();
			// Lets Load and layout run before the test touches the form.
			Application.DoEvents();
			return form;
		}

		// A new report from the default connection, made from a new SQLite file.
		static FormMain StartWithShop()
		{
			SetDefaultConnection(MakeDatabase());
			FormMain form = Start();
			Run(form, "MenuItemFileNew_Click");
			return form;
		}

		// Calls a private handler while a timer answers, in turn, each modal form it opens. A form
		// not expected, or still open thirty seconds after its answer, is cancelled and fails the test.
		static void Run(FormMain form, string sHandler, params Action<Form>[] answers)
		{
			// n counts answers given; ticks counts ticks since the last answer, 600 of 50 ms being
			// the thirty seconds.
			int n = 0, ticks = 0;
			Form answered = null;
			string sStuck = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					// The main form is not modal, so only dialogs it opens are answered.
					if (!f.Modal || !f.Visible) continue;
					// A new form takes the next answer; a form beyond the answers, or one still
					// open after 600 ticks, is cancelled.
					if (f != answered && n < answers.Length) { answered = f; ticks = 0; answers[n++](f); }
					else if (f != answered || ++ticks > 600) { sStuck = f.GetType().Name + " " + f.Text; f.DialogResult = DialogResult.Cancel; }
					// Only the first modal visible form is handled per tick.
					break;
				}
			};
			timer.Start();
			try
			{
				// Handlers take (sender, EventArgs); an exception they throw arrives wrapped in
				// TargetInvocationException.
				form.GetType().GetMethod(sHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
				Application.DoEvents();
			}
			finally
			{
				// In finally, so a throwing handler leaves no timer ticking into the next test.
				timer.Dispose();
			}
			Assert.Null(sStuck);
			// Every answer must have been used.
			Assert.Equal(answers.Length, n);
		}

		static void Press(Form f, DialogResult r)
		{
			f.DialogResult = r;
		}

		static Control Find(Form f, string sName)
		{
			// Searches direct children only, and gives null when none has the name.
			return f.Controls[sName];
		}

		static void OK(Form f)
		{
			((Button)Find(f, "ButtonOK")).PerformClick();
		}

		// Types the path in a file dialog's name box and presses its Open or Save button.
		static void AnswerFile(Control c, string sPath)
		{
			// Every combo box at any depth gets the path before any button of this level is
			// pressed.
			foreach (Control child in c.Controls)
			{
				if (child is ComboBox) child.Text = sPath;
				AnswerFile(child, sPath);
			}
			foreach (Control child in c.Controls)
				if (child is Button && (child.Text == "&Open" || child.Text == "&Save" || child.Text == "Open" || child.Text == "Save")) ((Button)child).PerformClick();
		}

		static object Field(object o, string sField)
		{
			return o.GetType().GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		static TreeView Tree(FormMain form)
		{
			return (TreeView)Field(form, "TreeView");
		}

		static UserDataGrid Grid(FormMain form)
		{
			return (UserDataGrid)Field(form, "DataGrid");
		}

		// Selects the node at a path such as "Tables/Orders/Columns", as a click in the tree does.
		static TreeNode Select(FormMain form, string sPath)
		{
			TreeNodeCollection nodes = Tree(form).Nodes;
			TreeNode node = null;
			foreach (string s in sPath.Split('/'))
			{
				node = null;
				// With duplicate texts the last match wins.
				foreach (TreeNode n in nodes) if (n.Text == s) node = n;
				Assert.NotNull(node);
				nodes = node.Nodes;
			}
			Tree(form).SelectedNode = node;
			// Lets any work posted by the selection finish before the grid is read.
			Application.DoEvents();
			return node;
		}

		static string[] Names(TreeNode node)
		{
			ArrayList a = new ArrayList();
			foreach (TreeNode n in node.Nodes) a.Add(n.Text);
			// Sorted, so assertions ignore the tree's own order.
			a.Sort();
			return (string[])a.ToArray(typeof(string));
		}

		// The column styles the grid shows its list with: the style mapped to the list's name.
		static GridColumnStylesCollection Columns(UserDataGrid grid)
		{
			ITypedList list = grid.DataSource as ITypedList;
			// A table style is mapped by the list name of an ITypedList, otherwise by the source's
			// type name.
			return grid.TableStyles[list != null ? list.GetListName(null) : grid.DataSource.GetType().Name].GridColumnStyles;
		}

		// The grid's cells of one column, top to bottom.
		static string[] Cells(UserDataGrid grid, string sColumn)
		{
			GridColumnStylesCollection columns = Columns(grid);
			int c = columns.IndexOf(columns[sColumn]);
			int nRows = grid.BindingContext[grid.DataSource].Count;
			string[] a = new string[nRows];
			for (int r = 0; r < nRows; r++) a[r] = Convert.ToString(grid[r, c]);
			return a;
		}

		[Fact]
		public void NewReportInterrogatesTheDefaultConnection()
		{
			FormMain form = StartWithShop();
			TreeNode tables = Tree(form).Nodes[0];
			Assert.Equal(new[] { "Customers", "Notes", "Orders" }, Names(tables));
			Assert.Equal(new[] { "Columns", "ForeignKeys", "PrimaryKeys" }, Names(Select(form, "Tables/Orders")));
			Assert.Equal(new[] { "Orders" }, Names(Select(form, "Tables/Customers/ForeignKeys")));
			Assert.Equal("Metadata Viewer v" + Global.Version, form.Text);

			// A connection that fails is reported, and the new report is made all the same.
			SetDefaultConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/nonexistent.db");
			// The only answer closes the connection error message.
			Run(form, "MenuItemFileNew_Click", f => Press(f, DialogResult.OK));
			Assert.Empty(Global.Report.metadata.Tables);
			Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/nonexistent.db", Global.Report.sConnection);
			Run(form, "MenuItemFileExit_Click");
		}

		// Clicks a column's header, as the user does to sort by it.
		static void ClickHeader(UserDataGrid grid, string sColumn)
		{
			GridColumnStylesCollection columns = Columns(grid);
			System.Drawing.Rectangle cell = grid.GetCellBounds(0, columns.IndexOf(columns[sColumn]));
			// Five pixels above the first cell is inside the header; the assert below checks it.
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y - 5, 0);
			Assert.Equal(DataGrid.HitTestType.ColumnHeader, grid.HitTest(e.X, e.Y).Type);
			foreach (string s in new[] { "OnMouseDown", "OnMouseUp" })
				typeof(DataGrid).GetMethod(s, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { e });
			Application.DoEvents();
		}

		[Fact]
		public void TreeSelectionShowsItsRowsSortedByAClickedColumn()
		{
			FormMain form = StartWithShop();
			UserDataGrid grid = Grid(form);

			Select(form, "Tables/Orders");
			Assert.Equal(new[] { "Orders" }, Cells(grid, "Name"));
			Select(form, "Tables/Orders/PrimaryKeys");
			Assert.Equal(new[] { "OrderID" }, Cells(grid, "ColumnName"));
			Select(form, "Tables/Customers/ForeignKeys/Orders");
			Assert.Equal(new[] { "CustomerID" }, Cells(grid, "FKColumnName"));

			Select(form, "Tables/Orders/Columns");
			Assert.Equal(new[] { "OrderID", "CustomerID", "Amount" }, Cells(grid, "ColumnName"));
			ClickHeader(grid, "ColumnName");
			Assert.Equal(new[] { "Amount", "CustomerID", "OrderID" }, Cells(grid, "ColumnName"));
			ClickHeader(grid, "ColumnName");
			// The second click sorts descending, which for these three names equals the table's
			// own order.
			Assert.Equal(new[] { "OrderID", "CustomerID", "Amount" }, Cells(grid, "ColumnName"));

			// The sort is kept for the style: another table's columns come sorted the same way.
			Select(form, "Tables/Customers/Columns");
			// Descending by name: Name, CustomerID, City.
			Assert.Equal(new[] { "Name", "CustomerID", "City" }, Cells(grid, "ColumnName"));
			Run(form, "MenuItemFileExit_Click");
		}

		[Fact]
		public void ConnectionDialogInterrogatesTheNewDatabase()
		{
			SetDefaultConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/nonexistent.db");
			FormMain form = Start();
			Run(form, "MenuItemFileNew_Click", f => Press(f, DialogResult.OK));
			string sConnection = MakeDatabase();
			Run(form, "MenuItemDatabaseConnection_Click", f =>
			{
				Find(f, "TextBoxConnection").Text = sConnection;
				((CheckBox)Find(f, "CheckBoxInterrogate")).Checked = true;
				OK(f);
			});
			Assert.Equal(sConnection, Global.Report.sConnection);
			Assert.Equal(new[] { "Customers", "Notes", "Orders" }, Names(Tree(form).Nodes[0]));
			Run(form, "MenuItemFileExit_Click", f => Press(f, DialogResult.No));
		}

		[Fact]
		public void SaveAndOpenAReport()
		{
			FormMain form = StartWithShop();
			string sFile = Path.Combine(Path.GetTempPath(), "viewer-" + Guid.NewGuid().ToString("N") + ".NorvavanReport");
			Run(form, "MenuItemFileSaveAs_Click", f => AnswerFile(f, sFile));
			Assert.True(File.Exists(sFile));
			Assert.Equal(Path.GetFileNameWithoutExtension(sFile) + " - Metadata Viewer v" + Global.Version, form.Text);

			SetDefaultConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/nonexistent.db");
			Run(form, "MenuItemFileNew_Click", f => Press(f, DialogResult.OK));
			Run(form, "MenuItemFileOpen_Click", f => AnswerFile(f, sFile));
			Assert.Equal(new[] { "Customers", "Notes", "Orders" }, Names(Tree(form).Nodes[0]));
			Assert.Equal(Path.GetDirectoryName(sFile), Registry.CurrentUser.OpenSubKey(Global.NorvavanReporterRegistrySettingsPath).GetValue(Global.ReportFileDirectoryValueName));
			Run(form, "MenuItemFileExit_Click");
		}

		[Fact]
		public void EditAColumnsRow()
		{
			FormMain form = StartWithShop();
			UserDataGrid grid = Grid(form);
			Select(form, "Tables/Orders/Columns");
			ColumnInfo info = Global.Report.metadata.GetColumn("Orders", "Amount");
			var calls = new System.Collections.Generic.List<BindableEditableObject.EditCalledType>();
			info.EditCalled += (o, e) => calls.Add(e.EditCalledType);
			int row = Array.IndexOf(Cells(grid, "ColumnName"), "Amount");
			int col = Columns(grid).IndexOf(Columns(grid)["Description"]);
			grid.CurrentCell = new DataGridCell(row, col);

			grid[row, col] = "Total";
			// Commits the edit to the ColumnInfo bound to the row.
			grid.BindingContext[grid.DataSource].EndCurrentEdit();
			Assert.Equal("Total", info.Description);

			// A cancelled edit puts the value back.
			grid[row, col] = "Sum";
			grid.BindingContext[grid.DataSource].CancelCurrentEdit();
			Assert.Equal("Total", info.Description);
			Assert.Contains(BindableEditableObject.EditCalledType.BeginEdit, calls);
			Assert.Contains(BindableEditableObject.EditCalledType.EndEdit, calls);
			Run(form, "MenuItemFileExit_Click", f => Press(f, DialogResult.No));
		}

		[Fact]
		public void AddATableAndAForeignKeyThenRemoveTheTable()
		{
			FormMain form = StartWithShop();
			Run(form, "MenuItemAddTable_Click", f => { Find(f, "TextBoxTable").Text = "Products"; OK(f); });
			Assert.Equal("Tables\\Products", Tree(form).SelectedNode.FullPath);

			Run(form, "MenuItemAddForeignKey_Click", f =>
			{
				((ComboBox)Find(f, "ComboBoxPrimaryTable")).SelectedItem = "Products";
				((ComboBox)Find(f, "ComboBoxForeignTable")).SelectedItem = "Orders";
				OK(f);
			});
			Assert.Equal("Tables\\Products\\ForeignKeys\\Orders", Tree(form).SelectedNode.FullPath);
			// A new foreign key starts with one row whose column is named ColumnName.
			Assert.Equal(new[] { "ColumnName" }, Cells(Grid(form), "FKColumnName"));

			Run(form, "MenuItemRemoveTable_Click", f => { ((ComboBox)Find(f, "ComboBoxTable")).SelectedItem = "Products"; OK(f); });
			Assert.Null(Global.Report.metadata.GetTable("Products"));
			Assert.Equal(new[] { "Customers", "Notes", "Orders" }, Names(Tree(form).Nodes[0]));
			Run(form, "MenuItemFileExit_Click");
		}

		[Fact]
		public void DeletingAForeignKeysLastRowRemovesItsNode()
		{
			FormMain form = StartWithShop();
			UserDataGrid grid = Grid(form);
			Select(form, "Tables/Customers/ForeignKeys/Orders");
			grid.Select(0);
			// The Delete key goes through the grid's key handler, as a key press does.
			typeof(DataGrid).GetMethod("ProcessGridKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
			Application.DoEvents();

			Assert.Null(Global.Report.metadata.GetForeignKeys("Customers", "Orders"));
			// Once the node is gone, selection moves to its parent.
			Assert.Equal("ForeignKeys", Tree(form).SelectedNode.Text);
			Assert.Empty(Tree(form).SelectedNode.Nodes);
			Run(form, "MenuItemFileExit_Click", f => Press(f, DialogResult.No));
		}

		[Fact]
		public void GuessRelationshipsAddsTheUndeclaredForeignKey()
		{
			FormMain form = StartWithShop();
			Run(form, "MenuItemDatabaseGuessRelationships_Click", f => Press(f, DialogResult.OK));
			// Notes is added from its CustomerID column, which has no declared key.
			Assert.Equal(new[] { "Notes", "Orders" }, Names(Select(form, "Tables/Customers/ForeignKeys")));
			Run(form, "MenuItemFileExit_Click", f => Press(f, DialogResult.No));
		}

		[Fact]
		public void DefaultConnectionOptionIsUsedByTheNextNewReport()
		{
			FormMain form = StartWithShop();
			string sConnection = Global.Report.sConnection;
			Run(form, "MenuItemOptionsDefaultConnection_Click", f =>
			{
				Assert.Equal(sConnection, Find(f, "TextBoxConnection").Text);
				Find(f, "TextBoxConnection").Text = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/other.db";
				((CheckBox)Find(f, "CheckBoxInterrogate")).Checked = false;
				OK(f);
			});
			// The option changes only later new reports, never the open one.
			Assert.Equal(sConnection, Global.Report.sConnection);

			// Not interrogated, so the missing file is never opened and no error is shown.
			Run(form, "MenuItemFileNew_Click");
			Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/other.db", Global.Report.sConnection);
			Assert.Empty(Global.Report.metadata.Tables);
			Run(form, "MenuItemFileExit_Click");
		}

		[Fact]
		public void GridLayoutIsKeptAcrossARestart()
		{
			FormMain form = StartWithShop();
			Select(form, "Tables/Orders/Columns");
			ClickHeader(Grid(form), "ColumnName");
			Columns(Grid(form))["ColumnName"].Width = 150;
			Run(form, "MenuItemFileExit_Click");

			// Not clean, so the layout saved at exit is read back.
			form = Start(false);
			Run(form, "MenuItemFileNew_Click");
			Select(form, "Tables/Orders/Columns");
			Assert.Equal(150, Columns(Grid(form))["ColumnName"].Width);
			// The ascending sort from before the restart is applied again.
			Assert.Equal(new[] { "Amount", "CustomerID", "OrderID" }, Cells(Grid(form), "ColumnName"));
			Run(form, "MenuItemFileExit_Click");
		}
	}
}
