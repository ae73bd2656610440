/*
 * Holds a table name, a field name and a chosen value, which the select-data dialog reads and
 * overwrites.
 */
namespace LanneZo
{
	/// <summary>
	/// Summary description for CSelectData.
	/// </summary>
	internal class CSelectData
	{
		public string	sTable = "";
		public string	sField = "";
		public object	oData = null;
		public CSelectData() { }
		public CSelectData(string table, string field, object o)
		{
			sTable = table;
			sField = field;
			oData = o;
		}
	}
}
