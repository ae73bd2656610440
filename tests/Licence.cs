using System.Reflection;
using LanneZo;

namespace Tests
{
	/// <summary>
	/// Tests begin behind the licence check: they set its private state, as no product code does.
	/// </summary>
	internal static class Licence
	{
		public static void Grant()
		{
			typeof(CLicense).GetField("s_bRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		}
	}
}
