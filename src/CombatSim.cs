/*
 * Runs a seeded turn-based battle between two fleets of up to six units and queues each action as
 * a CombatCmd on CombatSCard.instructs for playback. Start launches the Combat_perf coroutine,
 * which loads units into the static slot arrays aA and aD, applies opening item and cannon
 * debuffs, then loops turns: fleet_inturn picks the actor, check_fleet_inturn its targets,
 * g_attack_turn or g_attack_all resolve hits via g_pvp_turn, and the buff methods add, tick and
 * remove effects. grid_next_turn alternates sides using slot pointers and remaining-actor counts
 * that attacks lower on deaths. All randomness comes from one stream seeded by CombatSCard.nSeed,
 * so call order decides the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

#pragma warning disable 219

using LCF = CombatFleet;

/// <summary>
/// Start drives the simulation; the fleet arrays and the per-turn side pointers below are static
/// and so shared by every instance, while combat_newround belongs to the instance.
/// </summary>
public class CombatSim : MonoBehaviour {

	private const int btwin_a = 	1;
	private const int btwin_d = 	2;

	/// <summary>
	/// Attacker type values read from byType3; check_fleet_inturn compares them for exact equality,
	/// so a value that combines several bits matches no case and yields an empty target list.
	/// </summary>
	private enum btobj {
		obj_none = 		0,
		obj_row = 		1,
		obj_fst =		2,
		obj_col =		4,
		obj_all	=		8,
		obj_bak	= 		128,
	}

	/// <summary>
	/// Indexes into the four-byte aura array that g_fleet_aura fills and g_pvp_turn reads.
	/// </summary>
	private const int btaura_dmg =		0;
	private const int btaura_crit =		1;
	private const int btaura_antidmg =	2;
	private const int btaura_antidmg_hm = 3;
	
	/// <summary>
	/// Acting side; stored in each unit's byBtHand, used as the index into g_hand, and compared
	/// with act throughout the turn loop.
	/// </summary>
	public enum bthand {
		act_a =  1,
		act_d =  2,
	}
	
	/// <summary>
	/// Compared with mb_ship_buff.byObjType: self attaches a buff to the source unit, opp to the
	/// target, and opp_idle marks the extra damage handled in g_check_cmd_buff_extra.
	/// </summary>
	private const int buff_obj_self		= 0;
	private const int buff_obj_opp		= 1;
	private const int buff_obj_opp_idle	= 2;
	/// <summary>
	/// Values of mb_ship_buff.byOP; only the first changes HP, during the turn-end check.
	/// </summary>
	private const int buff_op_oppturnbegin_dot	= 1;
	private const int buff_op_selfturnend_extra	= 2;
	/// <summary>
	/// The check kind passed to g_buff_run chooses which counter advances and which removal rule
	/// applies.
	/// </summary>
	private const int buff_check_attack		= 1;
	private const int buff_check_behit		= 2;
	private const int buff_check_turnend	= 3;
	private const int buff_check_status		= 4;

	/// <summary>
	/// Round counter, reset at the start of Combat_perf, stamped on every queued command and capped
	/// at 40 rounds.
	/// </summary>
	private byte combat_newround = 0;

	public CombatSim () {
	}

	// 战斗过程的简要模拟，在服务器端实施变化过程
	// 方案：模拟-调用（作为赋值初始化），再缓慢迭代过程中动画表演
	// 方案：模拟、同时记录牌谱（发送给动画表演）：不会对CombatSCard产生改写作用

	// bt=combat type
	// at=attack type
	private static byte[,] g_row = new byte[,]{
		{1,4},{2,5},{3,6}
	};
	/// <summary>
	/// Maps slots 1..9 to lane 0..2 for the first index of g_obj; slots 1 and 4 give lane 0, 2 and
	/// 5 lane 1, 3 and 6 lane 2, matching the slot pairs in g_row.
	/// </summary>
	private static byte[] g_pos = new byte[]{
		0,0, 1,2, 0,1,2, 0,1,2
	};
	/// <summary>
	/// Per lane, the order in which enemy slots are searched for a first target: the lane's own
	/// pair first, then the rest; lane 1 searches 2,5,1,4,3,6.
	/// </summary>
	private static byte[,] g_obj = new byte[,]{
		{1,4,2,5,3,6},{2,5,1,4,3,6},{3,6,2,5,1,4}
	};

	/// <summary>
	/// Indexed by the roll result: 0 is the dodge case that zeroes damage, 1 the crit case that
	/// doubles it, 2 a plain hit.
	/// </summary>
	private static string[] g_at = new string[]{"dodge","crit","hit"};

	/// <summary>
	/// Log label tables: g_ship by byType3, g_hand by side, g_buff by buff id 1..5.
	/// </summary>
	private static string[] g_ship = new string[]{"*","1-zl","2-qt","*","3-xy","*","*","*","4-hm"};
	private static string[] g_hand = new string[]{string.Empty,"side-a","side-d"};
	private static string[] g_buff = new string[]{string.Empty,"pohuai","pojia","emp","ranshao","air",string.Empty};

	// bt 0.zl 1.qt 2.xy 4.hm 8.any 128.bak
	private static string footer_ship(byte byType) {
		// Type 128 lies outside g_ship and gets its own label; every other type must be below 9 to
		// index the table.
		const byte bak = 128;
		if(byType == bak)
		return "8-mech";
		return g_ship[byType];
	}

	/// <summary>
	/// Type multiplier table indexed [attacker][defender] by ShipData.getShipPro; g_pvp_turn
	/// multiplies damage by 1 plus the entry, so [1][4] gives ×1.25 and [1][2] gives ×0.75, while
	/// rows 0 and 5 to 7 leave damage unchanged.
	/// </summary>
	private static float[][] g_repress = new float[][]{
		new float[]{0,0,0,0,0,0,0,0,0},
		new float[]{0,0,-0.25f,0,0.25f,0,0,0,-0.2f},
		new float[]{0,0.25f,0,0,-0.25f,0,0,0,0.2f},
		new float[]{0,0,0.25f,0,-0.25f,0,0,0,0.2f},
		new float[]{0,-0.25f,0,0.25f,0,0,0,0,-0.2f},
		new float[]{0,0,0,0,0,0,0,0,0},
		new float[]{0,0,0,0,0,0,0,0,0},
		new float[]{0,0,0,0,0,0,0,0,0},
		new float[]{0,0.2f,-0.2f,-0.2f,0.2f,0,0,0,0},
	};

	/// <summary>
	/// Ids above 5 log as empty instead of indexing past the table.
	/// </summary>
	private static string footer_buff(int byType) {
		if(byType > 5)
		return string.Empty;
		return g_buff[byType];
	}

	// Use this for initialization
	void Start () {
		// The simulation runs only when side A has units; the finished flag and round are reset
		// before the coroutine starts.
		if(CombatSCard.byNumA > 0) {
			CombatSCard.combat_allover = false;
			CombatSCard.byRound = 0;
			// Stopping earlier coroutines keeps a previous run from still writing into the shared
			// static arrays.
			StopAllCoroutines();
			
			// Coroutine
			StartCoroutine("Combat_perf");
		}
	}
	
	/// <summary>
	/// Set by Combat_perf at the start of every turn to the acting and opposing sides; g_pvp_turn
	/// reads their auras and g_check_cmd_buff_extra damages units of g_D_lcf.
	/// </summary>
	private static LCF[] g_A_lcf = new LCF[0];
	private static LCF[] g_D_lcf = new LCF[0];

	/// <summary>
	/// Seven entries so slot numbers 1..6 index directly; the loops never read entry 0.
	/// </summary>
	private static LCF[] aA = new LCF[7];
	private static LCF[] aD = new LCF[7];

	/// <summary>
	/// Finds the next living unit at or after slot s, wrapping back to slot 1; s may be 7 after the
	/// last slot acted, which skips the first loop. With s=5 and slots 5 and 6 dead, slots 1..4 are
	/// searched. Returns null only when the whole side is dead, and Combat_perf checks check_grid
	/// before it uses the result.
	/// </summary>
	private static LCF fleet_inturn(LCF[] af, int s) {
		for(int i = s; i <= 6; i++) {
			if(af[i].d1.nLife6 > 0) {
				return af[i];
			}
		}
		for(int i = 1; i < s; i++) {
			if(af[i].d1.nLife6 > 0) {
				return af[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// The buff's byObjType picks the receiver (self gives the source a1cf, opp the target d1cf);
	/// any other type, or an id already on the receiver, returns -1 and changes nothing. Each
	/// effect is stored on the new record and also summed into the receiver's totals so g_buff_del
	/// can subtract exactly what was added. When the source has an override buff id (wBuffID17),
	/// its nBuffData18 replaces every table magnitude.
	/// </summary>
	private static int g_buff_add(LCF a1cf, LCF d1cf, int nBuffID, ushort wTurnBegin, int nData) {
		mb_ship_buff tb = M3CC_SHIP_AP.get_ship_buff(nBuffID);
		LCF cf = null;
		switch(tb.byObjType) {
		case buff_obj_self: cf = a1cf; break;
		case buff_obj_opp: cf = d1cf; break;
		}
		if(cf == null) {
			return -1;
		}
		for(int i = cf.uBuffs.Count, j = 0; j < i; j++) {
				CombatBuff b = cf.uBuffs[j];
				if(b.nBuffID == nBuffID) {
					var msg = string.Format("buff_add:{0},{1},existed",cf.d1.bySlot4,nBuffID);
					g_print(msg);
					return -1;
				}
		}
		{
			CombatBuff b = new CombatBuff();
			b.nBuffID = nBuffID;
			b.wTurnBegin = wTurnBegin;
			// Per-turn damage is a percent of nData, which callers pass as the hit's damage: nData
			// 400 with byDotPct 10 gives 40 each turn-end check.
			if(tb.byDotPct != 0) {
				// HP - 原始属性 x Buff值
				if(a1cf == null || a1cf.d1.wBuffID17 == 0) {
					b.nData = (int)(nData * (tb.byDotPct * 0.01f));
				} else {
					b.nData = (int)(nData * (a1cf.d1.nBuffData18 * 0.01f));
				}
			}
			cf.uBuffs.Add(b);
		}
		// Sign-preserving sbyte casts; the percent totals are added here and removed in
		// g_buff_del.
		if(tb.byDmgPct != 0) {
			if(a1cf == null || a1cf.d1.wBuffID17 == 0) {
				cf.uBuffs[cf.uBuffs.Count - 1].byDmgPct = (sbyte)tb.byDmgPct;
			} else {
				cf.uBuffs[cf.uBuffs.Count - 1].byDmgPct = (sbyte)a1cf.d1.nBuffData18;
			}
			cf.byDmgPct += cf.uBuffs[cf.uBuffs.Count - 1].byDmgPct;
		}
		if(tb.byAntiDmgPct != 0) {
			if(a1cf == null || a1cf.d1.wBuffID17 == 0) {
				cf.uBuffs[cf.uBuffs.Count - 1].byAntiDmgPct = (sbyte)tb.byAntiDmgPct;
			} else {
				cf.uBuffs[cf.uBuffs.Count - 1].byAntiDmgPct = (sbyte)a1cf.d1.nBuffData18;
			}
			cf.byAntiDmgPct += cf.uBuffs[cf.uBuffs.Count - 1].byAntiDmgPct;
		}
		// Status bits are OR-ed into the unit, which makes check_fleet_frozen report it unable to
		// act.
		if(tb.nStatus != 0) {
			if(a1cf == null || a1cf.d1.wBuffID17 == 0) {
				cf.uBuffs[cf.uBuffs.Count - 1].nStatus = tb.nStatus;
			} else {
				cf.uBuffs[cf.uBuffs.Count - 1].nStatus = a1cf.d1.nBuffData18;
			}
			cf.nStatus |= cf.uBuffs[cf.uBuffs.Count - 1].nStatus;
		}
		{
			// byLifePct scales current HP (1000 HP with -20 becomes 800); byLifePctOut adds a
			// percent of nData (nData 500 at 10 adds 50). HP is floored at 0, not capped at
			// nLifeInit.
			int phss = cf.d1.nLife6;
			if(tb.byLifePct != 0) {
				if(a1cf == null || a1cf.d1.wBuffID17 == 0) {
					cf.d1.nLife6 = (int)((float)phss * (100 + tb.byLifePct) / 100f);
				} else {
					cf.d1.nLife6 = (int)((float)phss * (100 + a1cf.d1.nBuffData18) / 100f);
				}
			}
			if(tb.byLifePctOut != 0) {
				cf.d1.nLife6 += (int)((float)nData * tb.byLifePctOut / 100f);
			}
			if(cf.d1.nLife6 < 0) {
				cf.d1.nLife6 = 0;
			}
		}
		{
			var msg = string.Format("buff_add:{0},{1},{2},{3},{4},{5}",cf.d1.bySlot4,nBuffID,cf.uBuffs[cf.uBuffs.Count - 1].nData
			,cf.byDmgPct,cf.byAntiDmgPct,cf.nStatus);
			g_print(msg);
		}
		return 0;
	}

	/// <summary>
	/// Queues a bare command carrying only the code, item id, wait and round; used to announce item
	/// and cannon effects before their buff commands.
	/// </summary>
	private void g_check_cmd_prop_double(int bt, int propID, int ms) {

		CombatCmd newcmd = new CombatCmd();
		newcmd.byBt = (byte)bt;
		newcmd.wPropID = propID;
		
		newcmd.wait_ms = ms;
		
		newcmd.newround = combat_newround;
		
		CombatSCard.instructs.Enqueue(newcmd);

	}
	
	/// <summary>
	/// Applies a buff to every living unit of one side with no source, so table magnitudes are used
	/// and, because the unit is passed as the target, only opp-type buffs attach. When HP changed,
	/// attack and count are rescaled, then each unit gets a command with a buff-add entry and HP
	/// totals; a single wait command closes the batch.
	/// </summary>
	private int g_buff_add_all(LCF[] lcf, int nBuffID, int propID, int btDmg, int act, ushort wTurnBegin, int nData) {

		for(int i = 1; i <= 6; i++) {
			LCF cf = lcf[i];
			if(cf.d1.nLife6 <= 0) {
				continue;
			}

			int phss = cf.d1.nLife6;
			// The same nData goes to every unit, e.g. the averaged defender attack for the cannon.
			g_buff_add(null,cf,nBuffID,wTurnBegin,nData);
			int set = phss - cf.d1.nLife6;
			if(set != 0) {
				// Attack and count follow the HP ratio, rounded up: init HP 1000, HP 800, init
				// attack 250 and init count 13 give attack 200 and count 11.
				float r = (float)cf.d1.nLife6/cf.nLifeInit;
				cf.d1.nAttack5 = (uint)Mathf.CeilToInt(r*cf.nAttackInit);
				cf.d1.wNum2 = (ushort)Mathf.CeilToInt(r*cf.d1.wNumInit13);
			}

			CombatCmd newcmd = g_check_cmd_prop(btDmg,propID,act,cf,0);
			g_check_cmd_buff_btd1_add(newcmd,10,nBuffID);
			if(newcmd != null) {
				g_check_cmd_buff_dmg(newcmd,cf,set);
				g_check_cmd_HP(ref newcmd,aA,aD);
			}
		}
		// One wait after all units so playback pauses once per batch.
		g_check_cmd_wait(3,M3CC_zd.SleepPerTurn);
		return 0;
	}

	/// <summary>
	/// Reverses only the totals this buff added; removal from the list is left to g_buff_run, which
	/// collects records in uBuffs_Del and deletes them after iterating.
	/// </summary>
	private static int g_buff_del(LCF cf, mb_ship_buff tb, CombatBuff b) {

		cf.byDmgPct -= b.byDmgPct;
		cf.byAntiDmgPct -= b.byAntiDmgPct;
		// Clears every bit the buff carried from the unit's status.
		cf.nStatus &= ~b.nStatus;
		{
			var msg = string.Format("buff_del:{0},{1},{2},{3},{4},{5}",cf.d1.bySlot4,b.nBuffID,b.nData
			,cf.byDmgPct,cf.byAntiDmgPct,cf.nStatus);
			g_print(msg);
		}
		return 0;
	}

	/// <summary>
	/// Advances one counter per buff for the given check and removes the buff when it reaches its
	/// table limit. uBuffs_Del is rebuilt on every call and read by the delete-command helpers
	/// afterwards, so they must be called before the next g_buff_run on the same unit.
	/// </summary>
	private int g_buff_run(LCF cf, int check, int act, ushort wTurn)
	{
		// Deletions are collected rather than made in the loop so the list being iterated does not
		// change.
		cf.uBuffs_Del.Clear();
		for(int i = cf.uBuffs.Count, j = 0; j < i; j++) {
			CombatBuff b = cf.uBuffs[j];
			mb_ship_buff tb = M3CC_SHIP_AP.get_ship_buff(b.nBuffID);
			// Buffs with a turn limit wait until the total turn reaches wTurnBegin; applied at
			// turn 5 with start 6, they first count at turn 6.
			if(tb.byKeepTurn > 0 && wTurn < b.wTurnBegin) // 推迟
				continue;
			switch(check) {
			case buff_check_attack:
				b.byAttackNum++;
				if( tb.byDelAttack > 0 && b.byAttackNum >= tb.byDelAttack) {
					g_buff_del(cf,tb,b);
					cf.uBuffs_Del.Add(b);
				}
				break;
			case buff_check_behit:
				b.byBehitNum++;
				if( tb.byDelBehit > 0 && b.byBehitNum >= tb.byDelBehit) {
					g_buff_del(cf,tb,b);
					cf.uBuffs_Del.Add(b);
				}
				break;
			// Damage over time subtracts nData here; the caller measures the HP drop and emits its
			// command.
			case buff_check_turnend:
				switch(tb.byOP) {
				case buff_op_oppturnbegin_dot:
					cf.d1.nLife6 -= b.nData;
					break;
				case buff_op_selfturnend_extra:
					break;
				}
				b.byTurnNum++;
				if( tb.byKeepTurn > 0 && b.byTurnNum >= tb.byKeepTurn) { // 留存回合数到期则删除
					g_buff_del(cf,tb,b);
					cf.uBuffs_Del.Add(b);
				}
				break;
			// Removes any buff whose status bits are set on the unit, which clears the status so
			// the unit can act on a later turn.
			case buff_check_status:
				if((cf.nStatus & tb.nStatus) > 0) {
					g_buff_del(cf,tb,b);
					cf.uBuffs_Del.Add(b);
				}
				break;
			}
		}
		// Deletions happen only after the loop so indices stay valid while iterating.
		for(int i = cf.uBuffs_Del.Count, j = 0; j < i; j++) {
			cf.uBuffs.Remove(cf.uBuffs_Del[j]);
		}
		return 0;
	}

	/// <summary>
	/// Runs a buff check on every living unit of one side and emits a command per unit that lost HP
	/// or buffs. Damage over time is handled like a hit: checksum, death bookkeeping and stat
	/// rescaling. Combat_perf passes the opposing side, so when act is side A the units here belong
	/// to side D.
	/// </summary>
	private int g_buff_run_all(LCF[] lcf, int check, int act, int as1, ref int an ,int ds1 ,ref int dn)
	{
		for(int i = 1; i < 7; i++) {
			LCF cf = lcf[i];
			if(cf.d1.nLife6 <= 0) {
				continue;
			}

			int phss = cf.d1.nLife6;
			g_buff_run(cf,check,act,CombatSCard.combat_wTotalTurn);
			int set = phss - cf.d1.nLife6;
			CombatCmd newcmd = null;
			// One command carries both the HP loss and the removal entries.
			if(set > 0 || cf.uBuffs_Del.Count > 0) { // 持续伤害
				newcmd = g_check_cmd_buff_op(13,act,cf,0);
				g_check_cmd_buff_btd1_del(newcmd,11,cf);
			}
			if(set <= 0) // 持续伤害
				continue;
			// Assigned, not summed: only the last damage event of the battle reaches the checksum
			// comparison.
			CombatSCard.combat_nCheckSum = set;
			{
				var msg = string.Format("dot, pos:{0}, val:{1}",cf.d1.bySlot4,set);
				g_print(msg);
			}
			// 死亡
			if(cf.d1.nLife6 <= 0) {
				// A dead unit lowers its side's remaining-actor count only if it had not yet acted
				// this round; with ds1 at 3, a death in slot 5 lowers dn, one in slot 2 does not.
				cf.d1.nLife6 = 0;
				if(act == (int)bthand.act_a) {
					if(cf.d1.bySlot4 >= ds1) {
						dn--;
					}
				} else {
					if(cf.d1.bySlot4 >= as1) {
						an--;
					}
				}
			}

			// Same HP-ratio rescaling as after a direct hit.
			float r = (float)cf.d1.nLife6/cf.nLifeInit;
			cf.d1.nAttack5 = (uint)Mathf.CeilToInt(r*cf.nAttackInit);
			cf.d1.wNum2 = (ushort)Mathf.CeilToInt(r*cf.d1.wNumInit13);

			{
				var msg = string.Format("attack:{0}, num:{1}",cf.d1.nAttack5,cf.d1.wNum2);
				g_print(msg);
			}

			if(newcmd != null) {
				g_check_cmd_buff_dmg(newcmd,cf,set);
				g_check_cmd_HP(ref newcmd,aA,aD);
			}
		}
		return 0;
	}

	// 检查存活数
	private static int check_grid(LCF[] af) {
		// Counts living units in slots 1..6; zero means that side has lost.
		int num = 0;
		for(int i = 1; i <= 6; i++) {
			LCF cf = af[i];
			if(cf.d1.nLife6 > 0) {
				num++;
			}
		}
		return num;
	}



	/// <summary>
	/// Returns 1 only when the unit is alive and carries no status bits; 0 sends Combat_perf to the
	/// status branch instead of an attack.
	/// </summary>
	private static int check_fleet_frozen(LCF cf) {
		if((cf.d1.nLife6 > 0) && (cf.nStatus == 0)) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// First living unit in the lane's search order from g_obj, or null when all six are dead.
	/// </summary>
	private static LCF check_fleet0(int line, LCF[] lcf) {
		for(int i = 0; i < 6; i++) {
			byte bindex = g_obj[line,i];
			var cf = lcf[bindex];
			if(cf.d1.nLife6 > 0) {
				return cf;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds the target list for the attacker's type. Every living opponent is first marked
	/// byExtra = 1; attackers clear the mark on each unit they target, so g_check_cmd_buff_extra
	/// later reaches only units left untargeted this turn.
	/// </summary>
	private static ArrayList check_fleet_inturn(LCF a1cf, LCF[] p) {

		for(int i = 1; i <= 6; i++) {
			var cf = p[i];
			if(cf.d1.nLife6 > 0) {
				cf.byExtra = 1;
			}
		}
		ArrayList inturn = new ArrayList();
		// Row takes the first living unit of each slot pair in g_row order, so at most three
		// targets.
		switch(a1cf.d1.byType3) {
			case (byte)btobj.obj_row:
			for(int i = 0; i < 3; i++) {
				for(int j = 0; j < 2; j++) {
					var cf = p[g_row[i,j]];
					if(cf.d1.nLife6 > 0) {
						inturn.Add(cf);
						break;
					}
				}
			}
			break;
			// Single target from the attacker's lane search.
			case (byte)btobj.obj_fst:
			int line = g_pos[a1cf.d1.bySlot4];
			var cf1 = check_fleet0(line,p);
			if(cf1 != null) {
				inturn.Add(cf1);
			}
			break;

			// Lane target plus the unit paired behind it if that one lives; a lane target in slots
			// 4..6 adds nobody, e.g. slot 2 dead and 5 alive gives only slot 5.
			case (byte)btobj.obj_col:
			int line4 = g_pos[a1cf.d1.bySlot4];
			var cf4 = check_fleet0(line4,p);
			if(cf4 != null) {
				inturn.Add(cf4);
				 	LCF cf2 = null;
					switch(cf4.d1.bySlot4){
					case 1: cf2 = p[4];break;
					case 2: cf2 = p[5];break;
					case 3: cf2 = p[6];break;
					}
					if(cf2 != null && cf2.d1.nLife6  > 0) {
						inturn.Add(cf2);
					}
			}
			break;

			// Every living opponent.
			case (byte)btobj.obj_all:
			for(int i = 1; i < 7; i++) {
				var cf = p[i];
				if(cf.d1.nLife6 > 0) {
					inturn.Add(cf);
				}
			}
			break;

			// Like row but checks the second slot of each pair first (4 before 1).
			case (byte)btobj.obj_bak:
			for(int i = 0; i < 3; i++) {
				for(int j = 1; j >= 0; j--) {
					var cf = p[g_row[i,j]];
					if(cf.d1.nLife6 > 0) {
						inturn.Add(cf);
						break;
					}
				}
			}
			break;
		}
		return inturn;
	}

	/// <summary>
	/// For each aura kind keeps the largest value among living units with wShipID1 of 10080 or
	/// less; the array is zeroed first so earlier turns leave nothing behind.
	/// </summary>
	private static void g_fleet_aura(LCF[] alcf, ref byte[] aura) {
		aura[0] = aura[1] = aura[2] = aura[3] = 0;
		for(int i = 1; i < 7; i++) {
			var cf = alcf[i];
			if(cf.d1.nLife6 <= 0) {
				continue;
			}
			// Units with a wShipID1 above 10080 add no aura.
			if(cf.d1.wShipID1 > 10080) {
				continue;
			}
			int nSID = cf.d1.wShipID1;
			int byDmg = M3CC_SHIP_AP.AP_aura_dmg(nSID);
			int byCrit = M3CC_SHIP_AP.AP_aura_crit(nSID);
			int byAntiDmg = M3CC_SHIP_AP.AP_aura_antidmg(nSID);
			int byAntiDmgHm = M3CC_SHIP_AP.AP_aura_antidmg_hm(nSID);
			if(aura[btaura_dmg] < byDmg) aura[btaura_dmg] = (byte)byDmg;
			if(aura[btaura_crit] < byCrit) aura[btaura_crit] = (byte)byCrit;
			if(aura[btaura_antidmg] < byAntiDmg) aura[btaura_antidmg] = (byte)byAntiDmg;
			if(aura[btaura_antidmg_hm] < byAntiDmgHm) aura[btaura_antidmg_hm] = (byte)byAntiDmgHm;
		}
	}
	
	/// <summary>
	/// Computes one hit from attacker to defender and returns the roll (0, 1 or 2) and integer
	/// damage. Draws two random numbers in fixed order, so it shifts the stream for everything
	/// after it. It reads auras from g_A_lcf and g_D_lcf, which must already be set to the acting
	/// and opposing sides.
	/// </summary>
	private static void g_pvp_turn(out int byRst, out int fini_val, LCF acf, LCF dcf) {
	
		float fin_valf = 0;
		float a_val = 0;
		float d_val = 0;
		// Base damage is the attacker's current attack; defense stays 0.
		a_val = acf.d1.nAttack5;
		fin_valf = a_val - d_val;
		int pa = ShipData.getShipPro(acf.d1.byType3);
		int pd = ShipData.getShipPro(dcf.d1.byType3);
		// attack 1000 with a +0.25 entry becomes 1250.
		fin_valf *= (1+g_repress[pa][pd]);

		{
			var msg = string.Format("fin_valf(%3)-0:{0}",fin_valf);
			g_print(msg);
		}

		int nRand;
		// nrate 1..600 shifts damage by (nrate-300)/10000, about ±3%: 1250 with nrate 450 becomes
		// 1268.75.
		int nrate = xd_rand.g_rand(1,300 + 300);
		nRand = nrate;
		{
			var msg = string.Format("%3,rand:{0},a_val:{1},d_val:{2}",nRand,a_val,d_val);
			g_print(msg);
		}
		fin_valf += fin_valf * ((nrate - 300)/10000f);
		{
			var msg = string.Format("fin_valf(%3)-1:{0}",fin_valf);
			g_print(msg);
		}
		// Non-positive damage is lifted to 1 before the roll.
		fin_valf = (fin_valf <= 0) ? 1 : fin_valf;

		byte [] a = new byte[4];
		byte [] d = new byte[4];
		// Auras are recomputed from both sides' living units on every hit.
		g_fleet_aura(g_A_lcf,ref a);
		g_fleet_aura(g_D_lcf,ref d);

		AttackTable at = new AttackTable();
		at.Clear();
		// Dodge chance is defender dodge minus attacker hit; crit chance is attacker crit plus
		// crit aura minus defender resist, each floored at 0 and given as fractions.
		float mfh = dcf.d1.byDodge8*0.01f - acf.d1.byHit7*0.01f;
		if(mfh < 0) mfh = 0; // 反闪为零
		float bjh = (acf.d1.byCrit9 + a[btaura_crit])*0.01f - dcf.d1.byResist10*0.01f;
		if(bjh < 0) bjh = 0; // 抗暴时为零
		at.Push(mfh);
		at.Push(bjh);
		int ind = 0;
		// ind is filled by the draw and only logged.
		byRst = at.Roll(xd_rand.g_rand_10kf(ref ind));

		// A dodge leaves 0, but a nonzero cmh below lifts it to 1; callers ignore fini_val when
		// the roll is 0.
		switch(byRst) {
		case 0: fin_valf = 0; break; // 闪避
		case 1: fin_valf *= 2; break; // 暴击
		case 2: break; // 命中
		}

		// Area attackers meet the larger of the two anti-damage auras.
		byte antid_aura = d[btaura_antidmg];
		if(acf.d1.byType3 == (byte)btobj.obj_all && d[btaura_antidmg]<d[btaura_antidmg_hm])
			antid_aura = d[btaura_antidmg_hm];
		float cmh = (acf.d1.byDmg11 + a[btaura_dmg])*0.01f - (dcf.d1.byAntiDmg12 + antid_aura)*0.01f;

		// cmh is a net percent: damage 10 plus aura 5 against anti 8 plus aura 2 gives 0.05, so
		// ×1.05, then floored at 1.
		if(cmh != 0) {
			fin_valf *= (1+cmh);
			fin_valf = (fin_valf <= 0) ? 1 : fin_valf;
			{
				var msg = string.Format("antidmg:{0},{1}",cmh,fin_valf);
				g_print(msg);
			}
		}
		// Buff totals apply last: attacker +10 against defender 0 gives ×1.10; the result is
		// rounded up.
		fin_valf *= (1+(acf.byDmgPct - dcf.byAntiDmgPct)/100f);
		fini_val = Mathf.CeilToInt(fin_valf);
		{
			var msg = string.Format("byDmg,rand:{0},{1},{2}",ind,fin_valf,fini_val);
			g_print(msg);
		}
	}

	/// <summary>
	/// After a turn the acting side's remaining count drops and its slot pointer moves past the
	/// unit that acted. Control passes to the other side if it still has actors; if not, and this
	/// side is also done, a new round starts with the first mover; otherwise the same side acts
	/// again. With A acting from slot 2, an 3 and dn 0: an becomes 2, as1 becomes 3, and A acts
	/// next.
	/// </summary>
	private static void grid_next_turn(int act1, ref int act, LCF af, ref int as1, ref int an ,ref int ds1 ,ref int dn, ref int newround) {
		if(act == (int)bthand.act_a) {
			an--;
			as1 = af.d1.bySlot4;
			as1++;
			if(dn > 0) {
				act = (int)bthand.act_d;
			} else if(an == 0) {
				act = act1;
				newround = 1;
			}
		} else {
			dn--;
			ds1 = af.d1.bySlot4;
			ds1++;
			if(an > 0) {
				act = (int)bthand.act_a;
			} else if(dn == 0) {
				act = act1;
				newround = 1;
			}
		}
	}


	private static void g_debug_grid(LCF[] af, LCF[] df) {
		g_print("attack:");
		for(int i = 1; i < 7; i++) {
			LCF cf = af[i];
			if(cf.d1.nLife6 <= 0) {
				continue;
			}
			string msg = string.Format("byShip:{0},byPos:{1},byStatus:{2},HP:{3}  "
				,footer_ship(cf.d1.byType3)
				,cf.d1.bySlot4
				,cf.nStatus
				,cf.d1.nLife6
				);
			g_print(msg);
		}
		g_print("defense:");
		for(int i = 1; i < 7; i++) {
			LCF cf = df[i];
			if(cf.d1.nLife6 <= 0) {
				continue;
			}
			string msg = string.Format("byShip:{0},byPos:{1},byStatus:{2},HP:{3}  "
				,footer_ship(cf.d1.byType3)
				,cf.d1.bySlot4
				,cf.nStatus
				,cf.d1.nLife6
				);
			g_print(msg);
		}
	}

	/// <summary>
	/// Empty body, so trace messages are discarded even though their strings are still built.
	/// </summary>
	private static void g_print(string s) {
	}

	/// <summary>
	/// Only the result and checksum lines reach the console.
	/// </summary>
	private static void g_print_console(string s) {
		M3Debuger.Log(s);
	}

	public static void Dump() {
	}

	// 战斗流程（正式用途）：
	/*
	客户端传给服务器战斗小单元属性
	服务器战斗
	客户端获取战斗脚本和结果，开始战斗表演
	*/
	// bt=combat type
	// act=combat hand
	// byLife6==0 for invalid unit
	// 参战角色confirm: wSkinID & byLevel & wShipID

	private IEnumerator Combat_perf() {

		// Seeding precedes every draw; adding or removing any draw anywhere changes the whole
		// battle and the final checksum.
		int combat_nSeed = CombatSCard.nSeed;
		g_print(string.Format("perf, srand seed:{0}",(uint)combat_nSeed));
		xd_rand.g_srand((uint)combat_nSeed);

		CombatSCard.combat_nCheckSum = 0;
		CombatSCard.combat_wTotalTurn = 0;
		// Every slot gets a fresh record for both sides, so loops over slots 1..6 never meet a
		// null array entry.
		for(byte i = 0; i < 7; i++) {	// 战场格子数
			aA[i] = new LCF();
			aA[i].byBtHand = (byte)bthand.act_a;
			aD[i] = new LCF();
			aD[i].byBtHand = (byte)bthand.act_d;
		}

		// trans the combat property data
		int A_side_Health = 0;
		int D_side_Health = 0;

		int tc1 = 0;

		// sFleets holds side A units first, then side D; tc1 runs across both. A later unit with
		// the same slot replaces the earlier one in the array, though both count in the health
		// total.
		for(byte i = 0; i < CombatSCard.byNumA; i++) {
			Combat s = (Combat)(CombatSCard.sFleets[tc1]);
			aA[s.bySlot4].d1 = s;
			// The starting count, HP and attack are the bases for every later HP-ratio rescaling.
			aA[s.bySlot4].d1.wNum2 = s.wNumInit13; // reset for playerA not calc recently
			aA[s.bySlot4].nLifeInit = s.nLife6;
			aA[s.bySlot4].nAttackInit = s.nAttack5;
			A_side_Health += s.nLife6;
			tc1++;
		}

		for(byte i = 0; i < CombatSCard.byNumD; i++) {
			Combat s = (Combat)(CombatSCard.sFleets[tc1]);
			aD[s.bySlot4].d1 = s;
			aD[s.bySlot4].d1.wNum2 = s.wNumInit13;
			aD[s.bySlot4].nLifeInit = s.nLife6;
			aD[s.bySlot4].nAttackInit = s.nAttack5;
			D_side_Health += s.nLife6;
			tc1++;
		}

		CombatSCard.combat_A_side_Health = A_side_Health;
		CombatSCard.combat_D_side_Health = D_side_Health;

		// act1 remembers the first mover so each new round starts with the same side.
		int act = (int)bthand.act_a;
		int act1 = act;
		if(CombatSCard.byXianShou == 1) {
			act = (int)bthand.act_a;
			act1 = act;
		} else {
			act = (int)bthand.act_d;
			act1 = act;
		}
		// Placeholders: newround = 1 makes the first pass recount an and dn and reset both
		// pointers to 1.
		int as1 = 1;
		int an = 1;
		int ds1 = 1;
		int dn = 1;

		int newround = 1;

		int win = 0;
		
		bool bDouble = false; // bDouble & byDoubleOnce: double once every turn
		bool byDoubleOnce = false;
		
		ArrayList lcf = null; // used as array
		
		combat_newround = 0;

		// 公共道具技能
		{
			// Up to two item ids; each one with a debuff rolls 1..100 against byProb and on
			// success applies it to all living side-D units, starting next turn.
			int [] IDs_prop = CombatSCard.wUseItem7;
			for(int i = 0; i < 2; i++) // byProp7
			{
				if(IDs_prop[i] <= 0) continue;
				mb_ship_skill ss = M3CC_SHIP_AP.get_ship_skill(IDs_prop[i]);
				if(ss == null || ss.nDEBUFF == 0) continue; // 持续间断伤害
				{
					// This roll is taken only for items that have a debuff, and it consumes the
					// shared stream.
					byte byBuffProb = (byte)xd_rand.g_rand(1,100);
					if(byBuffProb <= ss.byProb) // 控制或定义buff
					{
						int btPropDmg = 7;
						g_check_cmd_prop_double(9,IDs_prop[i],500);
						g_buff_add_all(aD,ss.nDEBUFF,IDs_prop[i],btPropDmg,act,
						(ushort)(CombatSCard.combat_wTotalTurn + 1),0);					
					}
				}
			}
		}

		// The cannon buff hits all of side A with nData set to the rounded-up average attack of
		// living, status-free side-D units: attacks 300 and 500 give 400; with none qualifying it
		// stays 0.
		if(CombatSCard.byCannon11 > 0) {
			int byBuffID = mb_fortress.GetCannonBuff(CombatSCard.byCannon11);
			if(byBuffID > 0) {

                int nDefAtk = 0;
                int nDefNum = 0;
                for (int j = 1; j <= 6; j++)
                {
                    if (aD[j].d1.nLife6 <= 0 || aD[j].nStatus > 0)
                        continue;
                    nDefAtk += (int)aD[j].d1.nAttack5;
                    nDefNum++;
                }

                if (nDefNum > 0)
                    nDefAtk = Mathf.CeilToInt((float)nDefAtk / (float)nDefNum);
                {
                    int btCannonDmg = 15;
                    g_check_cmd_prop_double(16, CombatSCard.byCannon11, 500);
                    g_buff_add_all(aA, byBuffID, 0, btCannonDmg, (int)act, (ushort)(CombatSCard.combat_wTotalTurn + 1), nDefAtk);
                }

            }
		}

		// One iteration per acting turn; it ends on a wipe or the round cap.
		for(;;) {
			bDouble = false;
			byDoubleOnce = false;
			g_debug_grid(aA,aD);
			int cs1 = 0;
			LCF[] turna1; // relative to act
			LCF[] turnp1;
			// turna1 is the acting side, turnp1 its opponent, and cs1 the slot to search from.
			if(act == (int)bthand.act_a) {
				turna1 = aA;
				turnp1 = aD;
				cs1 = as1;
			} else {
				turna1 = aD;
				turnp1 = aA;
				cs1 = ds1;
			}
			{
				var come = string.Format("byAct,turn:{0}",act);
				g_print(come);
			}
			// Must be set before any hit so g_pvp_turn reads auras from the right sides.
			g_A_lcf = turna1;
			g_D_lcf = turnp1;
			// an always counts side A and dn side D, whichever side moves first.
			if(newround == 1) {
				as1 = ds1 = 1;
				if(act1 == (int)bthand.act_a) {
					an = check_grid(turna1);
					dn = check_grid(turnp1);
				} else {
					an = check_grid(turnp1);
					dn = check_grid(turna1);
				}
				newround = 0;
				// After 40 rounds the battle ends with win 2, the same code as a side-D victory.
				if(combat_newround >= 40) {
					win = 2;
					break;
				}
				combat_newround++;
				CombatSCard.byRound = combat_newround;
				g_print("combat_newround:" + combat_newround);
			}
			// May be null when the acting side is dead; the check_grid test below ends the battle
			// first in that case.
			LCF a1cf = fleet_inturn(turna1,cs1);
			CombatSCard.combat_wTotalTurn++;

			// remove 2
			int RST;
			// The acting side may already be wiped out, e.g. by damage over time; the other side
			// then wins.
			RST = check_grid(turna1);
			if(RST == 0) {
				if(act == (int)bthand.act_a) {
					win = 2;
				} else {
					win = 1;
				}
				break;
			}

			bool bOver = false;
			bool bAgain;
			// Repeats only after a successful double-attack roll: continue in a do-while jumps to
			// the bAgain test, so the second pass skips the first pass's turn-end tick.
			do {
				bAgain = false;
				RST = check_grid(turnp1);
				if(RST == 0) {
					if(act == (int)bthand.act_a) {
						win = 1;
					} else {
						win = 2;
					}
					bOver = true;
					break;
				}

				// check ganrao & frozen
				RST = check_fleet_frozen(a1cf);
				// Dead or status-bound units do not attack: status buffs are removed and, if the
				// unit is alive, an interference command is queued; the opponent's turn-end tick
				// does not run in this branch.
				if(RST == 0) {
					g_buff_run(a1cf,buff_check_status,(int)act,CombatSCard.combat_wTotalTurn);
					if(a1cf.uBuffs_Del.Count > 0) {
						CombatCmd newcmd = g_check_cmd_buff_op(14,(int)act,a1cf,0);
						g_check_cmd_buff_bta1_del(newcmd,11,a1cf);
					}
					if(a1cf.d1.nLife6 > 0) {
						g_print("ganrao==>");
						g_check_cmd_bta1_ganrao(8,(int)act,a1cf,500);
					}
				} else {
					// Targets are rebuilt on each pass, so a repeat attack aims at the current
					// survivors.
					lcf = check_fleet_inturn(a1cf,turnp1);
					// True only on the repeat pass, so the double command precedes the second
					// attack.
					if(byDoubleOnce) {
						byDoubleOnce = false;
						g_print("double =>");
						g_check_cmd_bta1_double(5,(int)act,a1cf,500);
					}
					// Area attackers use the fixed six-emission path; all others use the list
					// path.
					if(a1cf.d1.byType3 == (byte)btobj.obj_all) {
						g_attack_all(lcf,act,ref dn,ref an,ds1,as1,a1cf);
					} else {
						g_attack_turn(lcf,(int)act,ref dn,ref an,ds1,as1,a1cf);
					}
					lcf.Clear();
					// At most one roll per turn: byDoubleAttack14 of 30 with a roll of 25 grants a
					// second attack, 31 does not; the repeat pass cannot roll again because
					// bDouble stays true.
					if(!bDouble) {
						bDouble = true;
						byte byDouble = (byte)xd_rand.g_rand(1,100);
						if(byDouble <= a1cf.d1.byDoubleAttack14) {
							byDoubleOnce = true;
							bAgain = true;
							continue;
						}
					}

					// debuff expire 统一删除
					g_buff_run_all(turnp1,buff_check_turnend,(int)act,as1,ref an,ds1,ref dn);

					// remove 2 again for dot
					RST = check_grid(turna1);
					// Only the opposing side's buffs tick at turn end, once per enemy action;
					// their damage over time can finish either side, so both are rechecked.
					if(RST == 0) {
						if(act == (int)bthand.act_a) {
							win = 2;
						} else {
							win = 1;
						}
						bOver = true;
						break;
					}
					RST = check_grid(turnp1);
					if(RST == 0) {
						if(act == (int)bthand.act_a) {
							win = 1;
						} else {
							win = 2;
						}
						bOver = true;
						break;
					}
				}
			} while(bAgain);
			// bOver carries a wipe found inside the do-while out of the turn loop.
			if(bOver) {
				break;
			}

			// One frame per turn; combat_allover is set only after the loop.
			yield return null;

			// Runs only when the battle goes on, updating act, the pointers, the counts and
			// newround for the next iteration.
			grid_next_turn(act1,ref act,a1cf,ref as1,ref an,ref ds1,ref dn,ref newround);
		}

		// win 1 means side A won, 2 side D or the round cap.
		g_debug_grid(aA,aD);
		g_print_console("combat,win: " + win);
		CombatSCard.combat_allover = true;
		g_debug_check_sum();
	}

	/// <summary>
	/// Compares the last damage value recorded in the battle with the server's value and flashes
	/// the combat UI on mismatch.
	/// </summary>
	private static void g_debug_check_sum() {
		string msg = "combat,CheckSum:{0}, Svr:{1}, {2}";
		bool ok = CombatSCard.combat_nCheckSum == (int)CombatSCard.nCheckSum6;
		string msg1 = string.Format(msg,CombatSCard.combat_nCheckSum,CombatSCard.nCheckSum6,ok);
		g_print_console(msg1);
		if(!ok) {
			M3UICombat.DORedBorderFlashTwice(-1);
		}
	}
	
	/// <summary>
	/// Per-target command: byHand is the defender's side, at is the roll, and counts are taken
	/// after the caller's rescaling. The command is queued immediately and returned for the caller
	/// to add buff entries and HP totals.
	/// </summary>
	private CombatCmd g_check_cmd_btd1(int bt, int act, LCF a1cf, LCF d1cf, int RST, int fini_val, int ms) { // compatible with bak
	
		CombatCmd newcmd = new CombatCmd();
		newcmd.at = (byte)RST;
		newcmd.byBt = (byte)bt;
		newcmd.act = (byte)act;
		newcmd.emit_num = 1;
		
		newcmd.newround = combat_newround;
		
		newcmd.byHand = d1cf.byBtHand;
		newcmd.byType = a1cf.d1.byType3;
		newcmd.byPosA = a1cf.d1.bySlot4;
		newcmd.byPosD = d1cf.d1.bySlot4;
		newcmd.wNumA = a1cf.d1.wNum2;
		newcmd.wNumD = d1cf.d1.wNum2;
		newcmd.fini_val = fini_val;
		
		newcmd.wait_ms = ms;
		
		CombatSCard.instructs.Enqueue(newcmd);
		
		return newcmd;
	}

	/// <summary>
	/// Item or cannon effect on one unit: both positions are that unit's slot and no emission is
	/// drawn.
	/// </summary>
	private CombatCmd g_check_cmd_prop(int bt, int propID, int act, LCF cf, int ms) {
	
		CombatCmd newcmd = new CombatCmd();
		newcmd.at = (byte)0;
		newcmd.byBt = (byte)bt;
		newcmd.act = (byte)act;
		newcmd.wPropID = propID;
		newcmd.emit_num = 0;
		
		newcmd.newround = combat_newround;
		
		newcmd.byHand = cf.byBtHand;
		newcmd.byType = cf.d1.byType3;
		newcmd.byPosA = cf.d1.bySlot4;
		newcmd.byPosD = cf.d1.bySlot4;
		
		newcmd.wait_ms = ms;
		
		CombatSCard.instructs.Enqueue(newcmd);
		
		return newcmd;
	}

	// bt = 13 & 14
	private CombatCmd g_check_cmd_buff_op(int bt, int act, LCF cf, int ms) {
	
		// Buff tick or removal on one unit, with both positions on that unit.
		CombatCmd newcmd = new CombatCmd();
		newcmd.at = (byte)0;
		newcmd.byBt = (byte)bt;
		newcmd.act = (byte)act;
		newcmd.emit_num = 0;
		
		newcmd.newround = combat_newround;
		
		newcmd.byHand = cf.byBtHand;
		newcmd.byType = cf.d1.byType3;
		newcmd.byPosA = cf.d1.bySlot4;
		newcmd.byPosD = cf.d1.bySlot4;
		
		newcmd.wait_ms = ms;
		
		CombatSCard.instructs.Enqueue(newcmd);
		
		return newcmd;
	}
	/// <summary>
	/// Both counts are the affected unit's, since no attacker is involved.
	/// </summary>
	private void g_check_cmd_buff_dmg(CombatCmd newcmd, LCF cf, int fini_val) {
		newcmd.byType = (byte)cf.d1.byType3;
		newcmd.wNumA = cf.d1.wNum2;
		newcmd.wNumD = cf.d1.wNum2;
		newcmd.fini_val = fini_val;
	}
	/// <summary>
	/// Adds the entry only for opp-type buffs, while g_check_cmd_buff_bta1_add takes only self-type
	/// ones; callers call both, so each buff lands on exactly one of the attacker and target
	/// commands, and opp_idle buffs on neither.
	/// </summary>
	private void g_check_cmd_buff_btd1_add(CombatCmd newcmd, int bt, int byBuffID) { // bt=10

		mb_ship_buff tb = M3CC_SHIP_AP.get_ship_buff(byBuffID);
		if(tb.byObjType == buff_obj_opp) {
			BUFFCmd buff = new BUFFCmd();
			buff.byBt = bt;
			buff.byBuffID = byBuffID;
			newcmd.uBuffs.Add(buff);
			{
				var msg = string.Format("check_buff_add:{0}-{1},{2},wTurn:{3}"					
					,g_hand[(int)newcmd.byHand]
					,newcmd.byPosD
					,footer_buff(byBuffID)
					,CombatSCard.combat_wTotalTurn);
				g_print(msg);
			}
		}
	}

	// bt=10
	private void g_check_cmd_buff_bta1_add(CombatCmd newcmd, int bt, int byBuffID) {

		mb_ship_buff tb = M3CC_SHIP_AP.get_ship_buff(byBuffID);
		if(tb.byObjType == buff_obj_self) {
			BUFFCmd buff = new BUFFCmd();
			buff.byBt = bt;
			buff.byBuffID = byBuffID;
			newcmd.uBuffs.Add(buff);
			{
				var msg = string.Format("check_buff_add:{0}-{1},{2},wTurn:{3}"
					,g_hand[(int)newcmd.byHand]
					,newcmd.byPosA
					,footer_buff(byBuffID)
					,CombatSCard.combat_wTotalTurn);
				g_print(msg);
			}
		}
	}

	// bt=11
	private void g_check_cmd_buff_bta1_del(CombatCmd newcmd, int bt, LCF cf) {
		// Lists what the most recent g_buff_run removed from this unit, logged at the attacker
		// position.
		for(int i = cf.uBuffs_Del.Count, j = 0; j < i; j++) {
			var b = cf.uBuffs_Del[j];
			BUFFCmd buff = new BUFFCmd();
			buff.byBt = bt;
			buff.byBuffID = b.nBuffID;
			newcmd.uBuffs.Add(buff);
			{
				var msg = string.Format("check_buff_del:{0}-{1},{2},wTurn:{3}",
					g_hand[(int)newcmd.byHand]
					,newcmd.byPosA
					,footer_buff(b.nBuffID)
					,CombatSCard.combat_wTotalTurn);
				g_print(msg);
			}
		}
	}

	// bt=11
	private void g_check_cmd_buff_btd1_del(CombatCmd newcmd, int bt, LCF cf) {
		// Same as the attacker version but logged at the defender position.
		for(int i = cf.uBuffs_Del.Count, j = 0; j < i; j++) {
			var b = cf.uBuffs_Del[j];
			BUFFCmd buff = new BUFFCmd();
			buff.byBt = bt;
			buff.byBuffID = b.nBuffID;
			newcmd.uBuffs.Add(buff);
			{
				var msg = string.Format("check_buff_del:{0}-{1},{2},wTurn:{3}"
					,g_hand[(int)newcmd.byHand]
					,newcmd.byPosD
					,footer_buff(b.nBuffID)
					,CombatSCard.combat_wTotalTurn);
				g_print(msg);
			}
		}
	}

	/// <summary>
	/// Placeholder emission toward a slot with no live target, so area attacks always show six
	/// shots.
	/// </summary>
	private void g_check_cmd_btd1_zd(int bt, int act, LCF a1cf, int byPosD, int ms) {
		CombatCmd newcmd = new CombatCmd();
		newcmd.byBt = (byte)bt;
		newcmd.act = (byte)act;
		
		newcmd.newround = combat_newround;
		
		newcmd.byType = a1cf.d1.byType3;
		newcmd.byPosA = a1cf.d1.bySlot4;
		newcmd.byPosD = (byte)byPosD;
		
		newcmd.wait_ms = ms;
		
		CombatSCard.instructs.Enqueue(newcmd);
	}
	
	/// <summary>
	/// Attacker header command; emit_num is the number of shots and ms the whole volley's duration.
	/// </summary>
	private CombatCmd g_check_cmd_bta1(int bt, int act, LCF a1cf, int bt_num, int ms) {
		CombatCmd newcmd = new CombatCmd();
		newcmd.byBt = (byte)bt;
		newcmd.act = (byte)act;
		newcmd.emit_num = bt_num;
		
		newcmd.newround = combat_newround;
		
		newcmd.byHand = a1cf.byBtHand;
		newcmd.byType = a1cf.d1.byType3;
		newcmd.byPosA = a1cf.d1.bySlot4;
		newcmd.wNumA = a1cf.d1.wNum2;
		newcmd.fini_val = 0;
		
		newcmd.wait_ms = ms;
		
		CombatSCard.instructs.Enqueue(newcmd);
		
		return newcmd;
	}

	// bt=5
	private void g_check_cmd_bta1_double(int bt, int act, LCF a1cf, int ms) {
		// Marks the start of a double attack before the repeat volley.
		CombatCmd newcmd = new CombatCmd();
		newcmd.act = (byte)act;
		newcmd.byBt = (byte)bt;
		newcmd.byHand = a1cf.byBtHand;
		newcmd.byType = a1cf.d1.byType3;
		newcmd.byPosA = a1cf.d1.bySlot4;
		newcmd.wNumA = a1cf.d1.wNum2;

		newcmd.wait_ms = ms;
		
		newcmd.newround = combat_newround;

		CombatSCard.instructs.Enqueue(newcmd);
	}

	// bt=8
	private void g_check_cmd_bta1_ganrao(int bt, int act, LCF a1cf, int ms) {
		CombatCmd newcmd = new CombatCmd();
		newcmd.act = (byte)act;
		newcmd.byBt = (byte)bt;
		newcmd.byHand = a1cf.byBtHand;
		newcmd.byType = a1cf.d1.byType3;
		newcmd.byPosA = a1cf.d1.bySlot4;
		newcmd.wNumA = a1cf.d1.wNum2;
		
		newcmd.wait_ms = ms;
		
		newcmd.newround = combat_newround;
		
		CombatSCard.instructs.Enqueue(newcmd);
	}

	// bt=3
	private void g_check_cmd_wait(int bt, int ms) {
		// Pause command with no unit data.
		CombatCmd newcmd = new CombatCmd();
		newcmd.byBt = (byte)bt;
		
		newcmd.wait_ms = ms;
		
		newcmd.newround = combat_newround;
		
		CombatSCard.instructs.Enqueue(newcmd);
	}

	/// <summary>
	/// Returns the gap between shots (250 unless the ship's subtype has a table entry) and sets ms
	/// to the flight delay. Unknown ships or subtypes get ceil(FlightDist_zd/1000); a listed
	/// subtype gets ceil(dist/speed) plus its flight sleep, so 2000, 4 and 100 give 600.
	/// </summary>
	private static int g_zd_interval(int act, LCF a1cf, ref int ms) {
		int wShipID = a1cf.d1.wShipID1;
		int bzk = 250;
		int zdDelayMS = M3CC_zd.FlightDist_zd;
		// This default stands when the ship or its subtype has no entry.
		ms = Mathf.CeilToInt(zdDelayMS*0.001f);
		if(!mb.ship_map.ContainsKey(wShipID)) {
			return bzk;
		}
		mb_ship sa = mb.ship_map[wShipID];
		int stp = sa.nSubtype;
		var zk = M3CC_zd.FleetSCardMap;
		if(zk.ContainsKey(stp)) {
			FleetSCard_zd szd = zk[stp];
			bzk = szd.zdEmitInterval;
			ms = Mathf.CeilToInt(1.0f*zdDelayMS/(float)szd.zdSpeed);
			ms += szd.zdFlightSleep;
		}
		return bzk;
	}

	/// <summary>
	/// Area attack with six shots; slots without a live target get placeholder commands. Buff
	/// counters and buff rolls happen per target hit, so byDelAttack counts hits rather than turns,
	/// and dodges skip them entirely.
	/// </summary>
	private void g_attack_all(ArrayList lcf, int act, ref int dn, ref int an , int ds1 ,int as1, LCF a1cf) {
		int max_size = 6;
		int ms = 0;
		int zdra = g_zd_interval(act,a1cf,ref ms);
		// Volley length: flight delay 600, gap 250 and FlightTime 300 give 600 + 5×250 + 300 =
		// 2150 ms.
		int red = ms + (max_size-1)*zdra + M3CC_zd.FlightTime;
		CombatCmd newcmd = g_check_cmd_bta1(1,act,a1cf,max_size,red);
		// Re-indexes targets by slot so shots go out in slot order 1..6.
		LCF[] af = new LCF[7];
		for(int i = 0, j = lcf.Count; i < j; i++) {
			var cf = (LCF)lcf[i];
			af[cf.d1.bySlot4] = cf;
		}
		for(int i = 1; i < 7; i++) {
			var cf = af[i];
			if(cf == null) {
				g_check_cmd_btd1_zd(4,act,a1cf,i,zdra);
			} else {
				cf.byExtra = 0;
				int byRst = 0;
				int fini_val = 0;
				g_pvp_turn(out byRst, out fini_val, a1cf, cf);
				// A dodge queues a zero-damage command and skips HP, death and buff handling.
				if(byRst == 0) {
					g_check_cmd_btd1(2,act,a1cf,cf,byRst,0,zdra);
					{
						var msg = string.Format("byShip:{0}, bt, pos:{1}->{2}, at:{3}"
							,footer_ship(a1cf.d1.byType3)
							,a1cf.d1.bySlot4
							,i
							,g_at[byRst]);
						g_print(msg);
					}
				} else {
					// HP can go negative here; it is clamped to 0 when the unit dies.
					cf.d1.nLife6 -= fini_val;
					CombatSCard.combat_nCheckSum = fini_val;
					string msgss = string.Format("byShip:{0}, bt, pos:{1}->{2}, at:{3}, val:{4}, ",
						footer_ship(a1cf.d1.byType3),
						a1cf.d1.bySlot4,
						i,
						g_at[byRst],
						fini_val);
					// A kill lowers the defending side's remaining-actor count only when the dead
					// unit had not yet acted this round.
					if(cf.d1.nLife6 <= 0) {
						cf.d1.nLife6 = 0;
						if(act == (int)bthand.act_a) {
							if(i >= ds1) {
								dn--;
							}
						} else {
							if(i >= as1) {
								an--;
							}
						}
					}

					float r = (float)cf.d1.nLife6/cf.nLifeInit;
					cf.d1.nAttack5 = (uint)Mathf.CeilToInt(r*cf.nAttackInit);
					cf.d1.wNum2 = (ushort)Mathf.CeilToInt(r*cf.d1.wNumInit13);

					CombatCmd cccmd = g_check_cmd_btd1(2,act,a1cf,cf,byRst,fini_val,zdra);
					{
						var msg = string.Format("{0} attack:{1}, num:{2}",msgss,cf.d1.nAttack5,cf.d1.wNum2);
						g_print(msg);
					}
					// The attacker's attack count and the target's be-hit count advance, and
					// removed buffs are attached to the matching commands.
					g_buff_run(a1cf,buff_check_attack,act,CombatSCard.combat_wTotalTurn);
					g_check_cmd_buff_bta1_del(newcmd,11,a1cf);
					g_buff_run(cf,buff_check_behit,act,CombatSCard.combat_wTotalTurn);
					g_check_cmd_buff_btd1_del(cccmd,11,cf);
					// Without an override, the ship's skill debuff is rolled 1..100 against
					// byProb; with one, the override id is rolled 1..10000 against wBuffProb19, so
					// 2500 means 25%.
					if(a1cf.d1.wBuffID17 == 0) {
						mb_ship_skill buff_ss = M3CC_SHIP_AP.get_ship_skill(a1cf.d1.wShipID1);
						if(buff_ss != null && buff_ss.nDEBUFF != 0) {

							// 条件：有buff概率
							mb_ship_buff buff_tb = M3CC_SHIP_AP.get_ship_buff(buff_ss.nDEBUFF);
							// continue moves to the next slot, so this target's command gets no HP
							// totals.
							if(buff_tb.byRound == 0) {
								continue;
							}
							// Drawn only when reached, so buff presence changes the random stream
							// for the rest of the battle.
							int byBuffProb = xd_rand.g_rand(1,100);
							{
								var msg = string.Format("buff-prob,rand:{0}",byBuffProb);
								g_print(msg);
							}
							if(byBuffProb <= buff_ss.byProb) {
								ushort wTurnBegin = (ushort)(CombatSCard.combat_wTotalTurn + 1);
								g_buff_add(a1cf,cf,buff_ss.nDEBUFF,wTurnBegin,fini_val);
								
								g_check_cmd_buff_bta1_add(newcmd,10,buff_ss.nDEBUFF);
								g_check_cmd_buff_btd1_add(cccmd,10,buff_ss.nDEBUFF);
							}
						}
					} else {
						mb_ship_buff buff_tb = M3CC_SHIP_AP.get_ship_buff(a1cf.d1.wBuffID17);
						if(buff_tb.byRound == 0) {
							continue;
						}
						ushort byBuffProb = (ushort)xd_rand.g_rand(1,10000);
						{
							var msg = string.Format("buff-prob,rand:{0}",byBuffProb);
							g_print(msg);
						}
						if(byBuffProb <= a1cf.d1.wBuffProb19) {
							ushort wTurnBegin = (ushort)(CombatSCard.combat_wTotalTurn + 1);
							g_buff_add(a1cf,cf,a1cf.d1.wBuffID17,wTurnBegin,fini_val);
							
							g_check_cmd_buff_bta1_add(newcmd,10,a1cf.d1.wBuffID17);
							g_check_cmd_buff_btd1_add(cccmd,10,a1cf.d1.wBuffID17);
						}
					}
					// HP totals are always side A then side D, whichever side acts.
					g_check_cmd_HP(ref cccmd,aA,aD);
				}
			}
		}
		g_check_cmd_wait(3,M3CC_zd.SleepPerTurn);
	}

	/// <summary>
	/// Sums HP over slots 1..6 of each array and stamps the round again.
	/// </summary>
	private void g_check_cmd_HP(ref CombatCmd newcmd, LCF[] alcf, LCF[] dlcf) {
		int ahp = 0;
		for(int i = 1; i < 7; i++) {
			ahp += alcf[i].d1.nLife6;
		}
		int dhp = 0;
		for(int i = 1; i < 7; i++) {
			dhp += dlcf[i].d1.nLife6;
		}
		newcmd.byHP = 6; // 5个都死了需要同步血量，所以为了让控件收到满6个参数，故有此行
		newcmd.A_side_HP = ahp;
		newcmd.D_side_HP = dhp;
		newcmd.newround = combat_newround;
	}

	/// <summary>
	/// List-path attack: one shot per target in list order. It tracks the largest single damage and
	/// its slot, then runs the opp_idle extra damage between the splash and sleep waits so buff and
	/// HP changes show before the pause.
	/// </summary>
	private void g_attack_turn(ArrayList lcf, int act, ref int dn, ref int an ,int ds1, int as1, LCF a1cf) {
		int ms = 0;
		int zdra = g_zd_interval(act,a1cf,ref ms);
		int last_di = 0;
		int max_val = 0;
		int max_size = lcf.Count;
		// An empty list still queues a header with zero shots; the duration then uses no gaps.
		int delta = Mathf.Max(max_size-1,0);
		int red = ms + delta*zdra + M3CC_zd.FlightTime;
		CombatCmd newcmd = g_check_cmd_bta1(1,act,a1cf,max_size,red);
		for(int i = 0, j = lcf.Count; i < j; i++) {
			LCF cf = (LCF)lcf[i];
			cf.byExtra = 0;
			int byRst = 0;
			int fini_val = 0;
			g_pvp_turn(out byRst, out fini_val, a1cf, cf);
			if(byRst == 0) {
				g_check_cmd_btd1(2,act,a1cf,cf,byRst,0,zdra);
				{
					var msg = string.Format("byShip:{0}, bt, pos:{1}->{2}, at:{3}"
						,footer_ship(a1cf.d1.byType3)
						,a1cf.d1.bySlot4
						,cf.d1.bySlot4
						,g_at[byRst]);
						g_print(msg);
				}
			} else {
				// Strict comparison keeps the earlier target on ties.
				if(fini_val > max_val) {
					max_val = fini_val;
					last_di = cf.d1.bySlot4;
				}
				cf.d1.nLife6 -= fini_val;
				CombatSCard.combat_nCheckSum = fini_val;
				string msgss = string.Format("byShip:{0}, bt, pos:{1}->{2}, at:{3}, val:{4}, ",
				footer_ship(a1cf.d1.byType3),
				a1cf.d1.bySlot4,
				cf.d1.bySlot4,
				g_at[byRst],
				fini_val);
				// Same death bookkeeping as in g_attack_all.
				if(cf.d1.nLife6 <= 0) {
					cf.d1.nLife6 = 0;
					if(act == (int)bthand.act_a) {
						if(cf.d1.bySlot4 >= ds1) {
							dn--;
						}
					} else {
						if(cf.d1.bySlot4 >= as1) {
							an--;
						}
					}
				}

				float r = (float)cf.d1.nLife6/cf.nLifeInit;
				cf.d1.nAttack5 = (uint)Mathf.CeilToInt(r*cf.nAttackInit);
				cf.d1.wNum2 = (ushort)Mathf.CeilToInt(r*cf.d1.wNumInit13);

				CombatCmd cccmd = g_check_cmd_btd1(2,act,a1cf,cf,byRst,fini_val,zdra);
				{
					var msg = string.Format("{0} attack:{1}, num:{2}",msgss,cf.d1.nAttack5,cf.d1.wNum2);
					g_print(msg);
				}
				// Buff counters, removals and rolls follow the same rules as in g_attack_all.
				g_buff_run(a1cf,buff_check_attack,act,CombatSCard.combat_wTotalTurn);
				g_check_cmd_buff_bta1_del(newcmd,11,a1cf);
				g_buff_run(cf,buff_check_behit,act,CombatSCard.combat_wTotalTurn);
				g_check_cmd_buff_btd1_del(cccmd,11,cf);
				// When the buff's byRound is 0, continue skips the roll and the HP totals for this
				// target.
				if(a1cf.d1.wBuffID17 == 0) {
					mb_ship_skill buff_ss = M3CC_SHIP_AP.get_ship_skill(a1cf.d1.wShipID1);
					if(buff_ss != null && buff_ss.nDEBUFF != 0) {

						// !条件：有buff概率
						mb_ship_buff buff_tb = M3CC_SHIP_AP.get_ship_buff(buff_ss.nDEBUFF);
						if(buff_tb.byRound == 0) {
							continue;
						}
						int byBuffProb = xd_rand.g_rand(1,100);
						{
							var msg = string.Format("buff-prob,rand:{0}",byBuffProb);
							g_print(msg);
						}
						if(byBuffProb <= buff_ss.byProb) {
							ushort wTurnBegin = (ushort)(CombatSCard.combat_wTotalTurn + 1);
							g_buff_add(a1cf,cf,buff_ss.nDEBUFF,wTurnBegin,fini_val);
						
							g_check_cmd_buff_bta1_add(newcmd,10,buff_ss.nDEBUFF);
							g_check_cmd_buff_btd1_add(cccmd,10,buff_ss.nDEBUFF);
						}
					}
				} else {
					mb_ship_buff buff_tb = M3CC_SHIP_AP.get_ship_buff(a1cf.d1.wBuffID17);
					if(buff_tb.byRound == 0) {
						continue;
					}
					ushort byBuffProb = (ushort)xd_rand.g_rand(1,10000);
					{
						var msg = string.Format("buff-prob,rand:{0}",byBuffProb);
						g_print(msg);
					}
					if(byBuffProb <= a1cf.d1.wBuffProb19) {
						ushort wTurnBegin = (ushort)(CombatSCard.combat_wTotalTurn + 1);
						g_buff_add(a1cf,cf,a1cf.d1.wBuffID17,wTurnBegin,fini_val);
						
						g_check_cmd_buff_bta1_add(newcmd,10,a1cf.d1.wBuffID17);
						g_check_cmd_buff_btd1_add(cccmd,10,a1cf.d1.wBuffID17);
					}
				}
				g_check_cmd_HP(ref cccmd,aA,aD);
			}
		}
		// The splash wait comes before the extra damage, the sleep wait after it.
		g_check_cmd_wait(3,M3CC_zd.SplashPerTurn);
		// before sleeping to show the buff & hp changing
		g_check_cmd_buff_extra(a1cf,act,ref dn,ref an,ds1,as1,max_val,last_di);
		g_check_cmd_wait(3,M3CC_zd.SleepPerTurn);
	}

	// CombatCmd way for g_check_cmd_buff_extra()
	private CombatCmd g_check_cmd_extra_dmg(int bt, int act, LCF d1cf, int byPosA, int byPosD, int fini_val, int ms) {
		// Extra-damage command: type forced to the column value, no attacker count, and the
		// damaged unit's count on the defender side.
		var newcmd = new CombatCmd();
		newcmd.byBt = (byte)(bt);
		newcmd.act = (byte)act;
		newcmd.emit_num = (byte)1;
		
		newcmd.newround = combat_newround;
		
		newcmd.byType = (byte)btobj.obj_col;
		newcmd.byPosA = (byte)byPosA;
		newcmd.byPosD = (byte)byPosD;		
		newcmd.wNumA = 0;
		newcmd.wNumD = d1cf.d1.wNum2;
		newcmd.fini_val = fini_val;
		
		newcmd.wait_ms = ms;
		
		CombatSCard.instructs.Enqueue(newcmd);
		
		return newcmd;
	}

	// bt=17 for extra
	// oppturnbegin_extra
	private void g_check_cmd_buff_extra(LCF a1cf, int act, ref int dn, ref int an, int ds1, int as1, int nData, int emit_at) {

		// nData is the largest single damage this turn and emit_at its slot; 0 for either means
		// every shot missed or there were no targets.
		if(nData < 1 || emit_at < 1) { // 攻击值低于1时无效果
			return;
		}

		// Looks up the acting unit's override buff id even when it is 0.
		var buff_tb = M3CC_SHIP_AP.get_ship_buff(a1cf.d1.wBuffID17);
		if(buff_tb == null) {
			return;
		}
		// Only buffs with byRound 0 and the opp_idle target type deal extra damage.
		if(buff_tb.byRound == 0 && buff_tb.byObjType == buff_obj_opp_idle) {

			int nLifeVal = 0;
			// With an override, damage is the largest hit times nBuffData18 percent, rounded down:
			// 900 at 30 gives 270; otherwise the table's nLifeVal.
			if(a1cf == null || a1cf.d1.wBuffID17 == 0) {
				nLifeVal = buff_tb.nLifeVal;
			} else {
				float nDataPct = a1cf.d1.nBuffData18*0.01f;
				nLifeVal = Mathf.FloorToInt(nData*nDataPct);
			}

			// !条件：有buff概率
			ushort byBuffProb = (ushort)xd_rand.g_rand(1,10000);
			// One roll of 1..10000 decides for every eligible unit at once.
			if(byBuffProb <= a1cf.d1.wBuffProb19) {
				// Walks slots 1..length-1 of the opposing side set for this turn.
				int max_size = g_D_lcf.Length;
				for(int i = 1, j = max_size; i < j; i++) {
					var cf = g_D_lcf[i];
					// Only units still marked by check_fleet_inturn, i.e. alive then and not
					// targeted this turn; the mark is cleared even when the damage is 0.
					if(cf.d1.nLife6 > 0 && cf.byExtra == 1) {
						cf.byExtra = 0;
						cf.d1.nLife6 -= nLifeVal;
						// Zero damage queues no command and leaves the checksum untouched.
						if(nLifeVal == 0) {
							continue;
						}
						CombatSCard.combat_nCheckSum = nLifeVal;
						var msg = string.Format("byShip:{0}, extra_bt, pos:{1}->{2}, val:{3}"
							,footer_ship(a1cf.d1.byType3)
							,a1cf.d1.bySlot4
							,cf.d1.bySlot4
							,nLifeVal);
						if(cf.d1.nLife6 <= 0) {
							cf.d1.nLife6 = 0;
							if(act == (int)bthand.act_a) {
								if(cf.d1.bySlot4 >= ds1) {
									dn--;
								}
							} else {
								if(cf.d1.bySlot4 >= as1) {
									an--;
								}
							}
						}
						
						float r = (float)cf.d1.nLife6/cf.nLifeInit;
						cf.d1.nAttack5 = (uint)Mathf.CeilToInt(r*cf.nAttackInit);
						cf.d1.wNum2 = (ushort)Mathf.CeilToInt(r*cf.d1.wNumInit13);
						
						{
							var msg1 = string.Format("{0} attack:{1}, num:{2}",msg,cf.d1.nAttack5,cf.d1.wNum2);
							g_print(msg1);
						}

						// Shown as a shot from the slot of the turn's biggest hit to this unit,
						// with a 100 ms wait.
						CombatCmd cccmd = g_check_cmd_extra_dmg(17,act,cf,emit_at,cf.d1.bySlot4,nLifeVal,100);
						g_check_cmd_HP(ref cccmd,aA,aD);
					}
				}
			}
		}
	}

}
