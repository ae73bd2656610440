using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using LanneZo;
using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Report;
using LanneZo.Where;
using Xunit;

namespace Tests
{
	public class ReportModelTests
	{
		const string Jet = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=x.mdb";
		const string SqlServer = "Provider=SQLOLEDB;Data Source=x";

		static void Table(CMetadata m, string name, string key, params string[] columns)
		{
			m.AddTable(new TableItem(new TableInfo { Name = name, Type = "TABLE" }));
			foreach (string c in columns)
				m.AddColumn(new ColumnInfo { TableName = name, ColumnName = c, DataType = 3 });
			m.AddPrimaryKey(new PrimaryKeyInfo { TableName = name, ColumnName = key, Ordinal = 1 });
		}

		/// <summary>Customers(CustomerID) 1-n Orders(OrderID, CustomerID, OrderDate), keys not yet related.</summary>
		static CMetadata Metadata()
		{
			CMetadata m = new CMetadata();
			Table(m, "Customers", "CustomerID", "CustomerID", "Name");
			Table(m, "Orders", "OrderID", "OrderID", "CustomerID", "OrderDate");
			return m;
		}

		static CReport Report(string connection)
		{
			CMetadata m = Metadata();
			m.AddForeignKey(new ForeignKeyInfo { PKTableName = "Customers", PKColumnName = "CustomerID", FKTableName = "Orders", FKColumnName = "CustomerID", Ordinal = 1 });
			CReport r = new CReport(connection, m);
			foreach (string[] tf in new[] { new[] { "Customers", "Name" }, new[] { "Orders", "OrderDate" } })
			{
				CData d = new CData(r.sectionDetail);
				d.sTable = tf[0]; d.sField = tf[1];
				r.sectionDetail.Controls.Add(d);
			}
			WhereItem w = new WhereItem(connection);
			w.lhs.Mode = WhereItemItem.EMode.field; w.lhs.Table = "Orders"; w.lhs.Field = "OrderDate";
			w.Function = WhereItem.EFunction.greaterthan;
			w.rhs.Mode = WhereItemItem.EMode.data; w.rhs.Data = new DateTime(2024, 3, 1);
			WhereTreeNode a, b;
			WhereTreeNode.InsertRootChild(r.WhereTree.root, w, out a, out b);
			r.Orders.Add(new COrderItem { Table = "Customers", Field = "Name", OrderDirection = EOrderDirection.Descending });
			return r;
		}

		[Fact]
		public void SqlJoinsFromForeignKeysWithWhereOrderAndDialectDates()
		{
			Licence.Grant();
			const string select = "SELECT Customers.Name AS CustomersName, Orders.OrderDate AS OrdersOrderDate FROM Customers INNER JOIN Orders ON Customers.CustomerID=Orders.CustomerID WHERE Orders.OrderDate > ";
			Assert.Equal(select + "#01-Mar-2024# ORDER BY Customers.Name DESC", Report(Jet).sql);
			Assert.Equal(select + "'01-Mar-2024' ORDER BY Customers.Name DESC", Report(SqlServer).sql);
		}

		[Fact]
		public void GuessRelationshipsFindsTheKeyAndNoReversedDuplicate()
		{
			Licence.Grant();
			CMetadata m = Metadata();
			Assert.Equal(1, m.GuessRelationships());
			Assert.NotNull(m.GetForeignKey("Customers", "Orders", "CustomerID", "CustomerID"));
			Assert.Null(m.GetForeignKeys("Orders", "Customers"));

			// Two tables keyed on the same column relate one way only.
			CMetadata same = new CMetadata();
			Table(same, "A", "Id", "Id");
			Table(same, "B", "Id", "Id");
			Assert.Equal(1, same.GuessRelationships());
			Assert.Equal(1, same.ForeignKeyCount);
		}

		[Fact]
		public void SavedReportLoadsEqualAndNewerFileIsRefused()
		{
			Licence.Grant();
			CReport r = Report(Jet);
			// A resolution of the printer's own list, as a report set up by the user has.
			r.PageSettings.PrinterResolution = r.PageSettings.PrinterSettings.PrinterResolutions[0];
			string file = Path.GetTempFileName();
			r.SaveToFile(file);
			CReport loaded = new CReport();
			loaded.LoadFromFile(file);
			Assert.True(r.ValueEquals(loaded));
			Assert.Equal(r.sql, loaded.sql);

			// A header written by a newer LanneZo: the same file with the major version raised.
			object header = Activator.CreateInstance(typeof(CReport).Assembly.GetType("LanneZo.Report.ReportHeader"));
			header.GetType().GetField("VersionMajor").SetValue(header, 99);
			using (Stream s = File.Create(file))
			{
				new BinaryFormatter().Serialize(s, header);
				new BinaryFormatter().Serialize(s, r);
			}
			Assert.Throws<VersionException>(() => new CReport().LoadFromFile(file));

			// The old format, a report without a header, written by an older LanneZo.
			using (Stream s = File.Create(file))
				new BinaryFormatter { Binder = new OlderLanneZo() }.Serialize(s, r);
			loaded = new CReport();
			loaded.LoadFromFile(file);
			Assert.True(r.ValueEquals(loaded));
			File.Delete(file);
		}

		class OlderLanneZo : System.Runtime.Serialization.SerializationBinder
		{
			public override void BindToName(Type type, out string assemblyName, out string typeName)
			{
				assemblyName = type.Assembly == typeof(CReport).Assembly ? "LanneZo, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null" : null;
				typeName = null;
			}
			public override Type BindToType(string assemblyName, string typeName) { return null; }
		}
	}
}
