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
				key.SetValue(Global.DefaultInterrogateValueName, 1);
			}
		}

		// The viewer as started, its start-up timer stopped, then let past the licence check.
		static FormMain Start()
		{
			FormMain form = new FormMain();
			((Timer)Field(form, "Timer")).Enabled = false;
			Licence.Grant();
			form.Show();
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

		// Calls a private handler while a timer answers, in turn, each modal form it opens.
		static void Run(FormMain form, string sHandler, params Action<Form>[] answers)
		{
			int n = 0;
			Form answered = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f == form || f == answered || !f.Visible || n >= answers.Length) continue;
					answered = f;
					answers[n++](f);
					break;
				}
			};
			timer.Start();
			try
			{
				form.GetType().GetMethod(sHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
				Application.DoEvents();
			}
			finally
			{
				timer.Dispose();
			}
			Assert.Equal(answers.Length, n);
		}

		static void Press(Form f, DialogResult r)
		{
			f.DialogResult = r;
		}

		static Control Find(Form f, string sName)
		{
			return f.Controls[sName];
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
				foreach (TreeNode n in nodes) if (n.Text == s) node = n;
				Assert.NotNull(node);
				nodes = node.Nodes;
			}
			Tree(form).SelectedNode = node;
			Application.DoEvents();
			return node;
		}

		static string[] Names(TreeNode node)
		{
			ArrayList a = new ArrayList();
			foreach (TreeNode n in node.Nodes) a.Add(n.Text);
			a.Sort();
			return (string[])a.ToArray(typeof(string));
		}

		// The grid's cells of one column, top to bottom.
		static string[] Cells(UserDataGrid grid, string sColumn)
		{
			GridColumnStylesCollection columns = grid.TableStyles[((ITypedList)grid.DataSource).GetListName(null)].GridColumnStyles;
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
			Run(form, "MenuItemFileNew_Click", f => Press(f, DialogResult.OK));
			Assert.Empty(Global.Report.metadata.Tables);
			Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/nonexistent.db", Global.Report.sConnection);
			form.Close();
		}
	}
}
