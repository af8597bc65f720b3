using UnityEngine;
using Xunit;

/// <summary>The campaign, a level fought and the daily sign-in through the start.</summary>
public class CampaignTests : JobTest
{
	//! The campaign opens with the stars won; the second chapter, locked before the first's last stage, takes no tap.
	[Fact]
	public void CampaignOpensWithTheStarsWonAndALockedChapterShut()
	{
		GameServerChar ch = EnterAsCharacter("Starred");
		lock (server.m_lock)
			ch.stars[10001] = 2;
		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntilShown("/UIRoot/M3Storyline/closeButton", 5);
		Assert.Equal(2, StoryData.s_StarMap[10001].byStar2);
		Assert.NotNull(Scenes.Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-001"));
		Assert.False(RunUntil(() => M3UI2DParent.Find<M3UIChapter>() != null, 1));
	}

	//! Each of the map's places holds a chapter of the table: the fourth, shut until the third's last stage is won, then
	//! opens with its own name and stages, as the server's win moves the progress on.
	[Fact]
	public void TheFourthChapterOpensOnceTheThirdIsWon()
	{
		GameServerChar ch = EnterAsCharacter("Voyager");
		lock (server.m_lock)
		{
			ch.data.nGameLvl62 = 10047;
			ch.AddShips(1, 50);
		}
		LoadAgain();
		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntilShown("/UIRoot/M3Storyline/TeSects/root/M3Chapter-015/chapterLabel  \"chapter_name_15\"", 5);
		Assert.NotNull(Scenes.Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-004"));
		Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-003");
		RunUntilShown("/UIRoot/M3UIChapter/kGamelvlList/root/Point-015/TeCol", 5);
		Tap("/UIRoot/M3UIChapter/kGamelvlList/root/Point-015/TeCol");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/btnMaxForces", 5);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnMaxForces");
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		Assert.True(RunUntil(() => Scenes.Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-004") == null, 20));
		RunUntilShown("/UIRoot/M3UIChapter/biaoTiTab1  \"chapter_name_4\"", 5);
		AssertNoScriptException();
	}

	//! The stone chapter (21, open once the command center is at the level that unlocks the starlab) opens with its stage
	//! won as defeated, as the server's log of the stone stages gives it.
	[Fact]
	public void TheStoneChapterOpensWithItsStageWonDefeated()
	{
		GameServerChar ch = EnterAsCharacter("Stoner");
		lock (server.m_lock)
		{
			ch.SetBuild((byte)BUILD_ID.eCommandCenter, 1, 5);
			ch.stars[14001] = 1;
		}
		LoadAgain();
		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntilShown("/UIRoot/M3Storyline/TeSects/root/M3Chapter-002", 5);
		Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-002");
		RunUntilShown("/UIRoot/M3UIChapter/M3UIBoard/biaoTi  \"tear_name\"", 5);
		Assert.Equal(new[] { 14001 }, StoryData.s_TearDefeatMap.Keys);	// the chapter opens on the log
		AssertNoScriptException();
	}

	//! Energy spent shows the server's count at the next start, and comes back a point each cmndef 33 seconds.
	[Fact]
	public void SpentEnergyIsKeptOverARestartAndComesBackAPointAtATime()
	{
		GameServerChar ch = EnterAsCharacter("Tired");
		lock (server.m_lock)
			ch.data.byEnergyRT63 = 13;	// as 17 fights leave it
		TapShown("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-01", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-01");	// to the login, and in again: a later start
		RunUntilShown("/UIRoot/M3UIGlue/startButton", 20);
		ChaID.szAcctName = GameServer.k_account;
		ChaID.szPwd = GameServer.k_password;
		Tap("/UIRoot/M3UIGlue/startButton");
		Assert.True(RunUntil(() => login.m_s == login.status.working && Application.loadedLevelName == "Homeland", 20));
		Assert.False(RunUntil(() => ChaID.sData.byEnergyRT63 != 13, 3));
		uint every = (uint)xd_gameware.GetCmndef(33, 300);
		lock (server.m_lock)
			ch.nEnergyAt -= every;	// a point's time gone by
		LoadAgain();
		Assert.Equal(14, ChaID.sData.byEnergyRT63);
		Assert.InRange(ChaID.sData.nEnergyLastTick6, every - 30, every);
		AssertNoScriptException();
	}

	//! A new character's first checkpoint, attacked with the fleet that "auto max forces" picks from its ships, played
	//! to its result as the server's simulation decided it.
	[Fact]
	public void TheFirstCheckpointIsFoughtToItsResult()
	{
		GameServerChar ch = EnterAsCharacter("Admiral");
		lock (server.m_lock)
			ch.AddShips(1, 50);
		LoadAgain();
		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntilShown("/UIRoot/M3Storyline/TeSects/root/M3Chapter-000", 5);
		Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-000");
		RunUntilShown("/UIRoot/M3UIChapter/kGamelvlList/root/Point-000/TeCol", 5);
		Assert.DoesNotContain("Point-015/TeCol", Scenes.Show());	// each of the 16 points holds a stage, locked after the first
		Tap("/UIRoot/M3UIChapter/kGamelvlList/root/Point-000/TeCol");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/btnMaxForces", 5);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnMaxForces");
		RunUntilShown("M3Defend-000/StickLeft/shipCount  \"50\"", 2);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		RunUntilShown("== M3UICombat", 5);
		// 50 ships against the level's 10 of the same kind: the simulation gives the win, and the client's replay of
		// the same seed reaches the same end and check sum
		RunUntilShown("== M3FightOver", 20);
		Assert.Equal(1, CombatSCard.byCombatRst);
		Assert.Equal((int)CombatSCard.nCheckSum6, CombatSCard.combat_nCheckSum);
		lock (server.m_lock)
		{
			Assert.Equal(10001, ch.data.nGameLvl62);
			Assert.Equal(29, ch.data.byEnergyRT63);
			Assert.Equal("Admiral", server.m_kills[(1L << 32) + 10001].recent[0].szName);
		}
		AssertNoScriptException();
	}

	[Fact]
	public void TodaysSignInIsClaimedOnce()
	{
		GameServerChar ch = EnterAsCharacter("Signer");
		Tap("/UIRoot/M3UIMicro/TipRoot/Micro-00/TeCol");
		RunUntilShown("/UIRoot/M3UILotto/M3BoardTab3/tabCheck2", 5);
		Player.Frame();	// the screen starts before it is tapped, as on the phone
		Tap("/UIRoot/M3UILotto/M3BoardTab3/tabCheck2");
		RunUntilShown("/UIRoot/M3UILotto/M3TabBoon", 5);
		RunUntilShown("/UIRoot/M3UILotto/M3TabBoon/BoonRoot/Boon-000/GotButton", 5);
		uint gems = ChaID.sData.nGem13;
		Tap("/UIRoot/M3UILotto/M3TabBoon/BoonRoot/Boon-000/GotButton");
		Assert.True(RunUntil(() => SLottoSCard.byGot == 1, 5));
		Assert.Equal(1, SLottoSCard.wSignin7);
		Assert.Equal(gems + (uint)mb.daily_map[1].nDiamond, ChaID.sData.nGem13);
		lock (server.m_lock)
			Assert.Equal(ChaID.sData.nGem13, ch.data.nGem13);
		Assert.NotNull(Scenes.Tap("/UIRoot/M3UILotto/M3TabBoon/BoonRoot/Boon-000/GotButton"));	// the day claimed is locked

		LottoData.ReqGetDayAward(1);
		RunUntilShown("unknown_error", 5);
		Assert.Equal(1, SLottoSCard.wSignin7);
		AssertNoScriptException();
	}
}
