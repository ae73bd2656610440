using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Common
{
	/// <summary>
	/// The most recently used files, newest first, kept as the values File1, File2, ... under
	/// RegistryKey in HKEY_CURRENT_USER. SetMenuItems shows them as numbered items in FileMenu
	/// from FileMenuPosition on, followed by a separator; clicking one raises OnMenuClick.
	/// </summary>
	internal class RecentFileList
	{
		public delegate void MenuClickEventHandler(object sender, MenuClickEventArgs e);

		public class MenuClickEventArgs : EventArgs
		{
			public string Filename;

			public MenuClickEventArgs(string sFilename)
			{
				Filename = sFilename;
			}
		}

		public event MenuClickEventHandler OnMenuClick;

		/// <summary>
		/// Load and Save both walk File1 to File4 only, so values past this count are neither read
		/// nor deleted.
		/// </summary>
		private const int m_nMaxFiles = 4;

		private string m_sRegistryKey = "";
		private MenuItem m_FileMenu = null;
		private int m_nFileMenuPosition = 0;
		private ArrayList m_MenuItems = new ArrayList();

		public RecentFileList()
		{
		}

		public string RegistryKey
		{
			set { m_sRegistryKey = value; }
		}

		public MenuItem FileMenu
		{
			set { m_FileMenu = value; }
		}

		public int FileMenuPosition
		{
			set { m_nFileMenuPosition = value; }
		}

		/// <summary>
		/// Replaces the items added last time with the list as it stands.
		/// </summary>
		public void SetMenuItems()
		{
			// Items are removed by reference, so this still works when other items have been added
			// to the menu since.
			foreach (MenuItem mi in m_MenuItems)
			{
				m_FileMenu.MenuItems.Remove(mi);
			}
			m_MenuItems.Clear();

			ArrayList Files = Load();
			// With no files, neither file items nor the separator are added.
			if (Files.Count == 0) return;

			for (int i = 0; i < Files.Count; i++)
			{
				// The "&" makes the number the access key, e.g. "&1 report.xml" is chosen by
				// pressing 1.
				MenuItem mi = new MenuItem("&" + (i + 1) + " " + Files[i], new EventHandler(MenuItem_Click));
				// The bare name goes in Tag so the click handler can pass it on without the number
				// prefix.
				mi.Tag = Files[i];
				m_MenuItems.Add(mi);
			}
			m_MenuItems.Add(new MenuItem("-"));

			for (int i = 0; i < m_MenuItems.Count; i++)
			{
				// Inserting at FileMenuPosition + i keeps them in order, newest first, with the
				// separator last.
				m_FileMenu.MenuItems.Add(m_nFileMenuPosition + i, (MenuItem)m_MenuItems[i]);
			}
		}

		public void InsertFile(string sFilename)
		{
			ArrayList Files = Load();
			// Removing first means a reopened file appears once, moved to the top; the match is
			// exact, so names differing in case count as two files.
			Files.Remove(sFilename);
			Files.Insert(0, sFilename);
			if (Files.Count > m_nMaxFiles) Files.RemoveRange(m_nMaxFiles, Files.Count - m_nMaxFiles);
			Save(Files);
		}

		public void RemoveFile(string sFilename)
		{
			ArrayList Files = Load();
			Files.Remove(sFilename);
			Save(Files);
		}

		private void MenuItem_Click(object sender, EventArgs e)
		{
			if (OnMenuClick != null) OnMenuClick(this, new MenuClickEventArgs((string)((MenuItem)sender).Tag));
		}

		private ArrayList Load()
		{
			ArrayList Files = new ArrayList();
			using (Microsoft.Win32.RegistryKey key = Registry.CurrentUser.OpenSubKey(m_sRegistryKey))
			{
				if (key == null) return Files;
				for (int i = 1; i <= m_nMaxFiles; i++)
				{
					// A missing or non-string value gives null and is skipped, so gaps close up:
					// File1 and File3 give a two-item list.
					string s = key.GetValue("File" + i) as string;
					if (s != null) Files.Add(s);
				}
			}
			return Files;
		}

		private void Save(ArrayList Files)
		{
			using (Microsoft.Win32.RegistryKey key = Registry.CurrentUser.CreateSubKey(m_sRegistryKey))
			{
				for (int i = 1; i <= m_nMaxFiles; i++)
				{
					// The false argument means no error when the value is already absent.
					if (i <= Files.Count) key.SetValue("File" + i, Files[i - 1]);
					else key.DeleteValue("File" + i, false);
				}
			}
		}
	}
}
