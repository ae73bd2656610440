using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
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

			// Constants read the same under a Finnish culture (month "maalis", time 13.05.09, decimal
			// comma), and a Guid is quoted.
			System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
			System.Globalization.CultureInfo culture = thread.CurrentCulture;
			thread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
			try
			{
				CReport r = Report(Jet);
				WhereItemItem rhs = ((WhereItem)((WhereTreeNode)r.WhereTree.root.child).data).rhs;
				string where = select + "{0} ORDER BY Customers.Name DESC";
				rhs.Data = new DateTime(2024, 3, 1, 13, 5, 9);
				Assert.Equal(string.Format(where, "#01-Mar-2024 13:05:09#"), r.sql);
				rhs.Data = 1.5m;
				Assert.Equal(string.Format(where, "1.5"), r.sql);
				rhs.Data = -2.25;
				Assert.Equal(string.Format(where, "-2.25"), r.sql);
				rhs.Data = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");
				Assert.Equal(string.Format(where, "'0f8fad5b-d9cb-469f-a165-70867728950e'"), r.sql);
			}
			finally
			{
				thread.CurrentCulture = culture;
			}

			// Invoices refer to both Orders and Customers: the keys form a cycle, and Customers,
			// written first, is matched in the last ON rather than joined a second time.
			CReport cycle = Report(Jet);
			Table(cycle.metadata, "Invoices", "InvoiceID", "InvoiceID", "OrderID", "CustomerID");
			cycle.metadata.AddForeignKey(new ForeignKeyInfo { PKTableName = "Orders", PKColumnName = "OrderID", FKTableName = "Invoices", FKColumnName = "OrderID", Ordinal = 1 });
			cycle.metadata.AddForeignKey(new ForeignKeyInfo { PKTableName = "Customers", PKColumnName = "CustomerID", FKTableName = "Invoices", FKColumnName = "CustomerID", Ordinal = 1 });
			cycle.ExtraTables.Add("Invoices");
			Assert.Equal(select.Replace("FROM Customers INNER JOIN Orders ON Customers.CustomerID=Orders.CustomerID",
				"FROM (Customers INNER JOIN Orders ON Customers.CustomerID=Orders.CustomerID) INNER JOIN Invoices ON Orders.OrderID=Invoices.OrderID AND (Customers.CustomerID=Invoices.CustomerID)")
				+ "#01-Mar-2024# ORDER BY Customers.Name DESC", cycle.sql);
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
			// A column whose 64-bit length and property id pass the 32-bit range.
			r.metadata.GetColumn("Customers", "Name").MaxLength = 5000000000;
			r.metadata.GetColumn("Customers", "Name").ColumnPropID = ulong.MaxValue;
			string file = Path.GetTempFileName();
			r.SaveToFile(file);
			CReport loaded = new CReport();
			int nBoxes;
			Assert.Null(Load(loaded, file, out nBoxes));
			Assert.Equal(0, nBoxes);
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

		[Fact]
		public void DamagedReportFileIsRefused()
		{
			Licence.Grant();
			CReport r = Report(Jet);
			string file = Path.GetTempFileName();
			// A column without its length, a table's column list without its items, a font
			// without its size: the load fails on the missing entry, after one message box.
			foreach (object[] drop in new[] { new object[] { typeof(ColumnInfo), "MaxLength" }, new object[] { typeof(ColumnInfoCollection), "CollectionBaseInnerList" }, new object[] { typeof(CFont), "Size" } })
			{
				SurrogateSelector selector = new SurrogateSelector();
				selector.AddSurrogate((Type)drop[0], new StreamingContext(StreamingContextStates.All), new Without((string)drop[1]));
				using (Stream s = File.Create(file))
				{
					new BinaryFormatter().Serialize(s, Activator.CreateInstance(typeof(CReport).Assembly.GetType("LanneZo.Report.ReportHeader")));
					new BinaryFormatter { SurrogateSelector = selector }.Serialize(s, r);
				}
				int nBoxes;
				Exception e = Load(new CReport(), file, out nBoxes);
				Assert.True(e != null && e.GetBaseException() is SerializationException, drop[0] + ": " + e);
				Assert.Equal(1, nBoxes);
			}
			File.Delete(file);
		}

		/// <summary>
		/// Loads the file into r while a timer presses OK on each message box; returns what the
		/// load threw, and the number of boxes.
		/// </summary>
		static Exception Load(CReport r, string file, out int nBoxes)
		{
			int n = 0;
			Form answered = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f.GetType().Name == "MessageBoxForm" && f.Visible && f != answered)
					{
						answered = f;
						n++;
						foreach (Control c in f.Controls) if (c.Text == "OK") ((Button)c).PerformClick();
						break;
					}
			};
			timer.Start();
			Exception e = Record.Exception(() => r.LoadFromFile(file));
			timer.Dispose();
			nBoxes = n;
			return e;
		}

		/// <summary>
		/// Writes an object as it writes itself, less one entry.
		/// </summary>
		class Without : ISerializationSurrogate
		{
			string m_sName;
			public Without(string sName) { m_sName = sName; }
			public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
			{
				SerializationInfo all = new SerializationInfo(obj.GetType(), new FormatterConverter());
				((ISerializable)obj).GetObjectData(all, context);
				foreach (SerializationEntry entry in all)
					if (entry.Name != m_sName) info.AddValue(entry.Name, entry.Value, entry.ObjectType);
			}
			public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) { throw new NotSupportedException(); }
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

		/// <summary>
		/// A line's location and size are the box of its end points padded by half the pen width;
		/// writing back what was read leaves the line as it was, whichever way it points.
		/// </summary>
		[Fact]
		public void LineLocationAndSizeWrittenBackLeaveItsEndPoints()
		{
			Licence.Grant();
			CLine l = new CLine(new CReport().sectionDetail);
			l.iWidth = 3;
			foreach (Point[] ends in new[] { new[] { new Point(10, 10), new Point(40, 20) }, new[] { new Point(40, 10), new Point(10, 20) } })
			{
				l.ptStart = ends[0];
				l.ptEnd = ends[1];
				l.ptLocation = l.ptLocation;
				l.size = l.size;
				Assert.Equal(ends, new[] { l.ptStart, l.ptEnd });
				Assert.Equal(new Rectangle(8, 8, 34, 14), new Rectangle(l.ptLocation, l.size));
			}
			// A new location moves the box there.
			l.ptLocation = new Point(0, 0);
			Assert.Equal(new[] { new Point(32, 2), new Point(2, 12) }, new[] { l.ptStart, l.ptEnd });
		}
	}
}
