namespace LanneZo.Controls
{
	/// <summary>
	/// Classes to set settings and create layout.
	/// </summary>
	public class NamespaceDoc
	{
	}
}
