/// <summary>
/// Static Hashtable fields shared across the program: type tables split by C# or Visual Basic and
/// by ADO.NET or OleDb, plus SQL delimiter and escape tables.
/// </summary>
internal class Constants // Insert variables containers
{
	internal static System.Collections.Hashtable CSharpAdoNetTypes;
	internal static System.Collections.Hashtable CSharpOleDbTypes;
	internal static System.Collections.Hashtable VBasicAdoNetTypes;
	internal static System.Collections.Hashtable VBasicOleDbTypes;
	internal static System.Collections.Hashtable SqlDelimiters;
	internal static System.Collections.Hashtable SqlEscapes;
}
