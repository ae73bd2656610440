/*
 * Keeps the application's shared static state: fallback values used when registry settings are
 * absent, the registry value names and key paths, the help file location, a shared report
 * reference, and the version and home link. The static constructor runs once, before Global is
 * first used. It overwrites the empty Version, HomeLinkText and HomeLinkURL initializers with
 * values taken from the entry assembly and chosen by ComponentSource.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using LanneZo;
using LanneZo.Report;

namespace NorvavanReporter
{
	public class Global
	{
		public static readonly int ComponentSource = 0;

		/// <summary>
		/// Built from Application.StartupPath when the class initializes, so the help file is
		/// looked up beside the executable.
		/// </summary>
		public static string HelpNamespace = Application.StartupPath + "\\LanneZo.chm";
		public static HelpNavigator HelpNavigator = HelpNavigator.Topic;

		// The default settings to use if the settings aren't found on the registry.
		public static readonly bool DefaultCheckVersionOnStart				= true;
		public static readonly string DefaultReportFileDirectory			= "C:\\Data";
		public static readonly string DefaultDefaultConnection				= "Provider=Microsoft.Jet.OLEDB.4.0;\r\nData Source=C:\\Data\\Northwind.mdb";
		public static readonly bool DefaultDefaultInterrogate				= true;
		public static readonly bool DefaultDesignViewZoomFitToPage			= true;
		public static readonly bool DefaultDesignViewZoomDefault			= true;
		public static readonly int DefaultDesignViewZoomPercent				= 100;
		// The names of the "Settings" values in the registry.
		public static readonly string CheckVersionOnStartValueName			= "CheckVersionOnStart";
		public static readonly string ReportFileDirectoryValueName			= "ReportFileDirectory";
		public static readonly string DefaultConnectionValueName			= "DefaultConnection";
		public static readonly string DefaultInterrogateValueName			= "DefaultInterrogate";
		public static readonly string DesignViewZoomFitToPageValueName		= "DesignViewZoomFitToPage";
		public static readonly string DesignViewZoomDefaultValueName		= "DesignViewZoomDefault";
		public static readonly string DesignViewZoomPercentValueName		= "DesignViewZoomPercent";

		// they're hardcoded for the moment
		public static readonly string HomeLinkText							= "";
		public static readonly string HomeLinkURL							= "";

		public static readonly string RegistrySettingsPath					= "Software\\Fabrikam Tools\\NorvavanReporter\\Settings";
		public static readonly string RegistryRecentFilesPath				= "Software\\Fabrikam Tools\\NorvavanReporter\\RecentFileList";

		public static readonly string NorvavanReporterVersionURL				= "http://www.fabrikam-tools.example/NorvavanReporterVersion.txt";


		public static readonly string Version = "";

		/// <summary>
		/// Shared by the whole application and null until some caller assigns it, so readers must
		/// check for null.
		/// </summary>
		public static CReport Report = null;

		static Global()
		{
			Assembly myAssembly = Assembly.GetEntryAssembly();
			AssemblyName myAssemblyName = myAssembly.GetName();
			Version myVersion = myAssemblyName.Version;

			Version = myVersion.Major + "." + myVersion.Minor;
			// ComponentSource is readonly and initialized to 0, so this first branch is the one
			// that runs.
			if (ComponentSource == 0)
			{
				Version += ".1";
				HomeLinkText = "www.fabrikam-tools.example";
				HomeLinkURL = "http://www.fabrikam-tools.example";
			}
			else
			{
				Version += ".2";
				HomeLinkText = "www.ComponentSource.com";
				HomeLinkURL = "http://www.componentsource.com/Catalog.asp?fl=&gf=+AUTHORFABRIKAM&gd=Fabrikam+Tools&bc=AUTHORFABRIKAM&sc=CS";
			}
		} // Global

	} // Global
} // NorvavanReporter
