using UnityEngine;
using Xunit;

/// <summary>The campaign (job 14), a level fought (job 13) and the daily sign-in (job 23) through the start.</summary>
public class CampaignTests : JobTest
{
	//! Into the game as a character at the campaign's start (the tables' first level, 101, next), with ships and energy.
	GameServerChar EnterAsAdmiral()
	{
		GameServerChar ch = EnterAsCharacter("Admiral");
		lock (server.m_lock)
		{
			ch.stars[101] = 2;
			ch.data.nGameLvl62 = 100;
			ch.data.byEnergyRT63 = 5;
			ch.AddShips(1, 50);
		}
		bool loaded = false;
		UpgradeData.AddOnChaLoadRst(() => loaded = true, true);
		M3CC_RC.Init();
		Assert.True(RunUntil(() => loaded, 5));
		return ch;
	}

	[Fact]
	public void CampaignOpensWithTheStarsWon()
	{
		EnterAsAdmiral();
		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntilShown("/UIRoot/M3Storyline/closeButton", 5);
		Assert.Equal(2, StoryData.s_StarMap[101].byStar2);
	}

	[Fact]
	public void ALevelIsFoughtAndPlayedAsTheServerDecidedIt()
	{
		GameServerChar ch = EnterAsAdmiral();
		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntilShown("/UIRoot/M3Storyline/TeSects/root/M3Chapter-000", 5);
		Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-000");
		RunUntilShown("/UIRoot/M3UIChapter/kGamelvlList/root/Point-000/TeCol", 5);
		Tap("/UIRoot/M3UIChapter/kGamelvlList/root/Point-000/TeCol");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/btnAttack", 5);
		// the slots as the formation picks them (auto max forces needs the ships' power, which the load does not carry yet)
		M3CC_SHIP_DEFIND.s_STShipList[0].wShipID1 = 1;
		M3CC_SHIP_DEFIND.s_STShipList[0].wNum2 = 50;
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		RunUntilShown("== M3UICombat", 5);
		// 50 ships against the level's 10 of the same kind: the game's simulation gives the win, and the
		// client's replay of the same seed reaches the same end and check sum
		Assert.True(RunUntil(() => CombatSCard.combat_allover, 5));
		Assert.Equal(1, CombatSCard.byCombatRst);
		Assert.Equal((int)CombatSCard.nCheckSum6, CombatSCard.combat_nCheckSum);
		lock (server.m_lock)
		{
			Assert.Equal(101, ch.data.nGameLvl62);
			Assert.Equal(4, ch.data.byEnergyRT63);
			Assert.Equal("Admiral", server.m_kills[(1L << 32) + 101].recent[0].szName);
		}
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

		LottoData.ReqGetDayAward(1);
		RunUntilShown("unknown_error", 5);
		Assert.Equal(1, SLottoSCard.wSignin7);
		AssertNoScriptException();
	}
}
