namespace LanneZo
{
	/// <summary>
	/// The <c>LanneZo</c> namespace contains the classes used to design and generate reports.
	/// </summary>
	public class NamespaceDoc
	{
	}
}
