/*
 * Keeps the client's copy of the player's heroes and handles the network round trips that change
 * them: exploring, picking an explore option, fetching heroes, training and confirming skills,
 * mounting devices, and killing or freeing heroes. Each Req method builds a fixed command struct,
 * registers the matching ack with M3UIWaiting and sends it. The paired Ack method decodes the
 * server reply from offset 1, updates the shared static maps (s_HeroDevSMap, s_HeroSMap,
 * s_HeroJailSList) and shows a localized message for error codes. One-shot callbacks set by the
 * caller before a request are run on success and cleared after every reply, so they must be set
 * again before each request.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSData : MonoBehaviour
{
	/// <summary>
	/// Callback types run by the matching Ack handlers; the explore-choice one receives the reward
	/// class and, for class 0, the decoded loot string.
	/// </summary>
	public delegate void F_AckExploreChoiceRst(int byClass,string szLoots);
	public delegate void F_AckExploreGotRst();
	public delegate void F_AckHeroTrainRst();
	public delegate void F_AckHeroConfirmRst();
	public delegate void F_AckHeroKillFiniteRst();

	public static bool SFistRoll=false;
	public static Dictionary <int, HeroSCard>		s_HeroSMap = null;
	/// <summary>
	/// When set, the next successful hero fetch that returns at least one hero forces the captain
	/// UI to refresh device slots; every hero-fetch reply clears it, success or failure.
	/// </summary>
	public static bool Task_Status_FirstGot=false;
	public static Dictionary <int, HeroDevSCard>	s_HeroDevSMap = null;
	public static List <HeroJailSCard>				s_HeroJailSList = null;
	/// <summary>
	/// Single-slot callbacks: callers assign them before sending a request, and each Ack handler
	/// sets its own back to null once the reply is handled.
	/// </summary>
	public static F_AckExploreChoiceRst				onAckExploreChoiceRst=null;
	public static F_AckExploreGotRst				onAckExploreGotRst=null;
	public static F_AckHeroKillFiniteRst			onAckHeroKillFiniteRst=null;
	public static F_AckHeroConfirmRst				onAckHeroConfirmRst=null;
	public static F_AckHeroTrainRst					onAckHeroTrainRst=null;

	/// <summary>
	/// Listeners for the hero-fetch reply; they run only on success and the list is emptied after
	/// every reply.
	/// </summary>
	static List <EventDelegate>						onAckHeroGotRst = new List <EventDelegate>();
	static EventDelegate							onAckHeroDevSLOTRst = new EventDelegate();
	
	static HeroSData()
	{
		s_HeroDevSMap = new Dictionary<int, HeroDevSCard>();
		s_HeroJailSList = new List<HeroJailSCard>();
		s_HeroSMap=new Dictionary<int, HeroSCard>();
	}
	
	/// <summary>
	/// EventDelegate.Set with a list replaces whatever was registered, so only this callback stays;
	/// the true argument makes it one-shot.
	/// </summary>
	public static void SetOnAckHeroGotRst(EventDelegate.Callback del) { EventDelegate.Set(onAckHeroGotRst, del, true); }
	
	public static int GetJailHero_num() 
	{ 
		return s_HeroJailSList.Count; 
	}
	
	
	/// <summary>
	/// Does nothing for a hero not in s_HeroDevSMap; otherwise stores the combat type as the hero's
	/// status when it is one of the listed types and resets the status to free (0) for any other
	/// value.
	/// </summary>
	public static void SetHeroStatus(int nHeroID,int byCombatType)
	{
		if (!s_HeroDevSMap.ContainsKey(nHeroID))
			return;
		HeroDevSCard heroSCard=s_HeroDevSMap[nHeroID];
		if (byCombatType==1||
		    byCombatType==7||
		    byCombatType==3||
		    byCombatType==10||
		    byCombatType==12||
		    byCombatType==13 ||
		    byCombatType==9)
		{
			heroSCard.byStatus2=(byte)byCombatType;
		}else 
		{
			heroSCard.byStatus2=M3CC_HERO.k_hero_status_free;
		}
	}
	
	/// <summary>
	/// When the daily task exists and its first done condition is 108, asks MissionData to refresh
	/// dailies after a training; an empty condition array stops here without a request.
	/// </summary>
	static void CheckHeroTrainTimes()
	{
		int nTaskID=M3CC_MISSION.DAILIES_TaskID;
		if (mb.task_map.ContainsKey(nTaskID))
		{
			mb_task mbTask=mb.task_map[nTaskID];
			int[] doneConds=mbTask.doneConditions;
			if (doneConds.Length<1) return;
			if (doneConds[0]==108)
			{
				MissionData.ReqGetDailies(5,0);
			}
		}
	}

	/// <summary>
	/// byGem is truncated to a byte; the waiting entry is registered before sending so the UI
	/// blocks until ACK_CHAR_EXPLOREGET arrives.
	/// </summary>
	public static void ReqGetExplore(int byGem)
	{
		cts_char_exploreget_t data;
		data.byCmd1 = (int)CMD.CTS_CHAR_EXPLOREGET;
		data.byFlush2 = (byte)byGem;
		M3UIWaiting.AddWaitingCmd((int)CMD.ACK_CHAR_EXPLOREGET);
		net.Send<cts_char_exploreget_t>(data);
	}

	/// <summary>
	/// Stores loot ID, result count and points on SExplorSCard before looking at the result code,
	/// so these fields change even when the server reports an error.
	/// </summary>
	public static void AckGetExploreRst(byte[] data)
	{
		stc_char_exploreget_rst_t rstData = xd_pack.ByteToStruct<stc_char_exploreget_rst_t>(data, 1);
		SExplorSCard.LootID = rstData.nLootID4;
		SExplorSCard.nResTimes = rstData.byResTimes3;
		SExplorSCard.nPoint5 = rstData.nPoint5;
		
		int explore_limit = (int)xd_gameware.GetCmndef((int)CMD_DEF.EXPLORE_LIMIT, 5f);
		// With a limit of 5, result count 4 allows more exploring and 5 does not.
		M3TabExplore.canExploreMore = (SExplorSCard.nResTimes < explore_limit);
		// Code 0 runs the caller's callback if one is set and otherwise updates the lotto panel;
		// -3 shows a gem prompt; -2 grays the explore state.
		if (rstData.byRst2 == 0)
		{
			if (onAckExploreGotRst != null)
			{
				onAckExploreGotRst();
			}else
			{
				M3UILotto.StatsUpdateExploreState();
			}
		}else if (rstData.byRst2 == -3)
		{
			string szContent = mb.GetLangByTag("pleaseBuyGem");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -2)
		{
			M3UILotto.DoGrayExploreState();
			// The message appears only when the count is strictly above the limit, so a count
			// equal to the limit grays the state without a message.
			if (explore_limit < SExplorSCard.nResTimes)
			{
				string szContent = mb.GetLangByTag("exploreResTimeLimit");
				M3UIAck.GO_ack(szContent, null);
			}
		}
		onAckExploreGotRst=null;
		M3Debuger.Log("stc_char_exploreget_rst_t:{0}", GCBetter.X_SByteToString(rstData.byRst2));

		// The mark icons are refreshed after every reply, whatever the result code.
		M3UILotto.UpdateMarkIcon_now();
		M3UIMicro.StatsProceedIcon_lotto();
	}
	
	public static void ReqExploreChoice(int byOption)
	{
		cts_char_explorerst_t data;
		data.byCmd1 = (int)CMD.CTS_CHAR_EXPLORERST;
		data.byOption2 = (byte)byOption;
		M3UIWaiting.AddWaitingCmd((int)CMD.ACK_CHAR_EXPLORERST);
		net.Send<cts_char_explorerst_t>(data);
	}

	/// <summary>
	/// On success the reply carries a reward class: class 0 comes with bySize4 loot bytes that are
	/// decoded into a loot string, while a positive class is passed to the callback with an empty
	/// string.
	/// </summary>
	public static void AckExploreChoiceRst(byte[] data)
	{
		stc_char_explorerst_rst_t rstData = xd_pack.ByteToStruct<stc_char_explorerst_rst_t>(data, 1);
		if (rstData.byRst2 == 0)
		{
			// The loot bytes start right after the fixed struct, plus the leading byte skipped
			// when the struct was decoded at offset 1.
			int nOffset = xd_gameware.getsize<stc_char_explorerst_rst_t>();
			if (rstData.byClass3==0)
			{
				// Class 0 with a zero size runs no callback at all.
				if (rstData.bySize4>0)
				{
					byte [] loot=new byte[(int)rstData.bySize4];
					System.Array.Copy(data,nOffset+1,loot,0,(int)rstData.bySize4);
					string szLoots=M3CC_LOOTS.StatsLootToBundle_x1(loot);
					if (onAckExploreChoiceRst!=null)
					{
						onAckExploreChoiceRst(rstData.byClass3,szLoots);
					}
				}
			}else if (rstData.byClass3>0)
			{
				if (onAckExploreChoiceRst!=null)
				{
					onAckExploreChoiceRst(rstData.byClass3,string.Empty);
				}
			}
		}else if (rstData.byRst2 == -2)
		{
			string szContent = mb.GetLangByTag("pleaseExploreFirst");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -3)
		{
			string szContent = mb.GetLangByTag("heroIsInvalid");
			M3UIAck.GO_ack(szContent, null);
		}
		onAckExploreChoiceRst=null;
		M3Debuger.Log("stc_char_explorerst_t:{0}",GCBetter.X_SByteToString(rstData.byRst2));
	}

	public static void ReqGetHero()
	{
		cts_char_heroget_t data;
		data.byCmd1 = (int)CMD.CTS_CHAR_HEROGET;
		M3UIWaiting.AddWaitingCmd((int)CMD.ACK_CHAR_HEROGET);
		net.Send<cts_char_heroget_t>(data);
	}

	/// <summary>
	/// Linear search for the first jail entry whose character ID and hero ID both match; returns
	/// null when none does.
	/// </summary>
	public static HeroJailSCard GetHeroJail(ulong qwCharID, int nHeroID)
	{

		foreach (HeroJailSCard heroJail in s_HeroJailSList)
		{
			if  (heroJail.qwCharID1 == qwCharID &&
				 heroJail.nHeroID2  == nHeroID)
			{
				return heroJail;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for any index outside 0..Count-1 instead of throwing.
	/// </summary>
	public static HeroJailSCard GetHeroJail(int item)
	{
		int count = s_HeroJailSList.Count;
		if (item < 0 || item > count - 1) return null;
		return s_HeroJailSList[item];
	}

	/// <summary>
	/// On success the payload after the fixed struct is read in order: byHeroNum3 Hero records,
	/// then byDevNum4 HeroDev records, then byJailNum5 HeroJail records, with offSet advanced by
	/// record size times count after each block. Both hero maps are rebuilt from scratch, so heroes
	/// missing from the reply disappear locally.
	/// </summary>
	public static void AckGetHeroRst(byte [] data)
	{
		stc_char_heroget_rst_t rstData = xd_pack.ByteToStruct<stc_char_heroget_rst_t>(data, 1);
		if (rstData.byRst2 == 0)
		{
			int curTime = xd_gameware.GetCurTime();
			int nOffset = xd_gameware.getsize<stc_char_heroget_rst_t>();
			int offSet=nOffset+1;
			// The hero map is emptied even when the reply has no heroes, so a count of zero leaves
			// it empty.
			s_HeroDevSMap.Clear();
			if (rstData.byHeroNum3>0)
			{
				int byHeroNum=rstData.byHeroNum3;
				int byDevNum=rstData.byDevNum4;
				int heroSz=xd_gameware.getsize<Hero>();
				int heroDevSz=xd_gameware.getsize<HeroDev>();
				Hero[] heroAry = xd_pack.ByteToStructArray<Hero>(data, offSet, byHeroNum);
				offSet+=heroSz*byHeroNum;
				HeroDev[] heroDevAry = xd_pack.ByteToStructArray<HeroDev>(data, offSet, byDevNum);
				offSet+=heroDevSz*byDevNum;
				for (int i=0;i<byHeroNum;i++)
				{
					HeroDevSCard heroDevSCard=new HeroDevSCard();
					Hero hero=heroAry[i];
					heroDevSCard.nHeroID=hero.nHeroID1;
					heroDevSCard.byStatus2=hero.byStatus2;
					heroDevSCard.szCharName4=xd_gameware.BytesToStr(hero.szCharName4);
					// Timeouts arrive relative to now and are stored as absolute values by adding
					// the current time; a relative value of 0 becomes the current time.
					heroDevSCard.nJailTimeout5=curTime+hero.nJailTimeout5;
					heroDevSCard.nRebornTimeout6=curTime+hero.nRebornTimeout6;
					s_HeroDevSMap.Add(heroDevSCard.nHeroID,heroDevSCard);
				}
				for (int i=0;i<byDevNum;i++)
				{
					HeroDev dev=heroDevAry[i];
					HeroDevSCard heroDevSCard=null;
					// Device records for heroes not sent in this reply are ignored.
					if (s_HeroDevSMap.TryGetValue(dev.nHeroID1,out heroDevSCard))
					{
						// The slot byte is mapped to an array index with SLOT_TO_IDX using the
						// same 4 and 10 bounds as AckHeroDevSLOTRst.
						int nSlot=SLOT_TO_IDX(dev.byIdx2,4,10);
						heroDevSCard.pro[nSlot]=dev;
					}
				}
				if (Task_Status_FirstGot)
				{
					Task_Status_FirstGot=false;
					M3UICaptain.ForceCheckUpdateSLOT();
				}
			}
			// The jail list is rebuilt from scratch on every successful fetch.
			s_HeroJailSList.Clear();
			if (rstData.byJailNum5>0)
			{
				int byJailNum=rstData.byJailNum5;
				int nJailSz=xd_gameware.getsize<HeroJail>();
				HeroJail[] jailAry = xd_pack.ByteToStructArray<HeroJail>(data, offSet, byJailNum);
				offSet+=nJailSz*byJailNum;
				for (int i=0;i<byJailNum;i++)
				{
					HeroJailSCard heroJailSCard=new HeroJailSCard();
					HeroJail jail=jailAry[i];
					heroJailSCard.qwCharID1=jail.qwCharID1;
					heroJailSCard.nHeroID2=jail.nHeroID2;
					heroJailSCard.szCharName=xd_gameware.BytesToStr(jail.szCharName4);
					heroJailSCard.nJailTimeout5=curTime+jail.nJailTimeout5;
					s_HeroJailSList.Add(heroJailSCard);
				}
			}
			// The hero mark is shown exactly when at least one jailed hero came back.
			M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_hero,rstData.byJailNum5>0);

			if (EventDelegate.IsValid(onAckHeroGotRst))
				EventDelegate.Execute(onAckHeroGotRst);
			if (Task_Status_FirstGot)
			{
				Task_Status_FirstGot=false;
			}
		}else
		{
			Task_Status_FirstGot=false;
		}
		// Registered fetch listeners are removed after every reply, so each caller must register
		// again before its next ReqGetHero.
		onAckHeroGotRst.Clear();
	}
	
	
	
	public static void ReqTrainHero(int nHeroID,int byMode)
	{
		cts_char_herotrain_t data;
		data.byCmd1=(int) CMD.CTS_CHAR_HEROTRAIN;
		data.byMode3=(byte)byMode;
		data.nHeroID2=nHeroID;
		M3UIWaiting.AddWaitingCmd((int)CMD.ACK_CHAR_HEROTRAIN);
		net.Send<cts_char_herotrain_t>(data);
	}
	
	/// <summary>
	/// A successful training stores the new values as pending changes (byChgVal3) on skills 1 to 4
	/// and marks the hero as awaiting confirmation; the stored skill values change only in
	/// AckTrainConfirmRst. A hero missing from s_HeroSMap gets no update and no callback.
	/// </summary>
	public static void AckTrainHeroRst(byte [] data)
	{
		stc_char_herotrain_rst_t rstData = xd_pack.ByteToStruct<stc_char_herotrain_rst_t>(data, 1);
		if (rstData.byRst2 == 0)
		{
			// Runs before the hero lookup, so the daily check happens on every successful
			// training.
			CheckHeroTrainTimes();
			Dictionary <int, HeroSCard> SPki=s_HeroSMap;
			if (SPki.ContainsKey(rstData.nHeroID3))
			{
				HeroSCard heroSCard=SPki[rstData.nHeroID3];
				heroSCard.byConfirm3=1;
				heroSCard.proSkill[1].byChgVal3=rstData.byWeapon5;
				heroSCard.proSkill[2].byChgVal3=rstData.byHeat7;
				heroSCard.proSkill[3].byChgVal3=rstData.byEMP6;
				heroSCard.proSkill[4].byChgVal3=rstData.byBomb8;
				if (onAckHeroTrainRst!=null)
				{
					onAckHeroTrainRst();
				}
			}
		}else if (rstData.byRst2 == -2)
		{
			string szContent = mb.GetLangByTag("heroIsInvalid");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -3)
		{
			string szContent = mb.GetLangByTag("heroValueMaxLimit");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -4)
		{
			string szContent = mb.GetLangByTag("resource limit");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -5)
		{
			string szContent = mb.GetLangByTag("heroLastTrainNoConfirm");
			M3UIAck.GO_ack(szContent, null);
		}else
		{
			// Any unlisted code is shown with the localized unknown-error text and the raw code,
			// for example "<text>, -7".
			string szContent = mb.GetLangByTag("unknown_error");
			szContent=string.Format("{0}, {1}",szContent,rstData.byRst2);
			M3UIAck.GO_ack(szContent, null);
		}
		onAckHeroTrainRst=null;
		M3Debuger.Log("stc_char_herotrain_rst_t:{0}",GCBetter.X_SByteToString(rstData.byRst2));
	}
	
	
	public static void ReqTrainConfirm(int nHeroID,int byConfirm)
	{
		cts_char_heroconfirm_t data;
		data.byCmd1=(int) CMD.CTS_CHAR_HEROCONFIRM;
		data.nHeroID2=nHeroID;
		data.byConfirm3=(byte)byConfirm;
		M3UIWaiting.AddWaitingCmd((int)CMD.ACK_CHAR_HEROCONFIRM);
		net.Send<cts_char_heroconfirm_t>(data);
	}
	
	/// <summary>
	/// Commits a training: the server's final values replace wSkillVal2 on skills 1 to 4, the
	/// pending byChgVal3 values are reset to 0 and the confirmation flag is cleared, after which
	/// mission progress is rechecked.
	/// </summary>
	public static void AckTrainConfirmRst(byte [] data)
	{
		stc_char_heroconfirm_rst_t rstData = xd_pack.ByteToStruct<stc_char_heroconfirm_rst_t>(data, 1);
		if (rstData.byRst2 == 0)
		{
			Dictionary <int, HeroSCard> highLight=s_HeroSMap;
			if (highLight.ContainsKey(rstData.nHeroID3))
			{
				HeroSCard heroSCard=highLight[rstData.nHeroID3];
				heroSCard.byConfirm3=0;
				// Each skill is copied into a local, changed and written back to the array so the
				// stored elements hold the new values.
				HeroSkill heroSkillA=heroSCard.proSkill[1];
				HeroSkill heroSkillB=heroSCard.proSkill[2];
				HeroSkill heroSkillC=heroSCard.proSkill[3];
				HeroSkill heroSkillD=heroSCard.proSkill[4];
				heroSkillA.wSkillVal2=rstData.wWeapon5;
				heroSkillB.wSkillVal2=rstData.wHeat7;
				heroSkillC.wSkillVal2=rstData.wEMP6;
				heroSkillD.wSkillVal2=rstData.wBomb8;
				heroSkillA.byChgVal3=0;
				heroSkillB.byChgVal3=0;
				heroSkillC.byChgVal3=0;
				heroSkillD.byChgVal3=0;
				heroSCard.proSkill[1]=heroSkillA;
				heroSCard.proSkill[2]=heroSkillB;
				heroSCard.proSkill[3]=heroSkillC;
				heroSCard.proSkill[4]=heroSkillD;
				s_HeroSMap[rstData.nHeroID3]=heroSCard;
				MissionData.StatsMissionHadDone_now();
			}
			// The callback runs on success even when the hero is not in the map.
			if (onAckHeroConfirmRst!=null)
			{
				onAckHeroConfirmRst();
			}
		}else if (rstData.byRst2 == -2)
		{
			string szContent = mb.GetLangByTag("heroTrainAlreadyConfirm");
			M3UIAck.GO_ack(szContent, null);
		}
		onAckHeroConfirmRst=null;
		M3Debuger.Log("stc_char_heroconfirm_rst_t:{0}",GCBetter.X_SByteToString(rstData.byRst2));
	}

	


	/// <summary>
	/// Maps a slot number to an array index: numbers below primary keep their value, numbers above
	/// first are packed right after them, and anything from primary to first gives -1. With primary
	/// 4 and first 10: 2 gives 2, 11 gives 4, 13 gives 6, and 7 gives -1.
	/// </summary>
	public static int SLOT_TO_IDX(int id,int primary,int first)
	{
		if (id<primary)
			return id;
		else if(id>first)  return primary+(id-first-1);
		return -1;
	}

	public static void ReqHeroDevSLOT(int nHeroID,int nItemID,int byIdx)
	{
		cts_char_herodev_t data;
		data.byCmd1=(int) CMD.CTS_CHAR_HERODEV;
		data.nHeroID2=nHeroID;
		data.byIdx3=(byte)byIdx;
		data.nItemID4=nItemID;
		M3UIWaiting.AddWaitingCmd((int)CMD.ACK_CHAR_HERODEV);
		net.Send<cts_char_herodev_t>(data);
	}
	
	/// <summary>
	/// Replaces any earlier device-slot callback; AckHeroDevSLOTRst clears it after every reply.
	/// </summary>
	public static void SetOnAckHeroDevSLOTRst(EventDelegate.Callback del) { onAckHeroDevSLOTRst=new EventDelegate(del); }

	static bool CheckItemIsHeroDevice(int nItemID)
	{
		Dictionary <int,mb_item_dev>  item_dev_map=mb_explore_sp.explore_item_dev_map;
		return (item_dev_map.ContainsKey(nItemID));
	}

	/// <summary>
	/// On success the new item ID is written into the mapped slot; item ID 0 means the slot was
	/// emptied.
	/// </summary>
	public static void AckHeroDevSLOTRst(byte [] data)
	{
		stc_char_herodev_rst_t rstData = xd_pack.ByteToStruct<stc_char_herodev_rst_t>(data, 1);
		if (rstData.byRst2 == 0)
		{
			if (s_HeroDevSMap.ContainsKey(rstData.nHeroID3))
			{
				HeroDevSCard heroDevSCard=s_HeroDevSMap[rstData.nHeroID3];
				int nSlot= SLOT_TO_IDX(rstData.byIdx4,4,10);
				heroDevSCard.pro[nSlot].nItemID3=rstData.nItemID5;
				// Inventory counts are adjusted only for items found in the device table: the
				// removed item with flag false when the slot was emptied, the newly mounted item
				// with flag true otherwise.
				if (rstData.nItemID5==0)
				{
					if (CheckItemIsHeroDevice(rstData.nOldItemID6))
						PropData.SetPropCount_deduct(rstData.nOldItemID6,1,false);
				}
				else
				{
					if (CheckItemIsHeroDevice(rstData.nItemID5))
						PropData.SetPropCount_deduct(rstData.nItemID5,1,true);
				}
				if (onAckHeroDevSLOTRst.isValid) onAckHeroDevSLOTRst.Execute();
			}
		}else if (rstData.byRst2 == -2)
		{
			string szContent = mb.GetLangByTag("heroDeviceInvalid");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -4)
		{
			string szContent = mb.GetLangByTag("heroSlotInvalid");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -3)
		{
			string szContent = mb.GetLangByTag("heroIsInvalid");
			M3UIAck.GO_ack(szContent, null);
		}else if (rstData.byRst2 == -5)
		{
			string szContent = mb.GetLangByTag("hero_dev_main_only");
			M3UIAck.GO_ack(szContent, null);
		}else
		{
			string szContent = mb.GetLangByTag("unknown_error");
			szContent=string.Format("{0}, {1}",szContent,rstData.byRst2);
			M3UIAck.GO_ack(szContent, null);
		}
		onAckHeroDevSLOTRst.Clear();
		M3Debuger.Log("stc_char_herodev_rst_t:{0}",GCBetter.X_SByteToString(rstData.byRst2));
	}

	public static void ReqKillHero(ulong qwCharID3,int nHeroID,int byOP)
	{
		cts_char_herokill_t data;
		data.byCmd1=(int) CMD.CTS_CHAR_HEROKILL;
		data.byOP2=(byte)byOP;
		data.nHeroID4=nHeroID;
		data.qwCharID3=qwCharID3;
		M3UIWaiting.AddWaitingCmd((int)CMD.ACK_CHAR_HEROKILL);
		net.Send<cts_char_herokill_t>(data);
	}
	
	/// <summary>
	/// Code 0 updates either one of the player's own heroes or removes the matching jailed hero
	/// belonging to another character; code 1 is an item or gem use that updates a hero's timers.
	/// </summary>
	public static void AckKillHeroRst(byte [] data)
	{
		stc_char_herokill_rst_t rstData = xd_pack.ByteToStruct<stc_char_herokill_rst_t>(data, 1);
		if (rstData.byRst2 == 0)
		{
			// A reply naming the local character's ID updates its own hero's status and the catch
			// or reborn deadline.
			if (rstData.qwCharID3==ChaID.qwCharID)
			{
				int curTime = xd_gameware.GetCurTime();
				if (s_HeroDevSMap.ContainsKey(rstData.nHeroID4))
				{
					HeroDevSCard heroSCard=s_HeroDevSMap[rstData.nHeroID4];
					heroSCard.byStatus2=(byte)rstData.byStatus5;
					if (heroSCard.byStatus2==M3CC_HERO.k_hero_status_catch)
					{
						heroSCard.nJailTimeout5=(curTime+rstData.nTimeout6);
					}else
					if (heroSCard.byStatus2==M3CC_HERO.k_hero_status_reborn)
					{
						heroSCard.nRebornTimeout6=(curTime+rstData.nTimeout6);
					}
				}
				M3UICaptain.ForceCheckHeroStatus();
			}else
			{
				// For another character's hero the jail entry is removed and the hero mark
				// recomputed from the remaining count.
				HeroJailSCard heroJail=GetHeroJail(rstData.qwCharID3,rstData.nHeroID4);
				if (heroJail!=null)
				{
					s_HeroJailSList.Remove(heroJail);
					M3UICaptain.ForceCheckHeroStatus();
					M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_hero,GetJailHero_num()>0);
				}
			}
		}else if (rstData.byRst2 == 1)//使用道具
		{
			List <int> IDs=new List <int>();
			IDs.Add((int)M3CC_UID.ITEM_ACCEL_X30);
			IDs.Add((int)M3CC_UID.ITEM_ACCEL_X60);
			IDs.Add((int)M3CC_UID.ITEM_ACCEL_X120);
			IDs.Add((int)M3CC_UID.ITEM_ACCEL_X300);
			// In this branch the character-ID field carries an item ID; the popup path runs only
			// when it is 0 or one of the four accelerator items.
			int nItemID=(int)rstData.qwCharID3;
			bool isAY=IDs.Contains(nItemID);
			if (rstData.qwCharID3==0||isAY)//显示弹出信息
			{
				if(rstData.nGem7>0)
				{
					M3GameTe.Deduct_buyxx(rstData.nGem7);
				}
				string szContent = mb.GetLangByTag("use_prop_success");
				PropData.CheckPropUseSuccess(szContent,nItemID);


				int curTime = xd_gameware.GetCurTime();
				if (s_HeroDevSMap.ContainsKey(rstData.nHeroID4))
				{
					HeroDevSCard heroSCard=s_HeroDevSMap[rstData.nHeroID4];
					heroSCard.byStatus2=(byte)rstData.byStatus5;
					if (rstData.byStatus5==M3CC_HERO.k_hero_status_catch)
					{
						heroSCard.nJailTimeout5=(curTime+rstData.nTimeout6);
						// A remaining time below 1 clears the jail deadline instead of storing the
						// current time.
						if (rstData.nTimeout6<1)
							heroSCard.nJailTimeout5=0;
					}else
					if (rstData.byStatus5==M3CC_HERO.k_hero_status_reborn)
					{
						heroSCard.nRebornTimeout6=(curTime+rstData.nTimeout6);
						// A finished reborn timer also sets the hero free (status 0) and closes
						// the accelerator UI.
						if (rstData.nTimeout6<1)
						{
							heroSCard.nRebornTimeout6=0;
							heroSCard.byStatus2=0;
							M3AccelProps.M3UI_DOHeroReborn_shutdown();
						}
					}else
					{
						heroSCard.nRebornTimeout6=0;
						heroSCard.nJailTimeout5=0;
						M3AccelProps.M3UI_DOHeroReborn_shutdown();
					}
				}
				if (onAckHeroKillFiniteRst!=null)
				{
					onAckHeroKillFiniteRst();
				}
				M3UICaptain.ForceCheckHeroStatus();
			}
		}else
		if (rstData.byRst2 == -3)
		{
			string szContent = mb.GetLangByTag("not enough gems");
			M3UIAck.GO_ack(szContent, null);
		}else
		if (rstData.byRst2 == -2)
		{
			string szContent = mb.GetLangByTag("heroIsInvalid");
			M3UIAck.GO_ack(szContent, null);
		}else
		{
			string szContent = mb.GetLangByTag("unknown_error");
			szContent=string.Format("{0}, {1}",szContent,rstData.byRst2);
			M3UIAck.GO_ack(szContent, null);
		}
		// The kill callback is cleared after every reply, including errors and code 1 replies
		// outside the popup path.
		onAckHeroKillFiniteRst=null;
		M3Debuger.Log("stc_char_herokill_rst_t:{0},{1}",GCBetter.X_SByteToString(rstData.byRst2),GCBetter.X_IntToString(rstData.nHeroID4));
	}	
	//--------------------------------------------
	// get hero name
	//--------------------------------------------
	public static string GetHeroName(int nHeroID)
	{
		// Returns the localized name from the explore hero table, or an empty string for an ID not
		// in the table.
		Dictionary <int, mb_explore_hero_app>  mb_explore_hero_app_map=mb_explore_sp.explore_hero_app_map;
		if (mb_explore_hero_app_map.ContainsKey(nHeroID))
		{
			mb_explore_hero_app hero=mb_explore_hero_app_map[nHeroID];
			return mb.GetLangByTag(hero.szName);
		}
		return string.Empty;
	}
	
	//--------------------------------------------
	// get hero's up point caused by device
	//--------------------------------------------
	public static int GetHeroOverload_UpVal(int nHeroID)
	{
		// Adds up the overload values of the devices in slots 1 to 6, skipping empty slots and
		// items not in the device table; slots 0 and 7 are not counted. A hero not in the map
		// gives 0.
		HeroDevSCard heroDevSCard=null;
		s_HeroDevSMap.TryGetValue(nHeroID,out heroDevSCard);
		if (heroDevSCard==null) return 0;
		Dictionary <int, mb_item_dev>  item_dev_map=mb_explore_sp.explore_item_dev_map;
		int sum=0;
		for (int dSlot=1; dSlot < 7; dSlot++)
		{
			int nItemID=heroDevSCard.pro[dSlot].nItemID3;
			if (nItemID==0) continue;
			if (item_dev_map.ContainsKey(nItemID)) //valid device
			{
				mb_item_dev item_dev=item_dev_map[nItemID];
				sum+=item_dev.nOverload;
			}
		}
		return sum;
	}
}
