using System;
using Microsoft.Win32;

namespace Common
{
	/// <summary>
	/// Typed values kept under HKEY_CURRENT_USER. The two-argument forms use
	/// DefaultRegistrySettingsPath; the path-first forms name the key, and a sub key under it
	/// when SubKey is not null. A value not found gives the default.
	/// </summary>
	internal class Settings
	{
		private static string m_sDefaultRegistrySettingsPath = "";

		/// <summary>
		/// Set this before any two-argument call; each one reads it at the time of the call.
		/// </summary>
		public static string DefaultRegistrySettingsPath
		{
			set { m_sDefaultRegistrySettingsPath = value; }
		}

		public static bool Get(string sName, bool bDefault)
		{
			return Get(m_sDefaultRegistrySettingsPath, null, sName, bDefault);
		}

		public static int Get(string sName, int nDefault)
		{
			object o = GetValue(m_sDefaultRegistrySettingsPath, null, sName);
			// Only a missing value falls back to the default; a stored value that is not a number,
			// e.g. "abc", makes Convert.ToInt32 throw.
			return o == null ? nDefault : Convert.ToInt32(o);
		}

		public static string Get(string sName, string sDefault)
		{
			return Get(m_sDefaultRegistrySettingsPath, null, sName, sDefault);
		}

		public static void Set(string sName, bool bValue)
		{
			Set(m_sDefaultRegistrySettingsPath, null, sName, bValue);
		}

		public static void Set(string sName, int nValue)
		{
			SetValue(m_sDefaultRegistrySettingsPath, null, sName, nValue);
		}

		public static void Set(string sName, string sValue)
		{
			Set(m_sDefaultRegistrySettingsPath, null, sName, sValue);
		}

		public static bool Get(string sPath, string sSubKey, string sName, bool bDefault)
		{
			object o = GetValue(sPath, sSubKey, sName);
			// Bools are stored as the numbers 1 and 0; any non-zero number reads as true.
			return o == null ? bDefault : Convert.ToInt32(o) != 0;
		}

		public static string Get(string sPath, string sSubKey, string sName, string sDefault)
		{
			object o = GetValue(sPath, sSubKey, sName);
			// Any stored kind is turned into text, so a stored number 5 comes back as "5".
			return o == null ? sDefault : o.ToString();
		}

		public static void Set(string sPath, string sSubKey, string sName, bool bValue)
		{
			SetValue(sPath, sSubKey, sName, bValue ? 1 : 0);
		}

		public static void Set(string sPath, string sSubKey, string sName, string sValue)
		{
			SetValue(sPath, sSubKey, sName, sValue);
		}

		private static object GetValue(string sPath, string sSubKey, string sName)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath(sPath, sSubKey)))
			{
				// A missing key or a missing value both give null, which every Get turns into its
				// default.
				return key == null ? null : key.GetValue(sName);
			}
		}

		private static void SetValue(string sPath, string sSubKey, string sName, object oValue)
		{
			// CreateSubKey opens the key or creates the whole path, so a Set works on the first
			// run.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath(sPath, sSubKey)))
			{
				key.SetValue(sName, oValue);
			}
		}

		private static string KeyPath(string sPath, string sSubKey)
		{
			// E.g. path "A" with sub key "B" gives "A\B".
			return sSubKey == null ? sPath : sPath + "\\" + sSubKey;
		}
	}
}
