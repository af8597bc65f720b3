/*
 * Holds buffs earned through level progress. CopyToBUFF copies seven byte values from ChaID.sData
 * into static fields and rebuilds BUFF_wMineGrow from the five resource ones. StatsOpenChapterBUFF
 * reacts when a chapter's star count crosses 16, 32 or 48. If the buff table has an entry for that
 * threshold, it requests the ship list, and the registered callback then refreshes the storyline
 * screen. Crossing 16 also shows a localized notice naming the buff.
 */
using UnityEngine;

/// <summary>
/// buff and status time support C# function in live.
/// </summary>
public static class M3CC_BUFF_gamelvl{
	public static int BUFF_wMetalGrow81;
	public static int BUFF_wOilGrow82;
	public static int BUFF_wSilicon83;
	public static int BUFF_wUranium84;
	public static int BUFF_wGold85;
	public static int BUFF_wLife86;
	public static int BUFF_wDmg87;
	
	public static int[] BuffIDs = new int[]{
		1,
		3,
		5,
		7,
		8,
		9,
		10
	};
	
	/// <summary>
	/// Indexed by resource id with slot 0 left at 0. CopyToBUFF replaces the array rather than
	/// filling it, so a reference held from before keeps the old values.
	/// </summary>
	public static int[] BUFF_wMineGrow = new int[6];
	
	public static void CopyToBUFF(){
		CharData xchr = ChaID.sData;
		
		BUFF_wMetalGrow81 = ChaID.sData.byGameLvlBuffMetal82;
		BUFF_wOilGrow82 = ChaID.sData.byGameLvlBuffOil83;
		BUFF_wSilicon83 = ChaID.sData.byGameLvlBuffSilicon84;
		BUFF_wUranium84 = ChaID.sData.byGameLvlBuffUranium85;
		BUFF_wGold85 = ChaID.sData.byGameLvlBuffGold86;
		
		BUFF_wLife86 = ChaID.sData.byGameLvlBuffLife87;
		BUFF_wDmg87 = ChaID.sData.byGameLvlBuffDmg88;
		
		BUFF_wMineGrow = new int[]{0,
			BUFF_wMetalGrow81, BUFF_wOilGrow82, BUFF_wSilicon83,
			BUFF_wUranium84, BUFF_wGold85
		};
	}
	
	public static void StatsOpenChapterBUFF(int gID, int lastChaptStars, int newChaptStars){
		bool bUpdateShips = false;
		bool bMsgToUser = false;
		// Only the highest threshold crossed is handled. Going from 10 to 48 stars takes this
		// branch alone, so neither the 16 notice nor the 16 and 32 checks run. The 48 case needs
		// exactly 48 new stars; the others accept any count at or past the mark.
		if(lastChaptStars<48 && newChaptStars==48){
			int mID48 = mb.PosAndIDToU16(gID, 48);
			bUpdateShips = mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(mID48);
		}else if(lastChaptStars<32 && newChaptStars>=32){
			int mID32 = mb.PosAndIDToU16(gID, 32);
			bUpdateShips = mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(mID32);
		}else if(lastChaptStars<16 && newChaptStars>=16){
			int mID16 = mb.PosAndIDToU16(gID, 16);
			bMsgToUser = true;
			bUpdateShips = mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(mID16);
		}
		
		if(bUpdateShips){
			// The callback is registered before the request is sent, so it is in place when the
			// ship list result comes back.
			UpgradeData.SetOnChaLoadRst(M3UI_onAckGetShipListRst, true);
			ShipData.ReqShipList();
		}
		
		if(bMsgToUser){
			int mID16 = mb.PosAndIDToU16(gID, 16);
			if(mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(mID16)){
				mb_gamelvl_buff mb_lvl_buff = mb_gamelvl_sp.gamelvl_buff_map[mID16];
				string origin = mb.GetLangByTag("new gamelvl buff open");
				string sZName = mb.GetLangByTag(mb_lvl_buff.szName);
				string zSz = string.Format(origin, sZName);
				M3UIAck.GO_ack(zSz);
			}
		}
	}
	
	/// <summary>
	/// Does nothing if no storyline frame is open.
	/// </summary>
	public static void M3UI_onAckGetShipListRst(){
		M3Storyline parent = M3UI2DParent.Find<M3Storyline>();
		if(parent == null){
			return;
		}
		parent.M3UI_UpdateBuffState_now();
	}
}
