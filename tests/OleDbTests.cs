using System;
using System.Collections;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LanneZo;
using LanneZo.Algorithms;
using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Report;
using LanneZo.Where;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The database jobs, each on an SQLite file of its own that the stand-in of stubs/OleDb serves
	/// as the Jet provider.
	/// </summary>
	public class OleDbTests
	{
		const string Shop =
			"CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name VARCHAR(40) NOT NULL, City TEXT);" +
			"CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INT REFERENCES Customers, OrderDate DATETIME, Amount CURRENCY, Paid BIT);" +
			"CREATE VIEW Paid AS SELECT * FROM Orders WHERE Paid = 1;" +
			"INSERT INTO Customers VALUES (1, 'Ann', 'Oslo'), (2, 'Bob', 'Rome'), (3, 'Cid', 'Oslo');";

		// Makes the file through Mono.Data.Sqlite, dates as parameters so it stores them its own way.
		static string MakeDatabase(string sSql, params DateTime[] aDates)
		{
			// A fresh file name per call keeps each test's tables and rows apart from every other
			// test's.
			string sFile = Path.Combine(Path.GetTempPath(), "oledb-" + Guid.NewGuid().ToString("N") + ".db");
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + sFile))
			{
				conn.Open();
				SqliteCommand cmd = conn.CreateCommand();
				cmd.CommandText = sSql;
				cmd.ExecuteNonQuery();
				// OrderID is left to SQLite, Amount is always 10 and Paid stays null, so the Paid
				// view holds no row.
				cmd.CommandText = "INSERT INTO Orders (CustomerID, OrderDate, Amount) VALUES (@c, @d, 10)";
				for (int i = 0; i < aDates.Length; i++)
				{
					cmd.Parameters.Clear();
					// Customers alternate from the first date: Ann, Bob, Ann for three dates.
					cmd.Parameters.AddWithValue("@c", i % 2 + 1);
					cmd.Parameters.AddWithValue("@d", aDates[i]);
					cmd.ExecuteNonQuery();
				}
			}
			// The same file, opened again under the Jet provider name, which is the path CMetadata
			// is tested on.
			return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sFile;
		}

		static CMetadata Interrogate(string sConnection)
		{
			CMetadata metadata = new CMetadata();
			Assert.True(metadata.Interrogate(sConnection));
			return metadata;
		}

		[Fact]
		public void InterrogateReadsTablesColumnsAndKeysWithoutViews()
		{
			Licence.Grant();
			CMetadata metadata = Interrogate(MakeDatabase(Shop));

			// The table names come back in no set order, so both sides are sorted. The Paid view
			// must not appear.
			Assert.Equal(new[] { "Customers", "Orders" }, Sorted((string[])new ArrayList(metadata.Tables.Keys).ToArray(typeof(string))));
			Assert.Equal("TABLE", metadata.GetTable("Orders").Type);
			// INTEGER PRIMARY KEY reads as long, while a plain INT reads as int.
			Assert.Equal(typeof(long), metadata.GetTypeOfColumn("Orders", "OrderID"));
			Assert.Equal(typeof(int), metadata.GetTypeOfColumn("Orders", "CustomerID"));
			Assert.Equal(typeof(DateTime), metadata.GetTypeOfColumn("Orders", "OrderDate"));
			Assert.Equal(typeof(decimal), metadata.GetTypeOfColumn("Orders", "Amount"));
			Assert.Equal(typeof(bool), metadata.GetTypeOfColumn("Orders", "Paid"));
			ColumnInfo name = metadata.GetColumn("Customers", "Name");
			Assert.Equal(typeof(string), name.DataTypeType);
			Assert.Equal(40UL, name.MaxLength);
			Assert.False(name.IsNullable);
			// Ordinals count from 1, so Name, the second column, is 2.
			Assert.Equal(2UL, name.OrdinalPosition);

			// There is one key per table.
			Assert.Equal(2, metadata.PrimaryKeyCount);
			Assert.NotNull(metadata.GetPrimaryKey("Customers", "CustomerID"));
			// The key names no parent column, so it refers to the parent's primary key.
			ForeignKeyInfo fk = metadata.GetForeignKey("Customers", "Orders", "CustomerID", "CustomerID");
			Assert.NotNull(fk);
			Assert.Equal(1UL, fk.Ordinal);
			Assert.Equal(1, metadata.ForeignKeyCount);
		}

		static string[] Sorted(string[] a)
		{
			Array.Sort(a);
			return a;
		}

		[Fact]
		public void InterrogateFailsOnMissingFileOrUnknownProvider()
		{
			Licence.Grant();
			string sConnection = MakeDatabase(Shop);
			CMetadata metadata = new CMetadata();
			Assert.False(metadata.Interrogate(sConnection.Replace(".db", "-missing.db")));
			// A failed interrogation adds no table, even after two failures in a row.
			Assert.False(metadata.Interrogate(sConnection.Replace("Microsoft.Jet.OLEDB.4.0", "SQLOLEDB")));
			Assert.Empty(metadata.Tables);
		}

		[Fact]
		public void SelectDataListsDistinctValuesOfTheChosenField()
		{
			Licence.Grant();
			string sConnection = MakeDatabase(Shop);
			CReport report = new CReport(sConnection, Interrogate(sConnection));
			CSelectData data = new CSelectData("Customers", "Name", null);
			using (CDlgSelectData dlg = new CDlgSelectData(report, data))
			{
				ComboBox comboField = (ComboBox)dlg.Controls.Find("comboField", true)[0];
				ComboBox comboData = (ComboBox)dlg.Controls.Find("comboData", true)[0];
				// The dialog opens on the given field and shows its first value.
				Assert.Equal("Ann", comboData.Text);

				comboField.SelectedItem = "City";
				// Oslo is stored twice but listed once. Only distinct values fill the list.
				Assert.Equal(new[] { "Oslo", "Rome" }, new[] { comboData.Items[0].ToString(), comboData.Items[1].ToString() });
				Assert.Equal(2, comboData.Items.Count);
				comboData.SelectedIndex = 1;
				// OK is clicked once the dialog is up, so the modal call returns without a user.
				dlg.Shown += delegate { ((Button)dlg.Controls.Find("buttonOK", true)[0]).PerformClick(); };
				Assert.Equal(DialogResult.OK, dlg.ShowDialog(null));
			}
			Assert.Equal("City", data.sField);
			Assert.Equal("Rome", data.oData);
		}

		[Fact]
		public void ReportRowsJoinTablesAndCompareAJetDateWithStoredDates()
		{
			Licence.Grant();
			// 23:00 on the 14th falls before the filter's midnight and is left out. Midnight on
			// the 15th equals it and is kept.
			string sConnection = MakeDatabase(Shop, new DateTime(2024, 1, 14, 23, 0, 0), new DateTime(2024, 1, 15), new DateTime(2024, 1, 16, 9, 30, 0));
			CReport report = new CReport(sConnection, Interrogate(sConnection));
			foreach (string s in new[] { "Customers.Name", "Orders.OrderDate" })
			{
				CData control = new CData(report.sectionDetail);
				control.sTable = s.Split('.')[0];
				control.sField = s.Split('.')[1];
				report.sectionDetail.Controls.Add(control);
			}
			WhereItem item = new WhereItem(sConnection);
			item.lhs.Table = "Orders";
			item.lhs.Field = "OrderDate";
			item.Function = WhereItem.EFunction.greaterthanorequals;
			item.rhs.Mode = WhereItemItem.EMode.data;
			item.rhs.Data = new DateTime(2024, 1, 15);
			report.WhereTree.root.AddChild(item);
			Assert.Contains("INNER JOIN", report.sql);
			// The date goes into the SQL as a Jet literal, day-month-year between hashes.
			Assert.Contains(">= #15-Jan-2024#", report.sql);

			// The print document opens the report's SQL and reads each row into its table of
			// values, as it does before each printed record.
			CPrintDocument doc = new CPrintDocument(report);
			Call(doc, "OnBeginPrint", new PrintEventArgs());
			ArrayList rows = new ArrayList();
			// A record is fetched before the first read. m_bLastRecord is set once no row is left.
			for (Call(doc, "NextRecord"); !(bool)Field(doc, "m_bLastRecord"); Call(doc, "NextRecord"))
			{
				Call(doc, "SetNextHashtableDataOnly");
				Hashtable ht = (Hashtable)Field(doc, "m_htNext");
				// The values are keyed by table and field name run together.
				rows.Add(((CHashTableData)ht["CustomersName"]).oData + " " + ((CHashTableData)ht["OrdersOrderDate"]).oData);
				Assert.Equal(typeof(DateTime), ((CHashTableData)ht["OrdersOrderDate"]).oData.GetType());
			}
			Call(doc, "OnEndPrint", new PrintEventArgs());
			// Row order is not part of the test, so the rows are sorted. The dates format in the
			// current culture on both sides.
			Assert.Equal(new[] { "Ann " + new DateTime(2024, 1, 16, 9, 30, 0), "Bob " + new DateTime(2024, 1, 15) }, Sorted((string[])rows.ToArray(typeof(string))));
		}

		static object Call(object o, string sMethod, params object[] args)
		{
			// The print document's steps are private and are reached by reflection.
			return o.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
		}

		static object Field(object o, string sField)
		{
			return o.GetType().GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}
	}
}
