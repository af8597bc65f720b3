/*
 * Decides whether using a buff item would replace a different running buff and, if so, asks the
 * player first. checkOverlap maps an item type to one buff's end time and value, and
 * GetOverlapPropID finds the item tied to that type. Both prompt methods run the given action at
 * once when nothing overlaps. Otherwise they build a message naming the running and the new item,
 * lock touch input, and pop up a confirm frame that holds the action. The _X2 variant first checks
 * alliance membership, alliance level and funds.
 */
using UnityEngine;

public static class M3CC_STATUS_overlap{
	/// <summary>
	/// Types pair as n and n+10 on one buff: 1/11 hit, 2/12 dodge, 3/13 crit, 4/14 resist, 5/15
	/// damage, 6/16 anti-damage. The result is true only while that buff has time left, has a
	/// positive value, and that value differs from propGiveData. With dodge 10 running, an item
	/// giving 10 is no overlap but one giving 20 is. Unknown types return false.
	/// </summary>
	public static bool checkOverlap(int byType, int propGiveData){
		int curTimeSecs = xd_gameware.GetCurTime();
		switch(byType){
		case 6:
		case 16:
			int wAntiDmgTimeSecs = M3CC_BUFF.BUFF_AntiDmgEndTimeSecs - curTimeSecs;
			bool b16 = wAntiDmgTimeSecs > 0 && ChaID.sData.wAntiDmg31 > 0;//if has buf
			return (b16 && (ChaID.sData.wAntiDmg31 != propGiveData));
		case 5:
		case 15: //attack
			int wDmgTimeSecs = M3CC_BUFF.BUFF_DmgEndTimeSecs - curTimeSecs;
			bool b15 = wDmgTimeSecs > 0 && ChaID.sData.wDmg29 > 0;//if has buf
			return (b15 && (ChaID.sData.wDmg29 != propGiveData));
		case 3:
		case 13:
			int wHitTime = M3CC_BUFF.BUFF_CritTeEndTimeSecs - curTimeSecs;
			bool b13 = wHitTime > 0 && ChaID.sData.wCrit69 > 0;//if has buf
			return (b13 && (ChaID.sData.wCrit69 != propGiveData));
		case 2:
		case 12:
			int wDhealTimeSecs = M3CC_BUFF.BUFF_DodgeTeEndTimeSecs - curTimeSecs;
			bool b12 = wDhealTimeSecs > 0 && ChaID.sData.wDodge67 > 0;//if has buf
			return (b12 && (ChaID.sData.wDodge67 != propGiveData));
		case 1:
		case 11:
			int wShieldTimeSecs = M3CC_BUFF.BUFF_HitTeEndTimeSecs - curTimeSecs;
			bool b11 = wShieldTimeSecs > 0 && ChaID.sData.wHit65 > 0;//if has buf
			return (b11 && (ChaID.sData.wHit65 != propGiveData));
		case 4:
		case 14:
			int wAntiHitTimeSecs = M3CC_BUFF.BUFF_ResistTeEndTimeSecs - curTimeSecs;
			bool b14 = wAntiHitTimeSecs > 0 && ChaID.sData.wResist71 > 0;//if has buf
			return (b14 && (ChaID.sData.wResist71 != propGiveData));
		}
		return false;
	}
	
	/// <summary>
	/// Linear search returning the s field of the first entry whose id matches, or 0 when none
	/// does.
	/// </summary>
	public static int GetOverlapPropID(int byType){
		for(int i=0, im=M3TabBuff.IDs_overlap.Length; i<im; ++i){
			M3TabBuff.BUFF_SID ins = M3TabBuff.IDs_overlap[i];
			if(ins.id == byType){
				return ins.s;
			}
		}
		return 0;
	}

	/// <summary>
	/// With no overlap, call runs at once and no funds check is made. Otherwise alliance items need
	/// membership and a high enough alliance level, and then price is compared with gems, or with
	/// alliance honor for alliance items. With enough funds, a confirm popup takes call; without, a
	/// shortage notice shows and call is not run.
	/// </summary>
	public static void CheckOverlapPrompt_X2(int propID, int byType, int propGiveData, int price, System.Action call){
		bool b = checkOverlap(byType, propGiveData);
		if(!b){
			call();
			return;
		}

		//horde item
		if(M3CC_UID.IsHordeShopItem(propID)){
			if(ChaID.sData.qwHordeID91 == 0){
				string sz16 = mb.GetLangByTag("you have no alliance");
				M3UIAck.GO_ack(sz16);
				return;
			}

			if(mb_horde_shop_sp.horde_item_map.ContainsKey(propID)){
				mb_horde_item_limit ins = mb_horde_shop_sp.horde_item_map[propID];
				// Items missing from the alliance shop table skip this level check.
				if(HordeAnnounce.byLevel < ins.nLimitLevel){
					string sz = mb.GetLangByTag("alliance_shop_limit");
					string msg = string.Format(sz, ins.nLimitLevel);
					M3UIAck.GO_ack(msg);
					return;
				}
			}
		}
		
		// For example, price 50 with 40 gems fails the price <= owned test, so the shortage
		// message is shown.
		int owned = (int)ChaID.sData.nGem13;
		if(M3CC_UID.IsHordeShopItem(propID)){
			owned = ChaID.sData.nHordeHonor105;
		}
		if(price <= owned){
			int overlapPropID = GetOverlapPropID(byType);
			string msgOverlapProp = string.Empty;
			if(mb.item_app_map.ContainsKey(overlapPropID)){
				mb_item_app itemDown = mb.item_app_map[overlapPropID];
				string z = mb.GetLangByTag(itemDown.szName);
				// Wraps the name in the UI text's color tags; it stays empty when the item is not
				// in the table.
				msgOverlapProp = string.Format("[77D966]{0}[-]", z);
			}
			
			string msgThisProp = string.Empty;
			if(mb.item_app_map.ContainsKey(propID)){
				mb_item_app itemUp = mb.item_app_map[propID];
				string y = mb.GetLangByTag(itemUp.szName);
				msgThisProp = string.Format("[77D966]{0}[-]", y);
			}

			string sz = mb.GetLangByTag("buff_overlap_buyanduse_prompt");
			if(M3CC_UID.IsHordeShopItem(propID)){
				sz = mb.GetLangByTag("buff_overlap_horde_buyanduse_prompt");
			}
			
			// Placeholders: {0} is the running item, {1} the new item and {2} the price.
			string msg = string.Format(sz, msgOverlapProp, msgThisProp, price);
			M3UIOverlap vap = M3UI2DParent.GetOrCreateFrame<M3UIOverlap>();
			// If no frame can be made, this returns before locking touch and without running call.
			if(vap==null){
				return;
			}
			
			// Input is locked before the popup shows, and the first finished callback unlocks it,
			// so the frame must reach its finished callbacks or input stays locked.
			M3GameTe.TouchProtect(true);
			vap.AddOnFinished(M3GameTe.TouchProtect_dis, true);
			vap.AddOnFinished(vap.M3UI_DOUpdateFader, true);
			vap.AddOnFinished(vap.M3UI_DOUpdateScaler, true);
			vap.Build(msg, call);
			vap.Popup(M3UI2DParent.DEPTH_TOP4);
		}else{
			string sz16 = mb.GetLangByTag("pleaseBuyGem");
			if(M3CC_UID.IsHordeShopItem(propID)){
				sz16 = mb.GetLangByTag("you need more alliance cups");
			}
			M3UIAck.GO_ack(sz16);
		}
	}

	/// <summary>
	/// Same flow as CheckOverlapPrompt_X2 without the alliance and funds checks; its message has
	/// only the two item placeholders.
	/// </summary>
	public static void CheckOverlapPrompt(int propID, int byType, int propGiveData, System.Action call){
		bool b = checkOverlap(byType, propGiveData);
		if(!b){
			call();
			return;
		}
		
		int overlapPropID = GetOverlapPropID(byType);
		string msgOverlapProp = string.Empty;
		if(mb.item_app_map.ContainsKey(overlapPropID)){
			mb_item_app itemDown = mb.item_app_map[overlapPropID];
			string z = mb.GetLangByTag(itemDown.szName);
			msgOverlapProp = string.Format("[77D966]{0}[-]", z);
		}
		
		string msgThisProp = string.Empty;
		if(mb.item_app_map.ContainsKey(propID)){
			mb_item_app itemUp = mb.item_app_map[propID];
			string y = mb.GetLangByTag(itemUp.szName);
			msgThisProp = string.Format("[77D966]{0}[-]", y);
		}
		
		string sz = mb.GetLangByTag("buff_overlap_prompt");
		string msg = string.Format(sz, msgOverlapProp, msgThisProp);
		M3UIOverlap vap = M3UI2DParent.GetOrCreateFrame<M3UIOverlap>();
		if(vap==null){
			return;
		}
		
		M3GameTe.TouchProtect(true);
		vap.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		vap.AddOnFinished(vap.M3UI_DOUpdateFader, true);
		vap.AddOnFinished(vap.M3UI_DOUpdateScaler, true);
		vap.Build(msg, call);
		vap.Popup(M3UI2DParent.DEPTH_TOP4);
	}
}
