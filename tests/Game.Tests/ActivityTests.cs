using Xunit;

/// <summary>Job 24: the activities of the activity table, listed for the character on entering and on M3UIActivity; the
/// funds open from their rows.</summary>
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

		// the fund plan, from its row's go button, with the rows of the fund table
		int row = 0;
		while (M3CC_ACTId.Get(row).byID1 != M3CC_ACTId.k_goto_fundplan)
			++row;
		Assert.True(RunUntil(() => !Scenes.Show().Contains("== M3Dummy"), 5));	// the list has popped up
		Tap("/UIRoot/M3UIActivity/TeRoll/Scroll-" + row.ToString("D3") + "/goButton");
		RunUntilShown("/UIRoot/M3Fundin/fundTab/Tab/Scroll-000/GotButton", 5);
		AssertNoScriptException();
	}
}
