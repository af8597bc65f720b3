using Xunit;

/// <summary>Job 24: the activities of the activity table, listed for the character on entering and on M3UIActivity.</summary>
public class ActivityTests : JobTest
{
	[Fact]
	public void TheActivityTableIsOpenToTheCharacter()
	{
		EnterAsCharacter("Actor");
		Assert.True(RunUntil(() => ArenaData.s_ActMap.Count == mb.activity_map.Count, 5));
		Assert.True(ArenaData.IsOpen(M3CC_ACTId.k_goto_arena));
		Assert.True(ArenaData.IsOpen(M3CC_ACTId.k_goto_lotto));
		Assert.Equal(mb.activity_map[M3CC_ACTId.k_sale_discount].byData, ArenaData.s_ActMap[M3CC_ACTId.k_sale_discount].byData3);

		Tap("/UIRoot/M3UIMicro/TipRoot/Micro-01/TeCol");
		RunUntilShown("\"activity_scene_title\"", 5);
		// all but the sign-in and the first recharge, which open elsewhere
		Assert.Equal(mb.activity_map.Count - 2, M3CC_ACTId.IDs.Count);
		AssertNoScriptException();
	}
}
