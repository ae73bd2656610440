namespace LanneZo.Metadata
{
	/// <summary>
	/// The <c>LanneZo.Metadata</c> namespace contains the classes that contain metadata used to generate reports.
	/// </summary>
	public class NamespaceDoc
	{
	}
}
