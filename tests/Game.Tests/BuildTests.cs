using Xunit;

public class BuildTests
{
	[Fact]
	public void GameAssemblyLoads()
	{
		Assert.NotNull(typeof(mb_server).Assembly);
	}
}
