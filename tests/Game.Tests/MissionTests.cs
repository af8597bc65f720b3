using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tasks the task table gives a character, listed on M3UIMission and claimed.</summary>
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

		// task 1's condition is the reputation level (7,2), which the character then reaches
		ch.data.byHonorLevel10 = 2;
		M3CC_RC.Init();
		Assert.True(RunUntil(() => ChaID.sData.byHonorLevel10 == 2, 5));
		Tap("/UIRoot/M3UIGame/taskButton");
		RunUntilShown("\"task_name_1\"", 5);
		M3MissionItem one = Object.FindObjectsOfType<M3MissionItem>().First(m => m.AutoTaskID == 1);
		UICamera.SimulateClick(one.getButton);
		Assert.True(RunUntil(() => MissionData.s_MissionHadGot.Contains(1), 5));
		AssertNoScriptException();
	}

	//! A daily task of the dailies' tab taken, then finished at once for its price in gems (cmndef 48 a unit of
	//! its count), its reward given on both sides.
	[Fact]
	public void ADailyTaskIsTakenAndFinishedWithGems()
	{
		GameServerChar ch = EnterAsCharacter("Daily");
		Tap("/UIRoot/M3UIGame/taskButton");
		RunUntilShown("/UIRoot/M3UIMission/M3BoardTab2/tabCheck2", 5);
		Player.Frame();	// the screen starts before it is tapped, as on the phone
		Tap("/UIRoot/M3UIMission/M3BoardTab2/tabCheck2");
		const string row = "/UIRoot/M3UIMission/M3TabDailies/tabDailiesRoot/M3Daily-000/";
		RunUntilShown(row + "gotButton", 5);
		mb_task task = mb.task_map[MissionData.s_DailyMissionList[0]];
		Tap(row + "gotButton");
		RunUntilShown(row + "giveButton", 5);
		Tap(row + "giveButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		RunUntilShown("dailyDoneLabel  \"Done today: 1/5\"", 5);
		lock (server.m_lock)
		{
			Assert.Equal(GameServerChar.k_task_done, ch.tasks[task.nID]);
			Assert.Equal(server.StockGems - (uint)(xd_gameware.GetCmndef(48) * task.doneConditions[1]) + (uint)task.giveGem, ch.data.nGem13);
			Assert.Equal(ch.data.nGem13, ChaID.sData.nGem13);
		}
		AssertNoScriptException();
	}

	//! The dailies' building task (task 7: two building upgrades) taken counts each building's end, and is claimed at
	//! its count with no gems.
	[Fact]
	public void ADailyOfBuildingUpgradesCountsEachAndIsClaimedAtItsCount()
	{
		GameServerChar ch = EnterAsCharacter("Dutiful");
		Tap("/UIRoot/M3UIGame/taskButton");
		RunUntilShown("/UIRoot/M3UIMission/M3BoardTab2/tabCheck2", 5);
		Player.Frame();
		Tap("/UIRoot/M3UIMission/M3BoardTab2/tabCheck2");
		const string row = "/UIRoot/M3UIMission/M3TabDailies/tabDailiesRoot/M3Daily-001/";
		RunUntilShown(row + "dailyGo/named  \"task_name_7\"", 5);
		Tap(row + "gotButton");
		RunUntilShown(row + "giveButton", 5);
		for (byte level = 2; level <= 3; ++level)
		{
			// the command center's upgrade ends
			lock (server.m_lock)
				ch.timers.Add(new GameServerTimer { qwTEID = server.NewID(), nType = (int)stc_char_dealte_t.type.type_build, request = new cts_char_addbuild_t { byBuildID2 = 7, byPos3 = 1, byLevel4 = level }, record = typeof(TEBuild) });
			RunUntilShown(row + "dailyGo/Label  \"Done: " + (level - 1) + "/2\"", 5);
		}
		Tap(row + "giveButton");
		RunUntilShown("dailyDoneLabel  \"Done today: 1/5\"", 5);
		Assert.DoesNotContain("M3UIConfirm", Scenes.Show());
		lock (server.m_lock)
		{
			Assert.Equal(GameServerChar.k_task_done, ch.tasks[7]);
			Assert.Equal(server.StockGems + (uint)mb.task_map[7].giveGem, ch.data.nGem13);
		}
		AssertNoScriptException();
	}

	//! Task 4, a building's level, claimed by its own row's button: the rows of the tab are all "prefab(Clone)", its row
	//! the second of the base tasks, "prefab(Clone)#2", as the start shows and taps it.
	[Fact]
	public void ASecondRowOfOneNameIsClaimedByItsOwnButton()
	{
		GameServerChar ch = EnterAsCharacter("Builder4");
		int[] done = mb.task_map[4].doneConditions;
		lock (server.m_lock)
			ch.SetBuild((byte)done[1], 1, (byte)done[2]);
		LoadAgain();
		Tap("/UIRoot/M3UIGame/taskButton");
		const string row = "/UIRoot/M3UIMission/M3TabMission/tabBaseRoot/prefab(Clone)#2/";
		RunUntilShown(row + "StickLeft/Label  \"hadCompleted\"", 5);
		Tap(row + "getButton");

		Assert.True(RunUntil(() => MissionData.s_MissionHadGot.Contains(4), 5));
		lock (server.m_lock)
			Assert.Equal(GameServerChar.k_task_done, ch.tasks[4]);
		AssertNoScriptException();
	}
}
