using UnityEngine;
using Xunit;

/// <summary>
/// Boss: a boss of the boss table fought by an alliance's member, from the activity list through the boss's
/// channel and the fleet's choice; the ships it destroys are gone from the boss and counted as the member's damage.
/// </summary>
public class BossTests : JobTest
{
	[Fact]
	public void ABossFoughtLosesTheShipsDestroyedToTheFightersDamage()
	{
		GameServerChar me = EnterAsCharacter("Slayer");
		lock (server.m_lock)
		{
			GameServerHorde horde = new GameServerHorde { qwHordeID = server.NewID(), nWorldID = 1, szName = "Hunters", szNick = "HNT" };
			horde.members.Add(new GameServerHorde.Member { ch = me });
			server.m_hordes.Add(horde);
			me.data.qwHordeID91 = horde.qwHordeID;
			me.szHordeName = horde.szName;
			me.AddShips(1, 50);
		}
		LoadAgain();

		GoToActivity(1);
		RunUntilShown("/UIRoot/M3UIBoss/TeRoll/Scroll-000/TeCol", 5);
		Player.Frame();
		Tap("/UIRoot/M3UIBoss/TeRoll/Scroll-000/TeCol");
		RunUntilShown("/UIRoot/M3BossChannel/killedButton", 5);
		Tap("/UIRoot/M3BossChannel/killedButton");

		// the fleet: the first slot, the ships picked from the list
		PickShips("/UIRoot/M3UIDefended/M3TabDefend/TeRoot/root/M3Defend-000/boxCol");
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnAttack");
		AssertFightReplayed();
		// the channel under the fight, asked again, ranks the fighter by its damage
		RunUntilShown("/UIRoot/M3BossChannel/TeRoll/Scroll-000/GE/namedLabel  \"Slayer\"", 5);
		lock (server.m_lock)
		{
			GameServerBoss boss = server.m_bosses[(1L << 32) + 1];
			int lost = 0;
			foreach (EGameSvrCmd.mb_boss_ship s in mb_boss_sp.boss_map[1].sixShip)
				lost += (s.num - boss.left[s.Pos - 1]) * s.nHP;
			Assert.True(lost > 0);
			Assert.Equal(lost, boss.men["Slayer"]);
			Assert.True(me.nBossCDEnd > GameServer.Now());
		}
	}
}
