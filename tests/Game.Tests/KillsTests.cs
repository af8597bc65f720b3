using Xunit;

/// <summary>
/// Kills: the kill records of a campaign level, listed from the level's fleet screen, and one replayed as the
/// server keeps it.
/// </summary>
public class KillsTests : JobTest
{
	[Fact]
	public void ALevelsKillsAreListedAndOneIsReplayed()
	{
		GameServerChar me = EnterAsCharacter("Rookie");
		int level = mb_gamelvl_sp.gamelvl_index_map[1].list[0];	// the first chapter's first level
		lock (server.m_lock)
		{
			// the level won by another character, as the server files its fights
			GameServerChar ace = new GameServerChar(server.NewID(), "Ace", "ace", 1, 2);
			ace.data.byEnergyRT63 = 1;
			server.m_chars.Add(ace);
			cts_combat_start_t req = new cts_combat_start_t { byCombatType2 = (byte)cts_combat_start_t.type.type_pve_gamelvl, qwObjID3 = (ulong)level };
			Combat[] sides = new Combat[12];
			sides[0] = GameServerWorld.Fleet(1, 1, 50, 0, 0);
			GameServerWorld.Enemy(server, ace, req, sides);
			GameServerWorld.Fight(server, ace, req, sides);
			me.data.nGameLvl62 = level - 1;
		}
		LoadAgain();

		Tap("/UIRoot/M3UIGame/storyButton");
		RunUntilShown("/UIRoot/M3Storyline/TeSects/root/M3Chapter-000", 5);
		Tap("/UIRoot/M3Storyline/TeSects/root/M3Chapter-000");
		RunUntilShown("/UIRoot/M3UIChapter/kGamelvlList/root/Point-000/TeCol", 5);
		Tap("/UIRoot/M3UIChapter/kGamelvlList/root/Point-000/TeCol");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/btnKillInfo", 5);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnKillInfo");
		RunUntilShown("/UIRoot/M3UIKill/recent1Kill/Label  \"Ace Lv.1\"", 5);
		Assert.Contains("/UIRoot/M3UIKill/bestKillButton/Label  \"Ace Lv.1\"", Scenes.Show());

		// the record is asked for by its ID alone, and replayed to the check sum the server's fight had
		Tap("/UIRoot/M3UIKill/recent1Kill");
		AssertFightReplayed();
		Assert.Equal("Ace", CombatSCard.A_sideName);
	}
}
