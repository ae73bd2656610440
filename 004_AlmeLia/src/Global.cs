namespace AlmeLia
{
	// the global stuff
	public class Global
	{
		private Global() {}
		/// <summary>
		/// Set only while Parameters.GetParameters runs, and null otherwise.
		/// </summary>
		public static LanneZo.Report.CReport Report = null;
	}
}
