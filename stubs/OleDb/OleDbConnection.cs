// Stand-in for System.Data.OleDb.OleDbConnection, which Mono does not implement ("OleDb is not
// implemented"). It serves the Jet provider (Provider=Microsoft.Jet.OLEDB.4.0;Data Source=<file>)
// from an SQLite database file at Data Source through Mono.Data.Sqlite, and gives the OLE DB
// schema rowsets of tables, columns, primary keys and foreign keys from the file's own schema.
namespace System.Data.OleDb
{
	using System.Collections;
	using System.Data.Common;
	using System.IO;
	using System.Text.RegularExpressions;
	using Mono.Data.Sqlite;

	internal sealed class OleDbConnection : IDisposable
	{
		private string				m_sConnection = null;
		private SqliteConnection	m_connection = null;

		// The OLE DB column order of each rowset; a name without a type after '/' is a string.
		private static readonly string[] s_asTables = { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE", "TABLE_GUID/Guid", "DESCRIPTION", "TABLE_PROPID/Int64", "DATE_CREATED/DateTime", "DATE_MODIFIED/DateTime" };
		private static readonly string[] s_asColumns = { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "COLUMN_GUID/Guid", "COLUMN_PROPID/Int64", "ORDINAL_POSITION/Int64", "COLUMN_HASDEFAULT/Boolean", "COLUMN_DEFAULT", "COLUMN_FLAGS/Int64", "IS_NULLABLE/Boolean", "DATA_TYPE/Int32", "TYPE_GUID/Guid", "CHARACTER_MAXIMUM_LENGTH/Int64", "CHARACTER_OCTET_LENGTH/Int64", "NUMERIC_PRECISION/Int32", "NUMERIC_SCALE/Int16", "DATETIME_PRECISION/Int64", "CHARACTER_SET_CATALOG", "CHARACTER_SET_SCHEMA", "CHARACTER_SET_NAME", "COLLATION_CATALOG", "COLLATION_SCHEMA", "COLLATION_NAME", "DOMAIN_CATALOG", "DOMAIN_SCHEMA", "DOMAIN_NAME", "DESCRIPTION" };
		private static readonly string[] s_asPrimaryKeys = { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "COLUMN_GUID/Guid", "COLUMN_PROPID/Int64", "ORDINAL/Int64", "PK_NAME" };
		private static readonly string[] s_asForeignKeys = { "PK_TABLE_CATALOG", "PK_TABLE_SCHEMA", "PK_TABLE_NAME", "PK_COLUMN_NAME", "PK_COLUMN_GUID/Guid", "PK_COLUMN_PROPID/Int64", "FK_TABLE_CATALOG", "FK_TABLE_SCHEMA", "FK_TABLE_NAME", "FK_COLUMN_NAME", "FK_COLUMN_GUID/Guid", "FK_COLUMN_PROPID/Int64", "ORDINAL/Int64", "UPDATE_RULE", "DELETE_RULE", "PK_NAME", "FK_NAME", "DEFERRABILITY/Int16" };

		// OLE DB type codes (DBTYPE) of the .NET types Mono.Data.Sqlite gives declared column types,
		// by TypeCode; an untyped column is a VARIANT (12), a BLOB bytes (128).
		private static readonly int[] s_aiDataType = { 12, 12, 12, 11, 130, 16, 17, 2, 18, 3, 19, 20, 21, 4, 5, 131, 7, 12, 130 };

		public OleDbConnection(string sConnection)
		{
			m_sConnection = sConnection;
		}

		public void Open()
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = m_sConnection;
			object oProvider, oFile;
			builder.TryGetValue("Provider", out oProvider);
			builder.TryGetValue("Data Source", out oFile);
			if (string.Compare(oProvider as string, "Microsoft.Jet.OLEDB.4.0", true) != 0)
				throw new OleDbException("The '" + oProvider + "' provider is not registered on the local machine.", null);
			if (!File.Exists(oFile as string))
				throw new OleDbException("Could not find file '" + oFile + "'.", null);

			SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
			sqlite.DataSource = (string)oFile;
			m_connection = new SqliteConnection(sqlite.ToString());
			m_connection.Open();
		}

		public void Close()
		{
			if (m_connection != null)
				m_connection.Close();
		}

		public void Dispose()
		{
			Close();
		}

		public OleDbCommand CreateCommand()
		{
			return new OleDbCommand(m_connection);
		}

		/// <summary>
		/// Restrictions are matched in OLE DB's order against the rowset's restriction columns; a
		/// null one matches every row.
		/// </summary>
		public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
		{
			DataTable dt = new DataTable();
			string[] asColumns = schema == OleDbSchemaGuid.Tables ? s_asTables : schema == OleDbSchemaGuid.Columns ? s_asColumns
				: schema == OleDbSchemaGuid.Primary_Keys ? s_asPrimaryKeys : s_asForeignKeys;
			int[] aiRestrictions = asColumns == s_asForeignKeys ? new int[] { 0, 1, 2, 6, 7, 8 } : new int[] { 0, 1, 2, 3 };
			foreach (string s in asColumns)
				dt.Columns.Add(s.Split('/')[0], Type.GetType("System." + (s.IndexOf('/') < 0 ? "String" : s.Split('/')[1])));

			foreach (object[] aoTable in Rows("SELECT name, type FROM sqlite_master WHERE type IN ('table', 'view') ORDER BY name"))
			{
				string sTable = (string)aoTable[0];
				string sQuoted = "\"" + sTable.Replace("\"", "\"\"") + "\"";
				if (asColumns == s_asTables)
					dt.Rows.Add(null, null, sTable, (string)aoTable[1] == "view" ? "VIEW" : sTable.StartsWith("sqlite_") ? "SYSTEM TABLE" : "TABLE");
				else if (asColumns == s_asColumns)
				{
					// The .NET types are the reader's own, so the metadata agrees with the rows read.
					SqliteCommand cmd = m_connection.CreateCommand();
					cmd.CommandText = "SELECT * FROM " + sQuoted + " LIMIT 0";
					Type[] aTypes;
					using (SqliteDataReader reader = cmd.ExecuteReader())
					{
						aTypes = new Type[reader.FieldCount];
						for (int i = 0; i < aTypes.Length; i++)
							aTypes[i] = reader.GetFieldType(i);
					}
					foreach (object[] ao in Rows("PRAGMA table_info(" + sQuoted + ")"))
					{
						Type type = aTypes[(long)ao[0]];
						int iDataType = type == typeof(Guid) ? 72 : type == typeof(byte[]) ? 128 : s_aiDataType[(int)Type.GetTypeCode(type)];
						Match m = Regex.Match(ao[2] as string ?? "", @"\((\d+)");
						object oLength = iDataType == 130 && m.Success ? (object)long.Parse(m.Groups[1].Value) : null;
						dt.Rows.Add(null, null, sTable, ao[1], null, null, (long)ao[0] + 1, !(ao[4] is DBNull), ao[4] as string,
							null, (long)ao[3] == 0, iDataType, null, oLength, oLength == null ? null : (object)(2 * (long)oLength));
					}
				}
				else if ((string)aoTable[1] == "table" && asColumns == s_asPrimaryKeys)
				{
					foreach (object[] ao in Rows("PRAGMA table_info(" + sQuoted + ")"))
						if ((long)ao[5] > 0)
							dt.Rows.Add(null, null, sTable, ao[1], null, null, ao[5]);
				}
				else if ((string)aoTable[1] == "table")
				{
					// A key that names no parent columns refers to the parent's primary key.
					foreach (object[] ao in Rows("PRAGMA foreign_key_list(" + sQuoted + ")"))
					{
						object oParentColumn = ao[4];
						if (oParentColumn is DBNull)
							foreach (object[] aoParent in Rows("PRAGMA table_info(\"" + ((string)ao[2]).Replace("\"", "\"\"") + "\")"))
								if ((long)aoParent[5] == (long)ao[1] + 1)
									oParentColumn = aoParent[1];
						dt.Rows.Add(null, null, ao[2], oParentColumn, null, null, null, null, sTable, ao[3], null, null, (long)ao[1] + 1, ao[5], ao[6]);
					}
				}
			}

			for (int i = dt.Rows.Count - 1; i >= 0; i--)
				for (int k = 0; restrictions != null && k < restrictions.Length && k < aiRestrictions.Length; k++)
					if (restrictions[k] != null && !restrictions[k].Equals(dt.Rows[i][aiRestrictions[k]]))
					{
						dt.Rows.RemoveAt(i);
						break;
					}
			return dt;
		}

		private ArrayList Rows(string sSql)
		{
			ArrayList al = new ArrayList();
			SqliteCommand cmd = m_connection.CreateCommand();
			cmd.CommandText = sSql;
			using (SqliteDataReader reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					object[] ao = new object[reader.FieldCount];
					reader.GetValues(ao);
					al.Add(ao);
				}
			return al;
		}
	}
}
