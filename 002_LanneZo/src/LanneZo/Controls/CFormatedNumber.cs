/*
 * Serves as the base for controls that print a number, holding a .NET format string and converting
 * values to text with it. Format tests the runtime type of the value, applies sFormat to the
 * numeric, DateTime and Guid types, and uses plain ToString for the others. Deserialization skips
 * its keys for streams whose base version is 1, since those streams do not contain them.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace LanneZo.Controls
{
	/// <summary>
	/// Base class for controls that display a formated number (data or aggregate).
	/// </summary>
	[Serializable]
	public abstract class CFormatedNumber : CFormatedText, ISerializable {
		/// <summary>
		/// An empty format makes the numeric ToString overloads use the general "G" format.
		/// </summary>
		private string _sFormat="";

		protected CFormatedNumber(LanneZo.Report.CSection s)
			: base(s)
		{}

		protected CFormatedNumber(CFormatedNumber o, LanneZo.Report.CSection s)
			: base(o, s)
		{
			sFormat = o.sFormat;
		}

		public string sFormat {
			get { return _sFormat; }
			set { _sFormat=value; }
		}

		public override bool ValueEquals(CControlBase o) {
			// compare the CFormatedNumber members
			if (!base.ValueEquals(o)) return false;
			CFormatedNumber l=o as CFormatedNumber;
			if (sFormat!=l.sFormat) return false;
			return true;
		}

		/// <summary>
		/// Written after the CFormatedText keys; the constructor below reads the same two keys.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("FormatedNumberVersion", 1);
				info.AddValue("sFormat", sFormat);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		protected CFormatedNumber(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Streams with base version 1 carry no FormatedNumber keys, so sFormat keeps its empty
			// default.
			if (m_iControlBaseVersion==1) return;
			try
			{
				int version=info.GetInt32("FormatedNumberVersion");
				sFormat=info.GetString("sFormat");
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Returns "" for null. For example, the int 42 with sFormat "0000" gives "0042", and a
		/// format string the type rejects falls back to plain ToString through the catch below.
		/// </summary>
		public string Format(object o) {
			if (o==null) return "";
			string s=null;
			try
			{
				// cast and convert an result to string when possible, as per 
				// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpref/html/frlrfsystemobjectclasstostringtopic.asp
				if (o is bool) s=o.ToString();
				// The tests are not chained with else, but a boxed value matches only one of these
				// types, so only one assignment takes effect.
				if (o is byte) s=((byte) o).ToString(sFormat);
				if (o is char) s=o.ToString();
				if (o is System.DateTime) s=((System.DateTime) o).ToString(sFormat);
				if (o is System.DBNull) s=o.ToString();
				if (o is decimal) s=((decimal) o).ToString(sFormat);
				if (o is double) s=((double) o).ToString(sFormat);
				if (o is System.Guid) s=((System.Guid) o).ToString(sFormat);
				if (o is short) s=((short) o).ToString(sFormat);
				if (o is int) s=((int) o).ToString(sFormat);
				if (o is long) s=((long) o).ToString(sFormat);
				if (o is System.IntPtr) s=o.ToString();
				if (o is sbyte) s=((sbyte) o).ToString(sFormat);
				if (o is float) s=((float) o).ToString(sFormat);
				if (o is string) s=(string) o;
				if (o is System.TimeSpan) s=o.ToString();
				if (o is ushort) s=((ushort) o).ToString(sFormat);
				if (o is uint) s=((uint) o).ToString(sFormat);
				if (o is ulong) s=((ulong) o).ToString(sFormat);
				if (o is System.UIntPtr) s=o.ToString();

				// No type above matched, so the value is reported in debug builds and then printed
				// with its own ToString.
				if (s==null) {
					Debug.Assert(false);
					s=o.ToString();
				}
			}
			catch (FormatException)
			{
				// just use otherwise default string conversion
				s=o.ToString();
			}

			return s;
		}
	}
}
