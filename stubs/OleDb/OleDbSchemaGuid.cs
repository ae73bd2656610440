// Stand-in for System.Data.OleDb.OleDbSchemaGuid, which Mono does not implement: the OLE DB
// schema rowset GUIDs that OleDbConnection.GetOleDbSchemaTable of stubs/OleDb serves.
namespace System.Data.OleDb
{
	internal sealed class OleDbSchemaGuid
	{
		public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Primary_Keys = new Guid("c8b522c5-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Foreign_Keys = new Guid("c8b522c4-5cf3-11ce-ade5-00aa0044773d");
	}
}
