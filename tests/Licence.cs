using System.Reflection;
using LanneZo;

// The programs' FormMain constructors set the licence from their placeholder keys, which would take
// it away from tests running at the same time: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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
