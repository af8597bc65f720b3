using Xunit;

/// <summary>The base: a building goes up through its panel at VIP 0 (the build queue of the vip table's VIP-0
/// row, no gem offer) and shows its new level when its timer ends; the next level through the same panel, and that
/// upgrade cancelled from the island's building tab, which gives its price back.</summary>
public class BaseTests : JobTest
{
	[Fact]
	public void BuildingGoesUpIsUpgradedAndTheUpgradeCancelled()
	{
		GameServerChar ch = EnterAsCharacter("Builder");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);
		}
		LoadAgain();
		// the research center: the command center's row above the four resources
		TapBuildingTool("yanjiuyuan", 2);
		RunUntilShown("/UIRoot/M3BaseUpgrade/RequiredList/root/Required-0/typeid  \"build_name_7\"", 5);
		RunUntilShown("Micro-02/propLabel  \"0/1\"", 5);
		Tap("/UIRoot/M3BaseUpgrade/opCreate");
		RunUntilShown("/AreaRoot/M3Cityland/Facl/root/yanjiuyuan/TeTimectrl", 5);
		Assert.DoesNotContain("M3UIConfirm", Scenes.Show());
		lock (server.m_lock)
		{
			// as long as the build table's minute; then that time passes
			GameServerTimer t = Assert.Single(ch.timers);
			Assert.InRange((int)(t.nEnd - GameServer.Now()), 59, 60);
			t.nEnd = GameServer.Now();
		}
		RunUntilShown("build_name_8 has reached level 1", 5);
		Assert.Equal(1, BuildData.GetBuildLevel(8, 1));

		// the command center to level 2, which the research center opens
		uint gold = ChaID.sData.nGold14;
		WaitForTouch();
		TapBuildingTool("commandCenter", 2);
		RunUntilShown("/UIRoot/M3BaseUpgrade/opUpgrade", 5);
		Tap("/UIRoot/M3BaseUpgrade/opUpgrade");
		RunUntilShown("/AreaRoot/M3Cityland/Facl/root/commandCenter/TeTimectrl", 5);
		lock (server.m_lock)
		{
			Assert.Equal(2, ((cts_char_addbuild_t)Assert.Single(ch.timers).request).byLevel4);
		}

		WaitForTouch();
		Tap("/UIRoot/M3InfoBar/islandCenter");
		RunUntilShown("/UIRoot/M3IslandCenter/M3BoardTab3/tabCheck2", 5);
		WaitForTouch();
		Tap("/UIRoot/M3IslandCenter/M3BoardTab3/tabCheck2");
		RunUntilShown("/UIRoot/M3IslandCenter/M3TabSUpgrade/TeTabRoll/Scroll-000/teUpgrade/opCancel", 5);
		Tap("/UIRoot/M3IslandCenter/M3TabSUpgrade/TeTabRoll/Scroll-000/teUpgrade/opCancel");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => BuildData.s_BuildingTeMap.Count == 0, 5));
		RunUntilShown("/UIRoot/M3IslandCenter/M3TabSUpgrade/TeTabRoll/Scroll-000/teUpgrade/opUpgrade", 5);
		Assert.Equal(1, BuildData.GetBuildLevel(7, 1));
		Assert.True(RunUntil(() => ChaID.sData.nGold14 == gold, 5));
		lock (server.m_lock)
		{
			Assert.Empty(ch.timers);
			Assert.Equal(1, ch.builds.Find(b => b.byBuildID1 == 7).byLevel3);
			Assert.Equal(gold, ch.data.nGold14);
		}
		AssertNoScriptException();
	}

	//! The command center's next level wants the building that its row of build_core names (the research center at
	//! level 1): without it the upgrade is refused with the reply's "otherBuildLimit", and nothing is taken.
	[Fact]
	public void AnUpgradeWhoseRequirementIsUnmetIsRefused()
	{
		GameServerChar ch = EnterAsCharacter("Eager", true);	// a new character: the command center at level 1, no other building
		TapBuildingTool("commandCenter", 2);
		RunUntilShown("/UIRoot/M3BaseUpgrade/RequiredList/root/Required-0/typeid  \"build_name_8\"", 5);
		Tap("/UIRoot/M3BaseUpgrade/opUpgrade");
		RunUntilShown("/M3UIAck/ackGo/StickerMid/Label  \"otherBuildLimit\"", 5);
		lock (server.m_lock)
		{
			Assert.Empty(ch.timers);
			Assert.Equal(1, ch.builds.Find(b => b.byBuildID1 == 7).byLevel3);
			Assert.Equal(server.StockResources, ch.data.nGold14);
		}
		Assert.Equal(server.StockResources, ChaID.sData.nGold14);
		AssertNoScriptException();
	}

	//! A building that the character can't pay (the research center's row asks for gold) is refused with the reply's
	//! "resource limit", and nothing is taken.
	[Fact]
	public void ABuildingThatCantBePaidIsRefused()
	{
		GameServerChar ch = EnterAsCharacter("Pauper");
		lock (server.m_lock)
		{
			ch.SetBuild(7, 1, 1);
			ch.data.nGold14 = 0;
		}
		LoadAgain();
		TapBuildingTool("yanjiuyuan", 2);
		RunUntilShown("/UIRoot/M3BaseUpgrade/opCreate", 5);
		Tap("/UIRoot/M3BaseUpgrade/opCreate");
		RunUntilShown("/M3UIAck/ackGo/StickerMid/Label  \"resource limit\"", 5);
		lock (server.m_lock)
		{
			Assert.Empty(ch.timers);
			Assert.DoesNotContain(ch.builds, b => b.byBuildID1 == 8);
			Assert.Equal(server.StockResources, ch.data.nMetal15);
			Assert.Equal(0u, ch.data.nGold14);
		}
		Assert.Equal(server.StockResources, ChaID.sData.nMetal15);
		AssertNoScriptException();
	}
}
