namespace AlmeLia
{
	using System;
	using System.Windows.Forms;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.Data.Odbc;

	// class to get login
	public class Login
	{
		private Login() {}

		public static bool RememberUserID = false;
		public static bool RememberPassword = false;
		public static string UserID = "";
		public static string Password = "";
	
		/// <summary>
		/// Returns false when the dialog is cancelled, and leaves the connection string unchanged.
		/// </summary>
		public static bool GetLogin( LanneZo.Report.CReport report )
		{
			DlgLogin dlg = new DlgLogin();

			if( RememberUserID )
				dlg.UserID = UserID;
			if( RememberPassword )
				dlg.Password = Password;

			if( dlg.ShowDialog() != DialogResult.OK )
				return false;

			// Stored values change only while remembering is on, so a cleared flag keeps the old
			// value.
			if( RememberUserID )
				UserID = dlg.UserID;
			if( RememberPassword )
				Password = dlg.Password;

			// Ensures a separator before the appended keys, so "A=1" becomes "A=1;User ID=\"u\";".
			if( ! report.sConnection.EndsWith( ";" ) )
				report.sConnection += ";";
			// An empty user ID or password adds no key.
			if( dlg.UserID != null && dlg.UserID.Length > 0 )
				report.sConnection += "User ID=\"" + dlg.UserID + "\";";
			if( dlg.Password != null && dlg.Password.Length > 0 )
				report.sConnection += "Password=\"" + dlg.Password + "\";";

			return true;
		}
	}
}
