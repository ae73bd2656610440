using System;
using System.Reflection;
using LanneZo.Report;

namespace MetadataViewer
{
	public class Global
	{
		// The designer's settings, shared so that both programs start from the same default
		// connection and report folder. The names and defaults equal NorvavanReporter.Global's.
		public static readonly string NorvavanReporterRegistrySettingsPath	= "Software\\Fabrikam Tools\\NorvavanReporter\\Settings";
		public static readonly string DefaultReportFileDirectory			= "C:\\Data";
		public static readonly string DefaultDefaultConnection				= "Provider=Microsoft.Jet.OLEDB.4.0;\r\nData Source=C:\\Data\\Northwind.mdb";
		public static readonly bool DefaultDefaultInterrogate				= true;
		public static readonly string ReportFileDirectoryValueName			= "ReportFileDirectory";
		public static readonly string DefaultConnectionValueName			= "DefaultConnection";
		public static readonly string DefaultInterrogateValueName			= "DefaultInterrogate";

		public static readonly string RecentFilesRegistryPath				= "Software\\Fabrikam Tools\\MetadataViewer\\RecentFileList";
		/// <summary>
		/// The grid's sort and column layout, one subkey per table style.
		/// </summary>
		public static readonly string DataGridRegistryPath					= "Software\\Fabrikam Tools\\MetadataViewer\\DataGrid";

		/// <summary>
		/// A private window message (WM_APP + 1; Mono uses WM_USER + 1 itself), posted to FormMain's own window.
		/// </summary>
		public static readonly int WM_DeleteHangingForeignKey				= 0x8000 + 1;

		public static readonly string Version = "";

		public static CReport Report = null;

		/// <summary>
		/// The program's own assembly, which is the entry assembly when it runs (a test host has
		/// none of its own).
		/// </summary>
		static Global()
		{
			Version myVersion = Assembly.GetExecutingAssembly().GetName().Version;

			Version = myVersion.Major + "." + myVersion.Minor;
		}
	}
}
