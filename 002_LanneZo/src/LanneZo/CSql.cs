/*
 * Collects the parts of a SELECT query (selected columns, tables, joins, a where tree and a sort
 * order) and turns them into SQL text for a Jet (Access) or SQL Server OLE DB connection. Callers
 * add columns and tables through AddSelect and AddTable. When bAutoJoin is set, each new table is
 * joined to every listed table for which the metadata reports foreign keys in either direction.
 * The writer chosen from the connection string reads these shared lists back whenever sStatement
 * is read, and it also supplies the date delimiter that ToStringConstant uses for literals.
 * GetJoinSuggestions proposes link tables for listed tables that have no join yet.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using Tree;
using LanneZo.Metadata;
using LanneZo.Where;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// The lists are public and the nested writers read them directly; the writers index their
	/// per-build flags by position in m_alFrom and m_alJoin.
	/// </summary>
	internal class CSql
	{
		/// <summary>
		/// When true, AddTable also joins each new table to those already listed; set it before
		/// adding tables, since clearing it later does not remove joins already made.
		/// </summary>
		public bool bAutoJoin = true;
		/// <summary>
		/// CSelectItem entries in the order added; AddSelect skips an entry that repeats table,
		/// field and alias.
		/// </summary>
		public ArrayList m_alSelect = new ArrayList();
		public ArrayList m_alFrom = new ArrayList();
		/// <summary>
		/// CJoinItem entries; a pair of tables can appear twice, once per direction, if the
		/// metadata has keys both ways.
		/// </summary>
		public ArrayList m_alJoin = new ArrayList();
		public ArrayList m_alOrder = new ArrayList();
		/// <summary>
		/// Stays null until AddWhereTree is called; AddWhere and bIsJoined use it without a null
		/// check, so it must be set before sStatement or GetJoinSuggestions is used.
		/// </summary>
		public WhereTree m_WhereTree = null;

		private string m_sConnection = null;
		private CMetadata m_metadata = null;
		private CWriterBase m_writer = null;

		public CSql(string sConnection, CMetadata metadata)
		{
			m_sConnection = sConnection;
			m_metadata = metadata;

			// Runs last because CreateWriter reads m_sConnection.
			m_writer = CreateWriter();
		}

		/// <summary>
		/// Comes from the writer: '#' for the Access writer, a single quote for the SQL Server
		/// writer.
		/// </summary>
		public char cDateDelimiter
		{
			get { return m_writer.cDateDelimiter; }
		}

		public string sStatement
		{
			get { return m_writer.sStatement; }
		}

		/// <summary>
		/// Formats a value as an SQL literal, choosing the form from the name of its runtime type;
		/// o must not be null because o.ToString() runs first, and DBNull.Value gives NULL.
		/// </summary>
		public string ToStringConstant(object o)
		{
			// The codes serve only as case labels; NameValueCollection matches keys without regard
			// to case, so System.Guid finds the System.GUID entry, and a type not listed gives a
			// null lookup and ends in default.
			NameValueCollection dataTypeNames = new NameValueCollection();
			dataTypeNames.Add("System.Boolean", "0");
			dataTypeNames.Add("System.Byte", "1");
			dataTypeNames.Add("System.Decimal", "2");
			dataTypeNames.Add("System.Double", "3");
			dataTypeNames.Add("System.GUID", "4");
			dataTypeNames.Add("System.Int16", "5");
			dataTypeNames.Add("System.Int32", "6");
			dataTypeNames.Add("System.Int64", "7");
			dataTypeNames.Add("System.SByte", "8");
			dataTypeNames.Add("System.Single", "9");
			dataTypeNames.Add("System.UInt16", "10");
			dataTypeNames.Add("System.UInt32", "11");
			dataTypeNames.Add("System.UInt64", "12");
			dataTypeNames.Add("System.Char", "13");
			dataTypeNames.Add("System.DateTime", "14");
			dataTypeNames.Add("System.TimeSpan", "15");
			dataTypeNames.Add("System.String", "16");
			dataTypeNames.Add("System.DBNull", "17");

			string s = o.ToString();

            switch (dataTypeNames[o.GetType().FullName])
			{
				case "0":
					// Booleans are written as the words true and false, not 1 and 0.
					s = ((bool)o)?"true":"false";
					break;
				case "1":
				case "2":
				case "3":
				case "5":
				case "6":
				case "7":
				case "8":
				case "9":
				case "10":
				case "11":
				case "12":
					// Numbers are written without quotes, with the invariant culture's decimal point.
					s = Convert.ToString(o, CultureInfo.InvariantCulture);
					break;
				case "13":
					s = "'" + o.ToString().Replace("'", "''") + "'";
					break;
				case "14":
					DateTime dt = (DateTime)o;
					s = "";
					s += cDateDelimiter;
					// A value at exactly midnight drops the time part, so a pure date is written
					// as #dd-MMM-yyyy# by the Access writer and 'dd-MMM-yyyy' by the SQL Server
					// writer, with English month abbreviations from the invariant culture.
					if(dt.TimeOfDay == new TimeSpan(0))
						s += dt.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
					else
						s += dt.ToString("dd-MMM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
					s += cDateDelimiter;
					break;
				// Guid, TimeSpan and String are quoted from their ToString text with each single
				// quote doubled, so it's becomes 'it''s'; Char above is treated the same way.
				case "4":
				case "15":
				case "16":
					s = "'" + o.ToString().Replace("'", "''") + "'";
					break;
				case "17":
					s = "NULL";
					break;
				default:
					// An unlisted type asserts in debug builds and is returned as its plain,
					// unquoted ToString text.
					System.Diagnostics.Debug.Assert(false);
					break;
			}

			return s;
		}

		/// <summary>
		/// Splits the connection string on semicolons and looks for parts containing Provider:
		/// Jet.OLEDB gives the Access writer, SQLOLEDB the SQL Server writer. For example,
		/// Provider=SQLOLEDB;Data Source=x gives CWriterSqlServer. A null connection string, a
		/// provider matching neither, or no Provider part falls back to the Access writer.
		/// </summary>
		public CWriterBase CreateWriter()
		{
			if(m_sConnection == null)
				return new CWriterAccess(this);

			string[] sParameters = m_sConnection.Split(new char[]{';'});
			foreach(string sParameter in sParameters)
			{
				if(sParameter.IndexOf("Provider") >= 0)
				{
					if(sParameter.IndexOf("Jet.OLEDB") >= 0)
						return new CWriterAccess(this);
					if(sParameter.IndexOf("SQLOLEDB") >= 0)
						return new CWriterSqlServer(this);			
				}
			}

			return new CWriterAccess(this);
		}

		/// <summary>
		/// Adds a column unless one with the same table, field and alias (compared ignoring case)
		/// is listed, then makes sure its table is in the FROM list, which may also add joins; a
		/// null alias matches only a null alias.
		/// </summary>
		public void AddSelect(string sTable, string sField, string sAlias)
		{
			foreach(CSelectItem item in m_alSelect)
			{
				if(string.Compare(item.m_sTable, sTable, true) == 0)
					if(string.Compare(item.m_sField, sField, true) == 0)
						if(string.Compare(item.m_sAlias, sAlias, true) == 0)
							return;
			}

			m_alSelect.Add(new CSelectItem(sTable, sField, sAlias));
			AddTable(sTable);
		}

		/// <summary>
		/// Adds the table once, comparing names ignoring case, and with bAutoJoin on joins it to
		/// the tables already present; the table is appended before AddJoin runs, which is why
		/// AddJoin skips its own name.
		/// </summary>
		public void AddTable(string sTable)
		{
			foreach(CFromItem item in m_alFrom)
			{
				if(string.Compare(item.sTable, sTable, true) == 0)
					return;
			}
			m_alFrom.Add(new CFromItem(sTable));

			if(bAutoJoin)
				AddJoin(sTable);
		}

		/// <summary>
		/// Checks the new table against each listed table in both directions. For example, with
		/// Orders listed, adding Customers where GetForeignKeys(Customers, Orders) returns keys
		/// adds a join with Customers as the primary side and Orders as the foreign side.
		/// </summary>
		private void AddJoin(string sTable)
		{
			foreach(CFromItem item in m_alFrom)
			{
				if(string.Compare(item.sTable, sTable, true) == 0)
					continue;

				if(m_metadata.GetForeignKeys(sTable, item.sTable) != null)
				{
					AddJoin(sTable, item.sTable);
				}

				if(m_metadata.GetForeignKeys(item.sTable, sTable) != null)
				{
					AddJoin(item.sTable, sTable);
				}
			}
		}

		/// <summary>
		/// Builds one inner join for the pair, using the operator "=" and one column pair per
		/// foreign key entry; the first table is the primary side (PKColumnName) and the second is
		/// the foreign side (FKColumnName). A null key list adds nothing.
		/// </summary>
		private void AddJoin(string sPrimaryTable, string sForeignTable)
		{
			ForeignKeyInfoCollection aFkic = m_metadata.GetForeignKeys(sPrimaryTable, sForeignTable);
			if(aFkic == null)
				return;

			CJoinItem item = new CJoinItem(eJoinType.Inner, sPrimaryTable, "=", sForeignTable);
			foreach(ForeignKeyInfo fki in aFkic)
			{
				item.m_alFields.Add(new CJoinItemItem(fki.PKColumnName, fki.FKColumnName));
			}
			m_alJoin.Add(item);
		}

		/// <summary>
		/// Sort items are written in the order added, with no duplicate check.
		/// </summary>
		public void AddOrder(COrderItem item)
		{
			m_alOrder.Add(item);
		}

		/// <summary>
		/// Replaces any earlier where tree.
		/// </summary>
		public void AddWhereTree(WhereTree whereTree)
		{
			m_WhereTree = whereTree;
		}

		/// <summary>
		/// Uses the same case-insensitive test that AddTable uses to skip duplicates.
		/// </summary>
		public bool bIsTableAlreadyPresent(string sTable)
		{
			foreach(CFromItem item in m_alFrom)
			{
				if(string.Compare(sTable, item.sTable, true) == 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// One output column; when m_sAlias is null, no AS clause is written.
		/// </summary>
		public class CSelectItem
		{
			public string m_sTable;
			public string m_sField;
			public string m_sAlias;
			public CSelectItem(string table, string field, string alias)
			{
				m_sTable = table;
				m_sField = field;
				m_sAlias = alias;
			}
		}

		public class CFromItem
		{
			public string sTable;

			public CFromItem(string sTable)
			{
				this.sTable = sTable;
			}
		}

		/// <summary>
		/// Named from the primary table's side; when a join is written starting from the foreign
		/// table, AddJoinForeign swaps Left and Right so the same rows are kept.
		/// </summary>
		public enum eJoinType
		{
			Inner,
			Left,
			Right,
			Outer
		}

		/// <summary>
		/// A join between two tables; m_sFunction is the operator written between each column pair,
		/// and the pairs in m_alFields are ANDed together.
		/// </summary>
		public class CJoinItem
		{
			public eJoinType m_JoinType;
			public string m_sPrimaryTable;
			public string m_sFunction;
			public string m_sForeignTable;
			public ArrayList m_alFields = new ArrayList();
			public CJoinItem(eJoinType jt, string pt, string fn, string ft)
			{
				m_JoinType = jt;
				m_sPrimaryTable = pt;
				m_sFunction = fn;
				m_sForeignTable = ft;
			}
		}

		/// <summary>
		/// One primary-column to foreign-column pair of a join condition.
		/// </summary>
		public class CJoinItemItem
		{
			public string m_sPrimaryField;
			public string m_sForeignField;

			public CJoinItemItem(string pf, string ff)
			{
				m_sPrimaryField = pf;
				m_sForeignField = ff;
			}
		}

		/// <summary>
		/// Turns the CSql lists into dialect text; sql is the back-reference it reads, and
		/// subclasses supply the statement and the date delimiter.
		/// </summary>
		public abstract class CWriterBase
		{
			public CSql sql;

			abstract public char cDateDelimiter
			{
				get;
			}

			abstract public string sStatement
			{
				get;
			}

			public CWriterBase(CSql s)
			{
				sql = s;
			}
		}

		/// <summary>
		/// Shared by the Access and SQL Server writers, which differ only in the date delimiter.
		/// </summary>
		public abstract class CWriterMicrosoft : CWriterBase
		{
			public CWriterMicrosoft(CSql s):base(s)	{}

			/// <summary>
			/// Rebuilt from the current lists on every read as SELECT, FROM, WHERE, ORDER BY;
			/// AddSelect assigns rather than appends, so it has to run first.
			/// </summary>
			public override string sStatement
			{
				get
				{
					string sRet = "";
					AddSelect(ref sRet);
					AddFrom(ref sRet);
					AddWhere(ref sRet);
					AddOrder(ref sRet);

					// Everything from the first semicolon on is cut off, leaving a single
					// statement.
					int i = sRet.IndexOf(';');
					if(i >= 0)
						sRet = sRet.Substring(0, i);

					return sRet;
				}
			}

			/// <summary>
			/// Brackets a name only when it contains a space: Order Details becomes [Order
			/// Details], while Orders stays Orders.
			/// </summary>
			void AddWithBraces(ref string s, string sText)
			{
				bool braces = sText.IndexOf(' ') >= 0;
				if (braces) s = s + "[";
				s = s + sText;
				if (braces) s = s + "]";
			}

			void AddTableField(ref string s, string sTable, string sField)
			{
				AddWithBraces(ref s, sTable);
				s = s + ".";
				AddWithBraces(ref s, sField);
			}

			void AddSelect(ref string s)
			{
				// With no select items, nothing is written and the text begins at " FROM".
				if(sql.m_alSelect.Count <= 0)
					return;

				s = "SELECT ";
				bool bFirstItem = true;
				foreach(CSelectItem item in sql.m_alSelect)
				{
					if(!bFirstItem)
						s = s + ", ";
					bFirstItem = false;

					AddTableField(ref s, item.m_sTable, item.m_sField);
					if(item.m_sAlias != null)
						s = s + " AS " + Helper.brackets(item.m_sAlias);
				}
			}

			/// <summary>
			/// Per-build flags, indexed like m_alFrom and m_alJoin, that mark a table already
			/// written and a join already used; AddFrom resets them on each build.
			/// </summary>
			bool[] m_bFrom;
			bool[] m_bJoin;
			/// <summary>
			/// Writes each table not yet written, followed by every join reachable from it, and
			/// separates these groups with commas; tables pulled in by a join are marked and
			/// skipped later. Example: tables A, B, C with only an A–B join give FROM A INNER JOIN
			/// B ON A.id=B.aid,C.
			/// </summary>
			void AddFrom(ref string s)
			{
				if(sql.m_alFrom.Count <= 0)
					return;

				s = s + " FROM ";
				m_bFrom = new bool[sql.m_alFrom.Count];
				for(int i = 0; i < m_bFrom.Length; i++)
					m_bFrom[i] = false;

				m_bJoin = new bool[sql.m_alJoin.Count];
				for(int i = 0; i < m_bJoin.Length; i++)
					m_bJoin[i] = false;

				bool bFirstItem = true;
				int item_i = 0;
				string sBuffer = "";
				foreach(CFromItem item in sql.m_alFrom)
				{
					if(!m_bFrom[item_i])
					{
						m_bFrom[item_i] = true;
						if(!bFirstItem)
							s = s + ",";
						bFirstItem = false;

						// Each group is built in sBuffer so that AddJoins can wrap the text so far
						// in parentheses before adding another join.
						AddWithBraces(ref sBuffer, item.sTable);

						AddJoins(ref sBuffer, item_i, true);

						s = s + sBuffer;
						sBuffer = "";
					}

					item_i++;
				}
			}

			/// <summary>
			/// Appends every unused join that touches the given table, recursing through
			/// SetTableDone into each table it brings in, so a chain A–B–C is written depth-first.
			/// Each join after the first wraps the earlier text in parentheses, giving (A INNER
			/// JOIN B ON ...) INNER JOIN C ON ..., the nested form Jet SQL expects.
			/// </summary>
			void AddJoins(ref string t, int iFromItem, bool bFirst)
			{
				CFromItem item = (CFromItem)sql.m_alFrom[iFromItem];
				int join_i = 0;
				bool bPrimary,bForeign;
				foreach(CJoinItem join in sql.m_alJoin)
				{
					// Joins from a table to itself are never written here.
					if(!m_bJoin[join_i] && string.Compare(join.m_sPrimaryTable, join.m_sForeignTable, true) != 0)
					{
						bPrimary = string.Compare(join.m_sPrimaryTable, item.sTable, true) == 0;
						bForeign = string.Compare(join.m_sForeignTable, item.sTable, true) == 0;
						if(bPrimary || bForeign)
						{
							// The join is marked before writing so the recursive calls below do
							// not write it again.
							m_bJoin[join_i] = true;
							// A table already written (the keys form a cycle) is not joined again:
							// its columns are matched in the last ON, which sees every table so far.
							bool bWritten = bTableDone(bPrimary ? join.m_sForeignTable : join.m_sPrimaryTable);
							if(!bFirst && !bWritten)
								t = "(" + t + ")";
							bFirst = false;

							if(bWritten)
								AddJoinMatch(ref t, join_i);
							else if(bPrimary)
								AddJoinPrimary(ref t, join_i);
							else if(bForeign)
								AddJoinForeign(ref t, join_i);
						}
					}
					join_i++;
				}
			}

			/// <summary>
			/// Joins the foreign table from the primary side as JOIN foreign ON
			/// primary.col=foreign.col; with two or more pairs, each pair is parenthesised and
			/// ANDed, as in ON (A.k1=B.f1) AND (A.k2=B.f2). It then marks the foreign table written
			/// and continues joining from it.
			/// </summary>
			void AddJoinPrimary(ref string t, int iJoinItem)
			{
				CJoinItem join = (CJoinItem)sql.m_alJoin[iJoinItem];
				switch(join.m_JoinType)
				{
					case eJoinType.Inner:
						t = t + " INNER JOIN ";
						break;
					case eJoinType.Left:
						t = t + " LEFT JOIN ";
						break;
					case eJoinType.Right:
						t = t + " RIGHT JOIN ";
						break;
					case eJoinType.Outer:
						t = t + " OUTER JOIN ";
						break;
				}
				AddWithBraces(ref t, join.m_sForeignTable);
				t = t + " ON ";
				if(join.m_alFields.Count > 1)
					t = t + "(";
				bool bFirstJoinItemItem = true;
				foreach(CJoinItemItem joinitemitem in join.m_alFields)
				{
					if(!bFirstJoinItemItem)
						t = t + ") AND (";
					bFirstJoinItemItem = false;
					AddTableField(ref t, join.m_sPrimaryTable, joinitemitem.m_sPrimaryField);
					t = t + join.m_sFunction;
					AddTableField(ref t, join.m_sForeignTable, joinitemitem.m_sForeignField);
				}
				if(join.m_alFields.Count > 1)
					t = t + ")";

				SetTableDone(ref t, join.m_sForeignTable);
			}

			/// <summary>
			/// Mirrors AddJoinPrimary when the current table is the foreign side: the primary table
			/// is joined in, the foreign column is written first, and Left and Right swap because
			/// the table order is reversed.
			/// </summary>
			void AddJoinForeign(ref string t, int iJoinItem)
			{
				CJoinItem join = (CJoinItem)sql.m_alJoin[iJoinItem];
				switch(join.m_JoinType)
				{
					case eJoinType.Inner:
						t = t + " INNER JOIN ";
						break;
					case eJoinType.Left:
						t = t + " RIGHT JOIN ";
						break;
					case eJoinType.Right:
						t = t + " LEFT JOIN ";
						break;
					case eJoinType.Outer:
						t = t + " OUTER JOIN ";
						break;
				}
				AddWithBraces(ref t, join.m_sPrimaryTable);
				t = t + " ON ";
				if(join.m_alFields.Count > 1)
					t = t + "(";
				bool bFirstJoinItemItem = true;
				foreach(CJoinItemItem joinitemitem in join.m_alFields)
				{
					if(!bFirstJoinItemItem)
						t = t + ") AND (";
					bFirstJoinItemItem = false;
					AddTableField(ref t, join.m_sForeignTable, joinitemitem.m_sForeignField);
					t = t + join.m_sFunction;
					AddTableField(ref t, join.m_sPrimaryTable, joinitemitem.m_sPrimaryField);
				}
				if(join.m_alFields.Count > 1)
					t = t + ")";

				SetTableDone(ref t, join.m_sPrimaryTable);
			}

			/// <summary>
			/// Adds each column pair as " AND (primary.col=foreign.col)" after the last ON.
			/// </summary>
			void AddJoinMatch(ref string t, int iJoinItem)
			{
				CJoinItem join = (CJoinItem)sql.m_alJoin[iJoinItem];
				foreach(CJoinItemItem joinitemitem in join.m_alFields)
				{
					t = t + " AND (";
					AddTableField(ref t, join.m_sPrimaryTable, joinitemitem.m_sPrimaryField);
					t = t + join.m_sFunction;
					AddTableField(ref t, join.m_sForeignTable, joinitemitem.m_sForeignField);
					t = t + ")";
				}
			}

			/// <summary>
			/// True when a From entry with exactly this name has been written in the current build.
			/// </summary>
			bool bTableDone(string Table)
			{
				int i = 0;
				foreach(CFromItem item in sql.m_alFrom)
				{
					if(item.sTable == Table && m_bFrom[i])
						return true;
					i++;
				}
				return false;
			}

			/// <summary>
			/// Marks the table written and at once follows its own joins, which makes AddJoins
			/// recursive.
			/// </summary>
			void SetTableDone(ref string t, string Table)
			{
				int i = 0;
				foreach(CFromItem item in sql.m_alFrom)
				{
					if(item.sTable == Table)
					{
						m_bFrom[i] = true;
						AddJoins(ref t, i, false);
					}
					i++;
				}
			}

			/// <summary>
			/// An empty tree writes no WHERE; otherwise the top-level nodes are written in order.
			/// </summary>
			void AddWhere(ref string s)
			{
				if(sql.m_WhereTree.Count <= 0)
					return;

				s = s + " WHERE ";
				for(CTreeNode n = sql.m_WhereTree.root.child; n != null; n = n.next)
					RecursiveAddWhereNode(ref s, n);
			}

			/// <summary>
			/// Writes a node and then its children in order. A WhereClause wraps its children in "
			/// ( ... ) ", an and/or node is written with a space on each side, and a WhereItem
			/// writes its own text. So a clause holding x, AND, y gives " ( x AND y ) ". A node of
			/// any other kind asserts in debug builds and is dropped together with its subtree.
			/// </summary>
			void RecursiveAddWhereNode(ref string s, CTreeNode n)
			{
				WhereTreeNode node = n as WhereTreeNode;
				if(node == null)
				{
					System.Diagnostics.Debug.Assert(false);
					return;
				}
				if(node.data is WhereClause)
				{
					s = s + " ( ";
				}
				else if(node.data is WhereAndOr)
				{
					s = s + ' ' + node.data.ToString() + ' ';
				}
				else if(node.data is WhereItem)
				{
					s = s + node.data.ToString();
				}
				else 
				{
					System.Diagnostics.Debug.Assert(false);
					return;
				}
				for(CTreeNode n2 = node.child; n2 != null; n2 = n2.next)
					RecursiveAddWhereNode(ref s, n2);

				if(node.data is WhereClause)
				{
					s = s + " ) ";
				}
			}

			/// <summary>
			/// Sort columns are comma-separated; only Ascending and Descending add a keyword, and
			/// any other direction writes the bare column.
			/// </summary>
			void AddOrder(ref string s)
			{
				if(sql.m_alOrder.Count <= 0)
					return;

				s = s + " ORDER BY ";
				bool bFirstOrderItem = true;
				foreach(COrderItem item in sql.m_alOrder)
				{
					if(!bFirstOrderItem)
						s = s + ",";
					bFirstOrderItem = false;

					AddTableField(ref s, item.Table, item.Field);
					if(item.OrderDirection == EOrderDirection.Ascending)
						s = s + " ASC";
					if(item.OrderDirection == EOrderDirection.Descending)
						s = s + " DESC";
				}
			}
		}

		public class CWriterAccess : CWriterMicrosoft
		{
			public CWriterAccess(CSql s):base(s){}

			/// <summary>
			/// Jet SQL encloses date literals in # signs.
			/// </summary>
			public override char cDateDelimiter
			{
				get { return '#'; }
			}
		}

		public class CWriterSqlServer : CWriterMicrosoft
		{
			public CWriterSqlServer(CSql s):base(s){}

			/// <summary>
			/// SQL Server takes date literals as quoted strings.
			/// </summary>
			public override char cDateDelimiter
			{
				get { return '\''; }
			}
		}

		/// <summary>
		/// A proposed join path, where sTableLink has foreign keys, in either direction, with both
		/// sTableUnjoined and sTableOther.
		/// </summary>
		public class CJoinSuggestion
		{
			public string sTableUnjoined = "";
			public string sTableOther = "";
			public string sTableLink = "";
			public CJoinSuggestion(string sTableUnjoined, string sTableOther, string sTableLink)
			{
				this.sTableUnjoined = sTableUnjoined;
				this.sTableOther = sTableOther;
				this.sTableLink = sTableLink;
			}
		}

		/// <summary>
		/// For each listed table that bIsJoined reports as unjoined, gathers a suggestion for every
		/// metadata table linking it to another listed table, and returns them in that order; the
		/// result is empty when every table is joined.
		/// </summary>
		public CJoinSuggestion[] GetJoinSuggestions()
		{
			ArrayList alSuggestions = new ArrayList();
			ArrayList alJoins;
			foreach(CFromItem fi in m_alFrom)
			{
				if(!bIsJoined(fi.sTable)) 
				{
					alJoins = GetJoinSuggestions(fi.sTable);
					alSuggestions.AddRange(alJoins);
				}
			}
			CJoinSuggestion[] array = new CJoinSuggestion[alSuggestions.Count];
			int i = 0;
			foreach(CJoinSuggestion js in alSuggestions)
			{
				array[i++] = js;
			}

			return array;
		}

		/// <summary>
		/// A table counts as joined if any join names it on either side, or if the where tree holds
		/// an automatic equals item comparing two fields with this table on either side; names are
		/// compared ignoring case.
		/// </summary>
		public bool bIsJoined(string sTable)
		{
			foreach(CJoinItem join in m_alJoin)
			{
				if(string.Compare(join.m_sPrimaryTable, sTable, true) == 0)
					return true;
				if(string.Compare(join.m_sForeignTable, sTable, true) == 0)
					return true;
			}
			// Enumerating the tree yields the data of every node below the root, so nested where
			// items are checked as well.
			foreach(object o in m_WhereTree)
			{
				if(o is WhereItem)
				{
					WhereItem wi = (WhereItem)o;
					if(wi.Mode != WhereItem.EMode.auto) continue;
					if(wi.Function != WhereItem.EFunction.equals) continue;
					if(wi.lhs.Mode != WhereItemItem.EMode.field) continue;
					if(wi.rhs.Mode != WhereItemItem.EMode.field) continue;
					if(string.Compare(sTable, wi.lhs.Table, true) == 0)
						return true;
					if(string.Compare(sTable, wi.rhs.Table, true) == 0)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Pairs the unjoined table with each other listed table and wraps every link table found
		/// in a CJoinSuggestion.
		/// </summary>
		private ArrayList GetJoinSuggestions(string sTable)
		{
			ArrayList alSuggestions = new ArrayList();
			foreach(CFromItem fi in m_alFrom)
			{
				if(string.Compare(sTable, fi.sTable, true) != 0)
				{
					ArrayList alSuggestionsAB = GetJoinSuggestions(sTable, fi.sTable);
					foreach(string sLinkTable in alSuggestionsAB)
						alSuggestions.Add(new CJoinSuggestion(sTable, fi.sTable, sLinkTable));
				}
			}
			return alSuggestions;
		}

		/// <summary>
		/// Returns the names of all metadata tables that link the two tables.
		/// </summary>
		private ArrayList GetJoinSuggestions(string sTableUnjoined, string sTableOther)
		{
			ArrayList alJoins = new ArrayList();
			
			TableItemDictionary tables = m_metadata.Tables;
			foreach(TableItem t in tables.Values)
				if(bIsLinkTable(sTableUnjoined, sTableOther, t.Name))
					alJoins.Add(t.Name);

			return alJoins;
		}
		/// <summary>
		/// A link needs foreign keys, in either direction, with each of the two tables; if either
		/// side has none, the result is false.
		/// </summary>
		private bool bIsLinkTable(string sTableUnjoined, string sTableOther, string sTableLink)
		{
			bool bLinked = false;
			if(m_metadata.GetForeignKeys(sTableUnjoined, sTableLink) != null)
				bLinked = true;
			if(m_metadata.GetForeignKeys(sTableLink, sTableUnjoined) != null)
				bLinked = true;
			if(!bLinked)
				return false;

			bLinked = false;
			if(m_metadata.GetForeignKeys(sTableOther, sTableLink) != null)
				bLinked = true;
			if(m_metadata.GetForeignKeys(sTableLink, sTableOther) != null)
				bLinked = true;
			if(!bLinked)
				return false;

			return true;
		}
	}
}
