using LanneZo;
using LanneZo.Report;
using Xunit;

namespace Tests
{
	public class SqlTests
	{
		[Fact]
		public void Smoke()
		{
			Licence.Grant();
			Assert.True(CLicense.bRun);
		}
	}
}
