namespace LanneZo
{
	/// <summary>
	/// Language in which scripts are generated.
	/// </summary>
	public enum eLanguage
	{
		eCSharp ,
		eVBasic
	}

	public delegate void ViewChangedEventHandler ( object sender , ViewChangedEventArgs e );

	/// <summary>
	/// Aggregate kinds; the count kinds tell counting rows, non-null data and nulls apart.
	/// </summary>
	public enum eAggregate
	{
		eCountRecords ,
		eCountData ,
		eCountNull ,
		eMinimum ,
		eMaximum ,
		eSum ,
		eAverage ,
	}

	/// <summary>
	/// Picks which variables the script editor's variable tree offers.
	/// </summary>
	internal enum eInsertVariable // context sensitive attributes for ScripterControl variable tree view
	{
		eData ,
		eAggregate
	}
}
