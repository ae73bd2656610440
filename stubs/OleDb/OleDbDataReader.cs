// Stand-in for System.Data.OleDb.OleDbDataReader, which Mono does not implement: reads the rows
// of a statement run by the OLE DB stand-in (stubs/OleDb) through Mono.Data.Sqlite.
namespace System.Data.OleDb
{
	using Mono.Data.Sqlite;

	internal sealed class OleDbDataReader
	{
		private SqliteDataReader	m_reader = null;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			m_reader = reader;
		}

		public int FieldCount { get { return m_reader.FieldCount; } }

		public bool Read() { return m_reader.Read(); }

		public object GetValue(int i) { return m_reader.GetValue(i); }

		public string GetName(int i) { return m_reader.GetName(i); }

		public Type GetFieldType(int i) { return m_reader.GetFieldType(i); }

		public void Close() { m_reader.Close(); }
	}
}
