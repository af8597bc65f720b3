using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 22: the tasks the task table gives a character, listed on M3UIMission and claimed.</summary>
public class MissionTests : JobTest
{
	[Fact]
	public void TheTableTasksAreListedAndADoneOneIsClaimed()
	{
		GameServerChar ch = EnterAsCharacter("Tasker");
		Assert.True(RunUntil(() => MissionData.s_ChaMissionList.Count == 2, 5));
		// a character that has reached PvE level 1 (task 2's condition) and finished its base task 4
		ch.data.byPVELvl77 = 1;
		ch.tasks[4] = GameServerChar.k_task_done;
		M3CC_RC.Init();
		Assert.True(RunUntil(() => ChaID.sData.byPVELvl77 == 1 && MissionData.s_BaseMissionList.SequenceEqual(new[] { 3 }), 5));

		Tap("/UIRoot/M3UIGame/taskButton");
		RunUntilShown("\"task_name_2\"", 5);
		M3MissionItem two = Object.FindObjectsOfType<M3MissionItem>().First(m => m.AutoTaskID == 2);
		UICamera.SimulateClick(two.getButton);

		Assert.True(RunUntil(() => MissionData.s_MissionHadGot.Contains(2), 5));
		Assert.Equal(GameServerChar.k_task_done, ch.tasks[2]);
		Assert.Equal(server.StockGems + (uint)mb.task_map[2].giveGem, ch.data.nGem13);
		Assert.Equal(ch.data.nGem13, ChaID.sData.nGem13);
		Assert.True(RunUntil(() => MissionData.s_ChaMissionList.SequenceEqual(new[] { 1 }), 5));
		AssertNoScriptException();
	}

	[Fact]
	public void ANewListOfDailiesIsPaidInGemsAndRefusedWithoutThem()
	{
		GameServerChar ch = EnterAsCharacter("Daily");
		int cost = (int)xd_gameware.GetCmndef(49);
		ch.data.nGem13 = (uint)(cost + cost / 2);
		M3CC_RC.Init();
		Assert.True(RunUntil(() => ChaID.sData.nGem13 == ch.data.nGem13, 5));

		// as the refresh button of the dailies' tab asks (the tab does not switch yet: its view)
		MissionData.ReqGetDailies(5, (int)cts_task_recv_t.flush.flush_f);
		Assert.True(RunUntil(() => ChaID.sData.nGem13 == cost / 2, 5));
		Assert.Equal((uint)(cost / 2), ch.data.nGem13);

		MissionData.ReqGetDailies(5, (int)cts_task_recv_t.flush.flush_f);
		RunUntilShown("\"not enough gems\"", 5);
		Assert.Equal((uint)(cost / 2), ch.data.nGem13);
		Assert.Equal(ch.data.nGem13, ChaID.sData.nGem13);
		AssertNoScriptException();
	}
}
