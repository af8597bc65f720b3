/*
 * Keeps the client's two assist tables, both keyed by character id (qwChaID2): s_TEAssistAMap for
 * the 援助 side and s_TEAssistDMap for the 从援 side. The character-load parsers rebuild both tables
 * from packet bytes. SetTEAssistA adds or replaces one A entry built from the current combat
 * setup. AckTEAssistRst removes entries and moves the player's cover id
 * (ChaID.sData.qwAssistID104) as result packets arrive, then refreshes open windows and fires the
 * callback set by SetOnTEAssistRst. ReqTEAssist sends command 138, and the remaining methods are
 * read-only lookups over the tables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AssistData : MonoBehaviour
{
	/// <summary>
	/// Keyed by qwChaID2, not by troop id, so any lookup by troop id (qwID1) has to scan the
	/// values, as CheckTEAssistAExists and GetTEAssistA_obj do.
	/// </summary>
	public static Dictionary<UInt64, TEAssistSCard> s_TEAssistAMap;
	public static Dictionary<UInt64, TEAssistSCard> s_TEAssistDMap;

	/// <summary>
	/// Handlers here run only after a successful result (byRst2 == 0) and only after the tables
	/// have been changed, so they see the updated state.
	/// </summary>
	static List<EventDelegate> onTEAssistRst;

	public AssistData()
	{
	}

	static AssistData()
	{
		onTEAssistRst = new List<EventDelegate>();
		s_TEAssistAMap = new Dictionary<ulong, TEAssistSCard>(10);
		s_TEAssistDMap = new Dictionary<ulong, TEAssistSCard>(10);
	}

	/// <summary>
	/// EventDelegate.Set clears the list before adding, so only the most recent callback stays
	/// registered.
	/// </summary>
	public static void SetOnTEAssistRst(EventDelegate.Callback del)
	{
		EventDelegate.Set(onTEAssistRst, del);
	}

	// 1.请求从援助(Request From The Assist)
	public static void ReqTEAssist(UInt64 qwObjID3, int byType)
	{
		cts_char_assist_t ctsd;
		ctsd.byCmd1 = 138;
		// byType is narrowed to a byte, so only values 0 to 255 are sent unchanged.
		ctsd.byType2 = (byte)byType;
		ctsd.qwObjID3 = qwObjID3;
		// The waiting marker uses the same code as byCmd1, so change both together.
		M3UIWaiting.AddWaitingCmd(138);
		net.Send<cts_char_assist_t>(ctsd);
	}

	// 2. 请求从援助确认(Request With The Assist Confirmation)
	public static void AckTEAssistRst(byte[] data)
	{
		// Decoding starts at offset 1, so the first byte of data is not part of the struct.
		stc_char_assist_rst_t ac = xd_pack.ByteToStruct<stc_char_assist_rst_t>(data, 1);
		// Only result 0 changes state; -2 shows a localized refusal, and any other value is only
		// logged below.
		if (ac.byRst2 == 0)
		{
			if (ac.byType3 == 1)//通知援助方，某个部队被攻击了，应该（以后）从从援助列表中移除
			{
				if (AssistData.s_TEAssistAMap.ContainsKey(ac.qwObjID4))
				{
					AssistData.s_TEAssistAMap.Remove(ac.qwObjID4);
					M3UIDefended.UpdateTECombat_now();
				}
			}
			else if (ac.byType3 == 2)//通知援助方，从援助计时不允许
			{
				// The cover id is cleared only when it points at this object; the D entry is
				// removed and the window refreshed only when that entry is present.
				if (ChaID.sData.qwAssistID104 == ac.qwObjID4)
				{
					ChaID.sData.qwAssistID104 = 0;
				}
				if (AssistData.s_TEAssistDMap.ContainsKey(ac.qwObjID4))
				{
					AssistData.s_TEAssistDMap.Remove(ac.qwObjID4);
					M3UIAssist.UpdateTEAssist_now();
				}
			}
			else if (ac.byType3 == 3)//通知从援方，进入躲避状态
			{
				// The cover id is set only for objects already in the D table, and unknown ids are
				// ignored.
				if (AssistData.s_TEAssistDMap.ContainsKey(ac.qwObjID4))
				{
					ChaID.sData.qwAssistID104 = ac.qwObjID4;
					M3UIAssist.UpdateTEAssist_now();
				}
			}
			else if (ac.byType3 == 4)//通知从援方，離開躲避狀態
			{
				if (AssistData.s_TEAssistDMap.ContainsKey(ac.qwObjID4))
				{
					if (ChaID.sData.qwAssistID104 == ac.qwObjID4)
					{
						ChaID.sData.qwAssistID104 = 0;
					}
					M3UIAssist.UpdateTEAssist_now();
				}
			}
			else if (ac.byType3 == 12)
			{
				// Types 12 and 13 both drop the id from the horde build and horde troop tables,
				// and each removal triggers its own refresh.
				if (FortressData.s_TEHordeBuildMap.ContainsKey(ac.qwObjID4))
				{
					FortressData.s_TEHordeBuildMap.Remove(ac.qwObjID4);
					M3UIDefended.UpdateTECombat_now();
				}

				if (FortressData.s_TEHordeTroopMap.ContainsKey(ac.qwObjID4))
				{
					FortressData.s_TEHordeTroopMap.Remove(ac.qwObjID4);
					M3HordeTroop.StatsHordeTroopUpdate();
				}
			}
			else if (ac.byType3 == 13)
			{
				if (FortressData.s_TEHordeBuildMap.ContainsKey(ac.qwObjID4))
				{
					FortressData.s_TEHordeBuildMap.Remove(ac.qwObjID4);
					M3UIDefended.UpdateTECombat_now();
				}
				
				if (FortressData.s_TEHordeTroopMap.ContainsKey(ac.qwObjID4))
				{
					FortressData.s_TEHordeTroopMap.Remove(ac.qwObjID4);
					M3HordeTroop.StatsHordeTroopUpdate();
				}
			}
			else if (ac.byType3 == 11)
			{
				if (KingsData.s_TEKingWarMap.ContainsKey(ac.qwObjID4))
				{
					KingsData.s_TEKingWarMap.Remove(ac.qwObjID4);
					M3UIDefended.UpdateTECombat_now();
				}
			}

			// Runs for every successful result, including unknown types and ids that matched
			// nothing.
			if (EventDelegate.IsValid(onTEAssistRst))
			{
				EventDelegate.Execute(onTEAssistRst);
			}
		}
		else if (ac.byRst2 == -2)
		{
			string s1 = mb.GetLangByTag("you can not defend");
			M3UIAck.GO_ack(s1, null);
		}
		M3Debuger.Log("stc_char_assist_rst_t:{0}", GCBetter.X_SByteToString(ac.byRst2));
	}

	//录入当前玩家下的等待合并的联盟部队数据，用于从属关系的处理，玩家下线则所有部队在列表中清空
	public static void SetTEAssistA(UInt64 qwTEID, UInt64 qwCombatID, string name, int state, int ms)
	{
		// The card is filled from the current combat selection in M3CC_COMBAT rather than from a
		// packet, and it is keyed by M3CC_COMBAT.qwObjID.
		TEAssistSCard assist = new TEAssistSCard();
		assist.qwID1 = qwTEID;
		assist.qwCombatID = qwCombatID;
		assist.qwChaID2 = M3CC_COMBAT.qwObjID;
		assist.szCharName = name;
		assist.nTotalTime9 = ms;
		assist.byLevel10 = M3CC_COMBAT.byLevel;
		// nTimeout8 holds an absolute time: with ms = 300 and GetCurTime() = 1000 it becomes 1300,
		// the same form the load parsers produce by adding now.
		assist.nTimeout8 = ms + xd_gameware.GetCurTime();
		assist.PosX5 = M3CC_COMBAT.PosX;
		assist.PosY6 = M3CC_COMBAT.PosY;
		assist.byStatus7 = state;
		// Stays empty unless the combat hero is found below.
		assist.heroData = new int[0]; //无效数据
		assist.TEShip = new TECombatAShip[6];
		// Exactly six ship slots are copied from the first six entries of s_STShipList, so that
		// list needs at least six entries.
		for (int i = 0; i < 6; ++i)
		{
			STShip shipCard = M3CC_SHIP_DEFIND.s_STShipList[i];
			assist.TEShip[i].wShipID1 = shipCard.wShipID1;
			assist.TEShip[i].wNum2 = shipCard.wNum2;//数量
		}

		assist.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref assist.TEShip);

		int id = M3CC_SHIP_DEFIND.s_CombatHeroID;
		if (HeroSData.s_HeroDevSMap.ContainsKey(id))
		{
			HeroDevSCard ptr = HeroSData.s_HeroDevSMap[id];
			// Seven ints: the hero id first, then nItemID3 of pro[1] through pro[6]; pro[0] is not
			// read.
			assist.heroData = new int[7];
			assist.heroData[0] = ptr.nHeroID;
			for (int i = 1; i < 7; ++i)
			{
				assist.heroData[i] = ptr.pro[i].nItemID3;
			}
		}

		// A second call for the same character overwrites the earlier card instead of throwing.
		if (AssistData.s_TEAssistAMap.ContainsKey(assist.qwChaID2))//如果已经存在, 当cid相同时
		{
			AssistData.s_TEAssistAMap[assist.qwChaID2] = assist;
		}
		else
		{
			AssistData.s_TEAssistAMap.Add(assist.qwChaID2, assist);
		}
	}

	public static bool CheckTEAssistAExists(int combatType, UInt64 qwTEID)
	{
		// A zero id, or any combat type other than 7, answers false without scanning.
		if (qwTEID == 0)
		{
			return false;
		}
		if (combatType != 7)
		{
			return false;
		}
		TEAssistSCard val;
		foreach (KeyValuePair<UInt64, TEAssistSCard> kvp in s_TEAssistAMap)
		{
			val = kvp.Value;
			if (val.qwID1 == qwTEID)
			{
				return true;
			}
		}
		return false;
	}

	// 根据部队id来寻找援助方这个委派部队的id
	public static UInt64 GetTEAssistA_obj(UInt64 qwTEID)
	{
		// Returns the first card whose troop id matches. If several cards share that id, the one
		// returned depends on dictionary order. A result of 0 means no card matched.
		Dictionary<UInt64, TEAssistSCard>.Enumerator enumerator = s_TEAssistAMap.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TEAssistSCard val = enumerator.Current.Value;
			if (val.qwID1 == qwTEID)
			{
				return val.qwChaID2;
			}
		}

		return 0;
	}

	public static UInt64 GetTEAssistD_charid(UInt64 qwTEID)
	{
		// Does the same scan over the D table, working on a copy of its values, and returns 0 when
		// nothing matches.
		ArrayList val0 = new ArrayList(AssistData.s_TEAssistDMap.Values);
		int num = val0.Count;
		for (int i = 0; i < num; i++)
		{
			TEAssistSCard val = (TEAssistSCard)val0[i];
			if (val.qwID1 == qwTEID)
			{
				return val.qwChaID2;
			}
		}

		return 0;
	}

	// 根据援助方的id来寻找援助方部队的委派id
	public static UInt64 GetTEAssistA_TEID(UInt64 qwCharID)
	{
		// Direct key lookup by character id, returning 0 when the key is absent.
		Dictionary<UInt64, TEAssistSCard> dict = AssistData.s_TEAssistAMap;
		if (dict.ContainsKey(qwCharID))
		{
			TEAssistSCard val = dict[qwCharID];
			return val.qwID1;
		}
		return 0;
	}

	public static void GetAssistTeA(out UInt64 qwCharID)
	{
		qwCharID = 0;
		// Takes the first key in enumeration order, which Dictionary does not define; qwCharID
		// stays 0 when the table is empty.
		ArrayList values = new ArrayList(AssistData.s_TEAssistAMap.Keys);
		if (values.Count > 0)
		{
			qwCharID = (UInt64)values[0];
		}
	}

	public static int GetAssistTeA_num()
	{
		return AssistData.s_TEAssistAMap.Count;
	}

	public static int GetAssistTeD_num()
	{
		return AssistData.s_TEAssistDMap.Count;
	}

	#region 角色，载入消息之数据化

		//数据化 援助数据
	public static int AckChaLoadRst_TEAssistA_get(byte[] data, int byTEAssistANum18, int n_offset, int now)
	{
		// Clearing first makes the table hold exactly the packet's list. With a count of 0 the
		// table ends up empty and the offset comes back unchanged.
		s_TEAssistAMap.Clear();
		int num = byTEAssistANum18;
		int shipsize = xd_gameware.getsize<TECombatAShip>();
		int teAssistSize = xd_gameware.getsize<TEAssist>();

		for (int k = 0; k < num; k++)
		{
			// Each record is a TEAssist struct, then six TECombatAShip structs, then
			// byHeroDataSize11 bytes of hero text. With struct size S, ship size P and hero length
			// H, the next record starts S + 6P + H bytes later.
			TEAssist teassist = xd_pack.ByteToStruct<TEAssist>(data, n_offset);
			TEAssistSCard card = new TEAssistSCard();

			card.qwID1 = teassist.qwID1;
			card.qwCombatID = teassist.qwCombatID12;
			card.qwChaID2 = teassist.qwCharID2;
			card.szCharName = xd_gameware.BytesToStr(teassist.szCharName4);
			card.PosX5 = teassist.wPosX5;
			card.PosY6 = teassist.wPosY6;
			card.byStatus7 = teassist.byStatus7;
			// The timeout arrives relative; adding now turns it into an absolute time, the same
			// form SetTEAssistA stores.
			card.nTimeout8 = teassist.nTimeout8 + now;
			card.nTotalTime9 = teassist.nTotalTime9;
			card.byLevel10 = teassist.byLevel10;
			card.heroData = new int[0];

			n_offset += teAssistSize;
			card.TEShip = xd_pack.ByteToStructArray<TECombatAShip>(data, n_offset, 6); //total 6 sides
			n_offset += (shipsize * 6);

			if (teassist.byHeroDataSize11 > 0)
			{
				int userdatalen = teassist.byHeroDataSize11;
				byte[] userdata = new byte[userdatalen];
				Array.Copy(data, n_offset, userdata, 0, userdatalen);

				// The hero bytes are text, which load_int_dot parses into the heroData ints.
				string dotHero = xd_gameware.BytesToStr(userdata);

				card.heroData = xd_gameware.load_int_dot(dotHero);
			}

			n_offset += teassist.byHeroDataSize11;

			card.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref card.TEShip);

			// Add throws ArgumentException if the packet repeats a qwChaID2.
			AssistData.s_TEAssistAMap.Add(card.qwChaID2, card);
		}

		// Returns the offset just past the last record so the caller can go on reading the packet.
		return n_offset;
	}

		//数据化 从援数据 
	public static int AckChaLoadRst_TEAssistD_get(byte[] data, int byTEAssistDNum19, int n_offset, int now)
	{
		// Follows the A parser's record layout byte for byte but fills the D table; heroData gets
		// an empty array when a record carries no hero text.
		s_TEAssistDMap.Clear();
		int num = byTEAssistDNum19;
		int shipsize = xd_gameware.getsize<TECombatAShip>();
		int teAssistSize = xd_gameware.getsize<TEAssist>();

		for (int k = 0; k < num; k++)
		{
			TEAssist teassist = xd_pack.ByteToStruct<TEAssist>(data, n_offset);
			TEAssistSCard card = new TEAssistSCard();

			card.qwID1 = teassist.qwID1;
			card.qwCombatID = teassist.qwCombatID12;
			card.qwChaID2 = teassist.qwCharID2;
			card.szCharName = xd_gameware.BytesToStr(teassist.szCharName4);
			card.PosX5 = teassist.wPosX5;
			card.PosY6 = teassist.wPosY6;
			card.byStatus7 = teassist.byStatus7;
			card.byLevel10 = teassist.byLevel10;
			card.nTotalTime9 = teassist.nTotalTime9;
			card.nTimeout8 = teassist.nTimeout8 + now;

		
			n_offset += teAssistSize;
			card.TEShip = xd_pack.ByteToStructArray<TECombatAShip>(data, n_offset, 6); //total 6 sides
			n_offset += (shipsize * 6);

			if (teassist.byHeroDataSize11 > 0)
			{
				int userdatalen = teassist.byHeroDataSize11;
				byte[] userdata = new byte[userdatalen];
				Array.Copy(data, n_offset, userdata, 0, userdatalen);

				string dotHero = xd_gameware.BytesToStr(userdata);

				card.heroData = xd_gameware.load_int_dot(dotHero);


			}
			else
			{
				card.heroData = new int[0];
			}


			n_offset += teassist.byHeroDataSize11;

			card.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref card.TEShip);

			AssistData.s_TEAssistDMap.Add(card.qwChaID2, card);
		}
		return n_offset;
	}

	#endregion

}
