// Stand-in for System.Data.OleDb.OleDbException, which Mono does not implement: the error that
// the OLE DB stand-in (stubs/OleDb) raises when a connection cannot be opened or a statement fails.
namespace System.Data.OleDb
{
	internal sealed class OleDbException : System.Runtime.InteropServices.ExternalException
	{
		internal OleDbException(string sMessage, Exception inner) : base(sMessage, inner)
		{
		}
	}
}
