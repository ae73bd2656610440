/*
 * Sort direction for ordering: ascending or descending.
 */
namespace LanneZo.Report
{
	public enum EOrderDirection
	{
		Ascending ,
		Descending
	}
}
