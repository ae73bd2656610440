/*
 * Checks a license key string once and keeps the outcome in a static flag. Set stores the
 * application name and key, parses the key with CKey and adds rules that tie a reserved company
 * field to two host products, recognised by the running assembly's company, product name and major
 * version. bRun then reports the stored result, so Set must run first; until it does, the flag is
 * false.
 */
using System;
using System.Threading;
using System.Text;
using System.Windows.Forms;

using LanneZo;

namespace LanneZo
{
	/// <summary>
	/// A class to hold information about the application's license.  Only one instance of this class should be created per application.
	/// </summary>
	public class CLicense
	{
		#region State

		private static	string	s_sApplication	= "";
		private static	string	s_sKey			= "";
		private static	bool	s_bRun			= false;

		/// <summary>
		/// A false result blocks the calling thread for ten seconds before returning, so every
		/// check on an unlicensed run pays that delay.
		/// </summary>
		internal static	bool	bRun	{ get { if (s_bRun) return true; Thread.Sleep(10000); return false; } }

		#endregion

		#region Private constructors

		private CLicense()
		{
		}

		#endregion

		#region Methods

		public static void	Set(string sApplication, string sKey)
		{
			s_sApplication = sApplication;
			s_sKey = sKey;
			s_bRun = bIsValidKey();
		}

		/// <summary>
		/// Keys naming the reserved company pass only inside one of the two recognised host
		/// products, and only when the application name matches that host. Outside them such keys
		/// are refused, and every other well-formed key passes.
		/// </summary>
		private static bool	bIsValidKey()
		{
			CKey	key = new CKey(s_sKey);

			if (!key.bIsValid)
				return false;

			if (bIsNorvavanReporter)
			{
				if (s_sApplication != "NorvavanReporter")		return false;
				if (key.sCompany != "AlmeLia")	return false;
				return true;
			}
			else if (s_sApplication == "NorvavanReporter")
				return false;

			if (bIsMetadataViewer)
			{
				if (s_sApplication != "MetadataViewer")		return false;
				if (key.sCompany != "AlmeLia")	return false;
				return true;
			}
			else if (s_sApplication == "MetadataViewer")
				return false;

			if (key.sCompany == "AlmeLia")
				return false;
			return true;
		}

		private static	bool	bIsNorvavanReporter
		{
			get
			{
				if (Application.CompanyName	!= "BralaLor Software")	return false;
				if (Application.ProductName	!= "NorvavanReporter")			return false;
				// Only the first character of the version is tested, so "3.1" and "30.0" both
				// pass.
				if (Application.ProductVersion[0] != '3')				return false;
				return true;
			}
		}

		private static	bool	bIsMetadataViewer
		{
			get
			{
				if (Application.CompanyName		!= "BralaLor Software")	return false;
				if (Application.ProductName	!= "MetadataViewer")		return false;
				if (Application.ProductVersion[0] != '3')					return false;
				return true;
			}
		}

		#endregion
	}

	internal class CKey
	{
		#region State

		public	int		iCount			= 0;
		public	bool	bAltaVo		= false;
		public	int		iVersion		= 0;
		public	string	sCompany		= "";
		public	bool	bHash			= false;
		public	bool	bCode			= false;

		#endregion

		#region Properties

		public bool	bIsValid
		{
			get
			{
				if (iCount != 5)	return false;
				if (iVersion != 3)	return false;
				if (!bAltaVo)	return false;
				if (!bHash)			return false;
				if (!bCode)			return false;
				return true;
			}
		}

		#endregion

		#region Constructors

		public CKey(string sKey)
		{
			string[]		ss = sKey.Split(new char[]{';'});
			iCount = ss.Length;
			if (iCount != 5)	return;

			if (ss[0] != "AltaVo")	return;
			bAltaVo = true;

			try
			{
				iVersion = int.Parse(ss[1]);
				if (iVersion != 3)	return;
			}
			catch
			{
				return;
			}

			sCompany = ss[2];
			// The expected fourth-field number packs four low bytes: last company character,
			// company length, first company character and version, lowest first on a little-endian
			// machine. The company field must be non-empty, since indexing its first character
			// otherwise throws.
			byte[]	a = new byte[4];
			a[3] = BitConverter.GetBytes(iVersion)[0];
			a[2] = BitConverter.GetBytes(sCompany[0])[0];
			a[1] = BitConverter.GetBytes(sCompany.Length)[0];
			a[0] = BitConverter.GetBytes(sCompany[sCompany.Length-1])[0];
			uint	hash = BitConverter.ToUInt32(a, 0);
			try
			{
				uint	fileHash = uint.Parse(ss[3]);
				if (fileHash != hash)	return;

				bHash = true;
			}
			catch
			{
				return;
			}

			// The fifth field must be eight hex digits starting with the version digit, so it
			// parses as a positive int, and its value must be a multiple of 101.
			if (ss[4].Length != 8)	return;
			if (ss[4][0] != iVersion.ToString()[0])	return;
			try
			{
				int		number = int.Parse(ss[4], System.Globalization.NumberStyles.HexNumber);
				if (number % 101 != 0)	return;

				bCode = true;
			}
			catch
			{
			}
		}

		#endregion
	}
}
