/*
 * Records the major and minor version of the assembly that wrote a report and compares two such
 * records. VersionException carries the version numbers taken from a header that cannot be read.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;

using LanneZo.Controls;

namespace LanneZo.Report
{
	public class VersionException: Exception
	{
		public int VersionMajor = 0;
		public int VersionMinor = 0;
		/// <summary>
		/// Copies the numbers out of the header, so the exception does not keep the header object.
		/// </summary>
		internal VersionException(ReportHeader h): base("Cannot read this file version.")
		{
			VersionMajor = h.VersionMajor;
			VersionMinor = h.VersionMinor;
		}
	}

	[Serializable]
	internal class ReportHeader: ISerializable
	{
		public int VersionMajor = 0;
		public int VersionMinor = 0;

		public ReportHeader()
		{
			// Takes the version of the assembly that defines ReportHeader.
			System.Version v = System.Reflection.Assembly.GetAssembly(GetType()).GetName().Version;
			VersionMajor = v.Major;
			VersionMinor = v.Minor;
		}

		/// <summary>
		/// Compares major first and looks at minor only when the majors are equal: 2.0 &gt; 1.9 is
		/// true, and 1.3 &gt; 1.3 is false. No equality operator is defined, so equal versions are
		/// neither greater nor less.
		/// </summary>
		public static bool operator>(ReportHeader x, ReportHeader y)
		{
			if (x.VersionMajor > y.VersionMajor) return true;
			if (x.VersionMajor < y.VersionMajor) return false;
			if (x.VersionMinor > y.VersionMinor) return true;
			return false;
		}

		public static bool operator<(ReportHeader x, ReportHeader y)
		{
			if (x.VersionMajor < y.VersionMajor) return true;
			if (x.VersionMajor > y.VersionMajor) return false;
			if (x.VersionMinor < y.VersionMinor) return true;
			return false;
		}

		#region ISerializable Members

		/// <summary>
		/// Writes header format version 1. A SerializationException is shown and not rethrown.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			info.AddValue("ReportHeaderVersion", 1);
    			info.AddValue("VersionMajor", VersionMajor);
    			info.AddValue("VersionMinor", VersionMinor);
		    }
		    catch (SerializationException e)
		    {
		        MessageBox.Show(e.ToString());
		    }
		}

		public ReportHeader(SerializationInfo info, StreamingContext context)
		{
		    try
		    {
    			int iVersion = info.GetInt32("ReportHeaderVersion");
    			VersionMajor = info.GetInt32("VersionMajor");
    			VersionMinor = info.GetInt32("VersionMinor");
		    }
		    catch (Exception e)
		    {
		        MessageBox.Show(e.ToString());
		        throw;
		    }
		}
		#endregion
	}
}
