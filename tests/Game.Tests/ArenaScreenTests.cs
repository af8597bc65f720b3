using UnityEngine;
using Xunit;

/// <summary>
/// Arena: opened from the activity list, a defence set and saved on its tab, a match fought against the
/// character in the first place, and its result: the places swapped, as the rank list shows them, and a report for each side.
/// </summary>
public class ArenaScreenTests : JobTest
{
	[Fact]
	public void AMatchFoughtFromTheActivityListTakesTheBetterPlace()
	{
		GameServerChar rival = new GameServerChar(server.NewID(), "Duelist", "duelist", 1, 2);
		rival.AddShips(1, 2);
		rival.arenaDefense[0] = new Mirror { wShipID1 = 1, wNum2 = 2 };
		lock (server.m_lock)
		{
			server.m_chars.Add(rival);
			server.m_arenas[1] = new System.Collections.Generic.List<GameServerChar> { rival };
		}
		GameServerChar me = EnterAsCharacter("Gladiator");
		lock (server.m_lock)
			me.AddShips(1, 50);
		LoadAgain();

		GoToActivity(0);
		RunUntilShown("/UIRoot/M3UIArena/M3TabMatch/TeRoll/Scroll-000/namedLabel  \"Duelist\"", 5);
		Assert.Contains("/UIRoot/M3UIArena/M3TabMatch/myLadLabel  \"[00FF00]2[-]\"", Scenes.Show());

		// the defence: the first slot, the ships picked from the list
		Player.Frame();
		Tap("/UIRoot/M3UIArena/M3BoardTab3/tabCheck3");
		RunUntilShown("/UIRoot/M3UIArena/M3TabArena/dispButton", 5);
		Tap("/UIRoot/M3UIArena/M3TabArena/dispButton");
		PickShips("/UIRoot/M3UIArena/M3TabArena/TeDefendRoot/root/M3Defend-000/boxCol");
		Tap("/UIRoot/M3UIArena/M3TabArena/okayButton");
		Assert.True(RunUntil(() => { lock (server.m_lock) return me.arenaDefense[0].wNum2 == 50; }, 5));

		Tap("/UIRoot/M3UIArena/M3BoardTab3/tabCheck1");
		RunUntilShown("/UIRoot/M3UIArena/M3TabMatch/TeRoll/Scroll-000/fightButton", 5);
		Player.Frame();
		Tap("/UIRoot/M3UIArena/M3TabMatch/TeRoll/Scroll-000/fightButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		AssertFightReplayed();
		Assert.Equal(1, CombatSCard.byCombatRst);	// 50 ships beat 2
		// the arena under the fight, asked again, has the first place
		RunUntilShown("/UIRoot/M3UIArena/M3TabMatch/myLadLabel  \"[00FF00]1[-]\"", 5);
		// and heads the arena's rank list
		Tap("/UIRoot/M3UIArena/M3BoardTab3/tabCheck2");
		RunUntilShown("/UIRoot/M3UIArena/M3TabRank/TeRoll/Scroll-000/namedLabel  \"[FE6038]Gladiator[-]\"", 5);
		lock (server.m_lock)
		{
			Assert.Same(me, server.m_arenas[1][0]);
			Assert.Equal(8, Assert.Single(me.mails).byType);
			Assert.Equal(9, Assert.Single(rival.mails).byType);
		}
	}
}
