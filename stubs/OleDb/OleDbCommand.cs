// Stand-in for System.Data.OleDb.OleDbCommand, which Mono does not implement: runs the Jet SQL
// the programs write on the SQLite file of the OLE DB stand-in (stubs/OleDb). A Jet date literal
// #...# becomes the text in which Mono.Data.Sqlite stores dates, so that the two compare; quoted
// text, bracketed names and nested joins SQLite takes as written.
namespace System.Data.OleDb
{
	using System.Globalization;
	using System.Text.RegularExpressions;
	using Mono.Data.Sqlite;

	internal sealed class OleDbCommand
	{
		private SqliteConnection	m_connection = null;
		private string				m_sCommandText = "";

		internal OleDbCommand(SqliteConnection connection)
		{
			m_connection = connection;
		}

		public string CommandText { get { return m_sCommandText; } set { m_sCommandText = value; } }

		public OleDbDataReader ExecuteReader()
		{
			SqliteCommand cmd = m_connection.CreateCommand();
			cmd.CommandText = Regex.Replace(m_sCommandText, @"'[^']*'|""[^""]*""|\[[^\]]*\]|#([^#']*)#", JetDate);
			try
			{
				return new OleDbDataReader(cmd.ExecuteReader());
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		// Jet reads a #...# literal in US order with English month names, as the invariant culture does.
		private static string JetDate(Match m)
		{
			DateTime dt;
			if (!m.Groups[1].Success || !DateTime.TryParse(m.Groups[1].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
				return m.Value;
			return "'" + dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
		}
	}
}
