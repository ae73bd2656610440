using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NorvavanReporter;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The designer's jobs through FormMain's own handlers. The program keeps its settings under
	/// HKCU\Software\Fabrikam Tools\NorvavanReporter (Mono: ~/.mono/registry); each test starts from
	/// fresh settings there, with a default connection that is not interrogated.
	/// </summary>
	public class NorvavanReporterTests : IDisposable
	{
		const string Key = "Software\\Fabrikam Tools\\NorvavanReporter";
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "NorvavanReporterTests");

		static List<string> Seen = new List<string>();
		static System.Windows.Forms.Timer Answering = null;

		static string StartConnection = null, StartTitle = null;
		static readonly IWebProxy Proxy = WebRequest.DefaultWebProxy;

		/// <summary>
		/// Leaves no answers and no proxy to the tests that follow.
		/// </summary>
		public void Dispose()
		{
			if (Answering != null) Answering.Stop();
			WebRequest.DefaultWebProxy = Proxy;
		}

		/// <summary>
		/// Runs the program's Main once, as started with no argument (this also makes it the entry
		/// assembly, whose version Global reads). A stored "no version check at start" must be
		/// obeyed although the version server offers a newer version. The FormMain constructor
		/// sets the licence from its placeholder key, so it is granted again and again while Main
		/// runs; the window is closed once its start-up work has made a report.
		/// </summary>
		static void Start()
		{
			if (StartTitle != null) return;
			StartTitle = "";
			Directory.CreateDirectory(Dir);
			Reset("Data Source=" + Path.Combine(Dir, "start.db"));
			Registry.CurrentUser.CreateSubKey(Key + "\\Settings").SetValue("CheckVersionOnStart", 0);
			bool Running = true;
			new Thread(delegate() { while (Running) { Licence.Grant(); Thread.Sleep(1); } }).Start();
			EventHandler Idle = delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f is DlgCheckVersion) { Seen.Add("DlgCheckVersion"); f.DialogResult = DialogResult.OK; break; }
					if (!(f is FormMain) || Global.Report == null || StartConnection != null) continue;
					StartConnection = Global.Report.sConnection;
					StartTitle = f.Text;
					f.Close();
					break;
				}
			};
			Application.Idle += Idle;
			using (VersionServer("99.0"))
			{
				AppDomain.CurrentDomain.ExecuteAssembly(typeof(FormMain).Assembly.Location);
			}
			Application.Idle -= Idle;
			Running = false;
		}

		[Fact]
		public void StartWithoutArgumentMakesNewReportFromDefaultConnection()
		{
			Start();
			Assert.Equal("Data Source=" + Path.Combine(Dir, "start.db"), StartConnection);
			Assert.Equal("NorvavanReporter v" + Global.Version, StartTitle);
			Assert.DoesNotContain("DlgCheckVersion", Seen);
		}

		/// <summary>
		/// Main reads the report file from the process's command line, so the program runs in a
		/// process of its own, started through a small launcher that keeps the licence granted and
		/// prints the report's connection and the window title once the start-up work is done.
		/// </summary>
		const string Launcher = @"
using System; using System.Reflection; using System.Threading; using System.Windows.Forms;
class Launcher
{
	static void Main()
	{
		new Thread(delegate() { for (;;) { typeof(LanneZo.CLicense).GetField(""s_bRun"", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true); Thread.Sleep(1); } }) { IsBackground = true }.Start();
		Application.Idle += delegate
		{
			foreach (Form f in Application.OpenForms) if (f is NorvavanReporter.FormMain && NorvavanReporter.Global.Report != null) { Console.WriteLine(NorvavanReporter.Global.Report.sConnection + ""|"" + f.Text); f.Close(); break; }
		};
		typeof(NorvavanReporter.FormMain).GetMethod(""Main"", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}
}";

		[Fact]
		public void StartWithOneArgumentOpensThatReport()
		{
			Start();
			Reset("Data Source=a.db");
			Registry.CurrentUser.CreateSubKey(Key + "\\Settings").SetValue("CheckVersionOnStart", 0);
			FormMain f = NewForm();
			string File1 = Path.Combine(Dir, "one.NorvavanReport"), Exe = Path.Combine(Dir, "Launcher.exe");
			Global.Report.sConnection = "Data Source=one.db";
			Global.Report.SaveToFile(File1);
			f.Dispose();

			CompilerParameters cp = new CompilerParameters(new string[] { "System.dll", "System.Windows.Forms.dll", typeof(FormMain).Assembly.Location, typeof(LanneZo.CLicense).Assembly.Location }, Exe);
			cp.GenerateExecutable = true;
			Assert.Empty(new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(cp, Launcher).Errors);
			ProcessStartInfo si = new ProcessStartInfo("mono", "\"" + Exe + "\" \"" + File1 + "\"");
			si.UseShellExecute = false;
			si.RedirectStandardOutput = true;
			si.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
			Process p = Process.Start(si);
			// The program asks the X clipboard's owner at start, which may be this test host (the
			// design view tests cut and copy): its messages are handled while the program runs.
			while (!p.WaitForExit(50)) Application.DoEvents();
			string Output = p.StandardOutput.ReadToEnd();
			Assert.Equal("Data Source=one.db|one - NorvavanReporter v0.0.1", Output.Trim());
		}

		[Fact]
		public void NewOpenSaveSaveAsCloseKeepTheRecentFiles()
		{
			Start();
			Reset("Data Source=a.db");
			FormMain f = NewForm();
			string a = Path.Combine(Dir, "a.NorvavanReport"), b = Path.Combine(Dir, "b.NorvavanReport");
			File.Delete(a); File.Delete(b);

			Answer(FileName(a));
			Call(f, "MenuItemFileSaveAs_Click");
			Assert.True(File.Exists(a));
			Assert.Equal("a - NorvavanReporter v" + Global.Version, f.Text);

			Global.Report.sConnection = "Data Source=b.db";
			Call(f, "MenuItemFileSave_Click");
			Call(f, "MenuItemFileClose_Click");
			Assert.Equal("NorvavanReporter v" + Global.Version, f.Text);

			Answer(FileName(b));
			Call(f, "MenuItemFileSaveAs_Click");
			Answer(FileName(a));
			Call(f, "MenuItemFileOpen_Click");
			Assert.Equal("Data Source=b.db", Global.Report.sConnection);
			Assert.Equal(new object[] { a, b }, RecentFiles());

			// An entry that no longer opens is dropped when clicked.
			File.Delete(b);
			Call(f, "MenuItemFile_Popup");
			Answer(Press(DialogResult.OK));
			Recent(f, b).PerformClick();
			Assert.Equal("Failed to load report", Seen[Seen.Count - 1]);
			Assert.Equal(new object[] { a }, RecentFiles());
			f.Dispose();
		}

		[Fact]
		public void CloseAsksToSaveAnUnsavedReport()
		{
			Start();
			Reset("Data Source=a.db");
			FormMain f = NewForm();
			f.Show();
			Global.Report.sConnection = "Data Source=changed.db";
			Answer(Press(DialogResult.Cancel));
			f.Close();
			Assert.True(f.Visible);
			Answer(Press(DialogResult.No));
			f.Close();
			Assert.True(f.IsDisposed);
			Assert.Equal(new[] { "Report has changed", "Report has changed" }, Seen.GetRange(Seen.Count - 2, 2));
		}

		[Fact]
		public void ConnectionInterrogateAndGuessRelationshipsOnAnSQLiteFile()
		{
			Start();
			Reset("Data Source=a.db");
			FormMain f = NewForm();
			// Without primary keys, Guess Relationships refuses.
			Answer(Press(DialogResult.OK));
			Call(f, "MenuItemDatabaseGuess_Click");
			Assert.Equal("Guess Relationships", Seen[Seen.Count - 1]);

			string Db = Path.Combine(Dir, "shop.db");
			File.Delete(Db);
			using (Mono.Data.Sqlite.SqliteConnection c = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Db))
			{
				c.Open();
				Mono.Data.Sqlite.SqliteCommand cmd = c.CreateCommand();
				cmd.CommandText = "CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Name TEXT); CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INT)";
				cmd.ExecuteNonQuery();
			}
			string Connection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Db;
			Answer(delegate(Form d) { d.Controls["TextBoxConnection"].Text = Connection; ((CheckBox)d.Controls["CheckBoxInterrogate"]).Checked = true; ((Button)d.Controls["ButtonOK"]).PerformClick(); }, Press(DialogResult.OK));
			Call(f, "MenuItemDatabaseConnection_Click");
			Assert.Equal(Connection, Global.Report.sConnection);
			Assert.NotNull(Global.Report.metadata.GetColumn("Orders", "CustomerID"));
			Assert.Equal("Warning", Seen[Seen.Count - 1]);

			// No foreign keys: after the "last resort" question, Orders.CustomerID is taken as one.
			Answer(Press(DialogResult.Yes), Press(DialogResult.OK));
			Call(f, "MenuItemDatabaseGuess_Click");
			Assert.Equal(1, Global.Report.metadata.ForeignKeyCount);
			Assert.NotNull(Global.Report.metadata.GetForeignKeys("Customers", "Orders"));
			f.Dispose();
		}

		[Fact]
		public void ViewsAndZoomKeptForTheNextStart()
		{
			Start();
			Reset("Data Source=a.db");
			FormMain f = NewForm();
			LanneZo.CReportControl rc = Get<LanneZo.CReportControl>(f, "ReportControl");
			Call(f, "MenuItemViewSQL_Click");
			Assert.Equal(LanneZo.CReportControl.EState.Sql, rc.ViewState);
			Assert.False(Get<MenuItem>(f, "MenuItemViewZoom75").Enabled);
			Call(f, "MenuItemViewPreview_Click");
			Assert.Equal(LanneZo.CReportControl.EState.Preview, rc.ViewState);
			Call(f, "MenuItemViewDesign_Click");
			Assert.Equal(LanneZo.CReportControl.EState.Design, rc.ViewState);

			Call(f, "MenuItemViewZoom75_Click");
			Assert.Equal(75, rc.DesignViewZoomXPercent);
			Assert.True(Get<MenuItem>(f, "MenuItemViewZoom75").Checked);
			Call(f, "MenuItemViewZoom200_Click");
			Assert.Equal(200, rc.DesignViewZoomXPercent);
			Answer(delegate(Form d) { ((NumericUpDown)d.Controls["NumericUpDownPercent"]).Value = 150; ((Button)d.Controls["ButtonOK"]).PerformClick(); });
			Call(f, "MenuItemViewZoomSet_Click");
			Assert.Equal(150, rc.DesignViewZoomXPercent);
			Call(f, "MenuItemViewZoomFitToPage_Click");
			Assert.True(Get<MenuItem>(f, "MenuItemViewZoomFitToPage").Checked);
			f.Dispose();

			// The next start shows fit to page; leaving it returns to the 150 % set before.
			f = NewForm();
			Assert.True(Get<MenuItem>(f, "MenuItemViewZoomFitToPage").Checked);
			Call(f, "OnViewZoomFitToPage");
			Assert.True(Get<MenuItem>(f, "MenuItemViewZoomSet").Checked);
			Assert.Equal(150, Get<LanneZo.CReportControl>(f, "ReportControl").DesignViewZoomXPercent);
			f.Dispose();
		}

		[Fact]
		public void OptionsSetTheDefaultConnectionAndTheStartUpVersionCheck()
		{
			Start();
			Reset("Data Source=a.db");
			FormMain f = NewForm();
			Answer(delegate(Form d) { d.Controls["TextBoxConnection"].Text = "Data Source=c.db"; ((CheckBox)d.Controls["CheckBoxInterrogate"]).Checked = false; ((Button)d.Controls["ButtonOK"]).PerformClick(); });
			Call(f, "MenuItemOptionsDefaultConnection_Click");
			Assert.Equal("Data Source=a.db", Global.Report.sConnection);
			Call(f, "MenuItemFileNew_Click");
			Assert.Equal("Data Source=c.db", Global.Report.sConnection);

			Assert.True(Get<MenuItem>(f, "MenuItemOptionsCheckVersion").Checked);
			Call(f, "MenuItemOptionsCheckVersion_Click");
			Assert.False(Get<MenuItem>(f, "MenuItemOptionsCheckVersion").Checked);
			f.Dispose();
			Assert.False(Get<MenuItem>(NewForm(), "MenuItemOptionsCheckVersion").Checked);
		}

		[Fact]
		public void CheckVersionTellsOfANewerAndOfTheSameVersion()
		{
			Start();
			Reset("Data Source=a.db");
			FormMain f = NewForm();
			string Message = null; bool Get = false;
			Action<Form> Read = delegate(Form d) { Message = d.Controls["LabelMessage"].Text; Get = d.Controls["ButtonGet"].Visible; ((Button)d.Controls["ButtonOK"]).PerformClick(); };
			Version v = new Version(Global.Version);
			using (VersionServer(v.Major + "." + (v.Minor + 1)))
			{
				Answer(Read);
				Call(f, "MenuItemHelpCheckVersion_Click");
			}
			Assert.Equal("NorvavanReporter v" + v.Major + "." + (v.Minor + 1) + " is available.\n\nYou have v" + Global.Version + ".", Message);
			Assert.True(Get);

			using (VersionServer(Global.Version))
			{
				Answer(Read);
				Call(f, "MenuItemHelpCheckVersion_Click");
				// At start-up the same version shows nothing: the dialog ends itself with OK, and
				// only one still open half a minute later is cancelled.
				Answering.Stop();
				System.Windows.Forms.Timer Late = new System.Windows.Forms.Timer { Interval = 30000 };
				Late.Tick += delegate { Late.Stop(); foreach (Form d in Application.OpenForms) if (d is DlgCheckVersion) d.DialogResult = DialogResult.Cancel; };
				Late.Start();
				Assert.Equal(DialogResult.OK, new DlgCheckVersion(false).ShowDialog());
				Late.Dispose();
			}
			Assert.Equal("You have the latest version, v" + Global.Version + ".", Message);
			Assert.False(Get);
			f.Dispose();
		}

		#region Helpers

		/// <summary>
		/// Fresh settings: the default connection given, not interrogated.
		/// </summary>
		static void Reset(string sConnection)
		{
			Registry.CurrentUser.DeleteSubKeyTree(Key, false);
			RegistryKey k = Registry.CurrentUser.CreateSubKey(Key + "\\Settings");
			k.SetValue("DefaultConnection", sConnection);
			k.SetValue("DefaultInterrogate", 0);
			k.Close();
		}

		/// <summary>
		/// A FormMain after its start-up work (started with no argument), behind the licence check
		/// that its constructor has set; as in a new process, there is no report before.
		/// </summary>
		static FormMain NewForm()
		{
			Global.Report = null;
			FormMain f = new FormMain();
			Licence.Grant();
			Call(f, "Timer_Tick");
			return f;
		}

		static void Call(FormMain f, string sMethod)
		{
			MethodInfo m = typeof(FormMain).GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance);
			m.Invoke(f, m.GetParameters().Length == 0 ? null : new object[] { f, EventArgs.Empty });
		}

		static T Get<T>(FormMain f, string sField)
		{
			return (T)typeof(FormMain).GetField(sField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
		}

		static object[] RecentFiles()
		{
			List<object> v = new List<object>();
			RegistryKey k = Registry.CurrentUser.OpenSubKey(Key + "\\RecentFileList");
			for (int i = 1; k != null && k.GetValue("File" + i) != null; i++) v.Add(k.GetValue("File" + i));
			return v.ToArray();
		}

		static MenuItem Recent(FormMain f, string sFile)
		{
			foreach (MenuItem mi in Get<MenuItem>(f, "MenuItemFile").MenuItems) if (mi.Text.EndsWith(" " + sFile)) return mi;
			return null;
		}

		/// <summary>
		/// Answers the modal dialogs that the next calls open, in order, keeping their captions in
		/// Seen; a dialog beyond them is cancelled.
		/// </summary>
		static void Answer(params Action<Form>[] Answers)
		{
			if (Answering != null) Answering.Stop();
			Queue<Action<Form>> q = new Queue<Action<Form>>(Answers);
			Form Last = null;
			Answering = new System.Windows.Forms.Timer();
			Answering.Interval = 50;
			Answering.Tick += delegate
			{
				Form d = null;
				foreach (Form o in Application.OpenForms) if (o.Modal && o.Visible) d = o;
				if (d == null || d == Last) return;
				Last = d;
				Seen.Add(d.Text);
				if (q.Count > 0) q.Dequeue()(d);
				else d.DialogResult = DialogResult.Cancel;
			};
			Answering.Start();
		}

		static Action<Form> Press(DialogResult r)
		{
			return delegate(Form d) { d.DialogResult = r; };
		}

		/// <summary>
		/// Types the file name into a file dialog and presses its Save or Open button.
		/// </summary>
		static Action<Form> FileName(string sPath)
		{
			return delegate(Form d)
			{
				foreach (Control c in d.Controls)
				{
					if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = sPath;
				}
				foreach (Control c in d.Controls)
				{
					if (c is Button && (c.Text == "Save" || c.Text == "Open")) ((Button)c).PerformClick();
				}
			};
		}

		/// <summary>
		/// The version server: answers every request with the version given. The proxy setting
		/// points the URL's host at it, so the product's own URL is read.
		/// </summary>
		static IDisposable VersionServer(string sVersion)
		{
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int Port = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			HttpListener l = new HttpListener();
			l.Prefixes.Add("http://*:" + Port + "/");
			l.Start();
			new Thread(delegate()
			{
				try
				{
					for (;;)
					{
						HttpListenerContext c = l.GetContext();
						byte[] b = Encoding.ASCII.GetBytes(c.Request.Url.AbsolutePath == "/NorvavanReporterVersion.txt" ? sVersion : "");
						c.Response.OutputStream.Write(b, 0, b.Length);
						c.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
			return l;
		}

		#endregion
	}
}
