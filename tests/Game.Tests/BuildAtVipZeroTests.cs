using Xunit;

/// <summary>Job 6 at VIP 0: the build queue that the vip table's VIP-0 row grants lets a building go up through the
/// base's upgrade screen, with no gem offer.</summary>
public class BuildAtVipZeroTests : JobTest
{
	[Fact]
	public void TheCommandCenterIsBuiltThroughItsUpgradeScreen()
	{
		GameServerChar ch = EnterAsCharacter("Builder0");
		RunUntilShown("Micro-02/propLabel  \"0/1\"", 10);

		Tap("/AreaRoot/M3Cityland/Facl/root/commandCenter/TeCol");
		RunUntilShown("/AreaRoot/M3Cityland/ScrollObject/CityBaseTool/ToolGo/Tool-2", 5);
		RunUntil(() => false, 1);	// the tool ring scales in
		Tap("/AreaRoot/M3Cityland/ScrollObject/CityBaseTool/ToolGo/Tool-2");
		RunUntilShown("/UIRoot/M3BaseUpgrade/opCreate", 5);
		Tap("/UIRoot/M3BaseUpgrade/opCreate");

		Assert.True(RunUntil(() => { lock (server.m_lock) return ch.builds.Exists(b => b.byBuildID1 == 7 && b.byLevel3 == 1); }, 5));
		Assert.DoesNotContain("M3UIConfirm", Scenes.Show());
		AssertNoScriptException();
	}
}
