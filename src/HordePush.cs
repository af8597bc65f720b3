/*
 * Keeps the client's horde state in step with horde events that arrive as byte buffers. Each
 * AckHordeDataRst_ handler decodes a struct starting at offset 1 + n, updates the shared static
 * maps in HordeData, HordeAnnounce, HordeChallengeSCard and HordeGatherSCard, and usually shows a
 * localized toast through M3UIAck.GO_ack before telling the UI classes to refresh. M3CC_HORDE
 * copies those maps into sorted lists that the paged UI reads by index. HordeSignet draws a horde
 * emblem from icon indices. M3CC_HORDE_SKILL turns the four horde skill levels stored on the
 * character into buff values. New map entries get the map's prior count as BySortID, which is the
 * key the list comparers sort on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
/////////////////////////////////////////////////////////////////////////////////
public static class HordePush
{
	/// <summary>
	/// Language tags indexed by the job number in AckHordeDataRst_setjob; valid indices are 0 to 3,
	/// and indices 0 and 3 resolve to the same tag.
	/// </summary>
	static string[] sStrPostJob = {
		"alliance_military_0",
		"alliance_military_2",
		"alliance_military_1",
		"alliance_military_0",
	};

	/// <summary>
	/// 是否具有军团成员管理权限
	/// </summary>
	/// <returns></returns>
	static bool CheckDutyOrLeader()
	{
		// Job value 2 is the only job number that grants management rights here; the leader is
		// matched by name instead, so a leader passes whatever myJob holds.
		bool isDuty = HordeAnnounce.myJob == 2;
		bool isLeader = ChaID.isSelf( HordeAnnounce.szLeaderName ); // 军团长
		return isDuty || isLeader;
	}

	public static void AckHordeDataRst_apply_new( byte[] data, int n ) // 收到新申请
	{
		// The struct is read from one byte past n, so for n = 4 decoding starts at index 5.
		HordeReq msg = xd_pack.ByteToStruct<HordeReq>( data, 1 + n );
		// Without management rights the event is ignored, so the request map never grows from
		// these messages.
		if( CheckDutyOrLeader() ) // 具有成员管理权限
		{
			HordeReqSCard card = new HordeReqSCard();
			card.byType4 = msg.byType4;
			card.name = xd_gameware.BytesToStr( msg.szName3 );
			card.qwID1 = msg.qwID1;
			card.nPower5 = msg.nPower5;
			// Duplicate IDs are dropped and the first card is kept. BySortID is the count before
			// insertion: with 9 stored requests the card gets 9, is added, and the full list
			// refresh runs; with 10 or more it is still added, but only the page count is
			// refreshed.
			if( !HordeData.s_HordeReqMap.ContainsKey( msg.qwID1 ) ) {
				card.BySortID = HordeData.s_HordeReqMap.Count;
				if( HordeData.s_HordeReqMap.Count < 10 ) {
					HordeData.s_HordeReqMap.Add( msg.qwID1, card );
					M3HordeMan.StatsUpdateApplyList_now(); // 需要更新
				} else {
					HordeData.s_HordeReqMap.Add( msg.qwID1, card );
					M3HordeMan.StatsApplyMaxPageNum_now(); // 需要更新
				}
			}
		}
	} 

	public static void AckHordeDataRst_apply_cancel( byte[] data, int n ) // 取消申请
	{
		HordeReq msg = xd_pack.ByteToStruct<HordeReq>( data, 1 + n );
		// A cancel for an ID that is not in the map, or one received without rights, does nothing.
		if( CheckDutyOrLeader() && HordeData.s_HordeReqMap.ContainsKey( msg.qwID1 ) ) // 具有成员管理权限
		{
			HordeData.s_HordeReqMap.Remove( msg.qwID1 );
			// The check uses the count after removal: going from 10 to 9 takes the first branch
			// and reloads the current page, while going from 11 to 10 only refreshes the page
			// count.
			if (HordeData.s_HordeReqMap.Count < 10 ) {
				M3HordeMan.StatsApplyList_DOGotPag_now();
			} else {
				M3HordeMan.StatsApplyMaxPageNum_now(); // 需要更新
			}
		}
	} 

	public static void AckHordeDataRst_setjob( byte[] data, int n ) // 设置职位
	{
		HordeJob msg = xd_pack.ByteToStruct<HordeJob>( data, 1 + n );
		string langTips = mb.GetLangByTag("alliance_member_setting_set_sucess");
		// byJob4 must be within 0 to 3, the bounds of sStrPostJob.
		string strJob = mb.GetLangByTag( sStrPostJob[msg.byJob4] ) ;
		string strName = xd_gameware.BytesToStr(msg.szName3);
		string desc = string.Format( langTips, strName, strJob ); 
		M3UIAck.GO_ack( desc, null );
		// Job 1 is handled as a change of leader. The leader name is replaced, the local job is
		// updated only when the new leader is this character, and the impeachment count is reset
		// to 0 before the leader view refreshes.
		if( msg.byJob4 == 1 )
		{
			HordeAnnounce.szLeaderName = strName; // 军团长改变
			if (ChaID.isSelf( strName ))
				HordeAnnounce.myJob		= msg.byJob4;
			HordeAnnounce.byImpeachNum = 0;
			M3UIHorde.StatsHordeOnLeader_now();
		}else if( ChaID.qwCharID == msg.qwCharID1 )
		{
			// Any other job change affects local state only when it targets this character, which
			// is matched by ID rather than by name.
			HordeAnnounce.myJob = msg.byJob4;
			M3UIHorde.StatsHordeOnLeader_now();
		}
		// Whatever the job, the member and contribution views are reloaded from their first page
		// so the new job appears in both.
		M3UIHorde.SetFirstUpdateMyHordeFalse();
		M3HordeMan.StatsMemberList_Pag1st_now();
		M3HordeMan.StatsDonated_Pag1st_now();
	} 

	public static void AckHordeDataRst_manin( byte[] data, int n ) // 成员进入
	{
		HordeMan msg = xd_pack.ByteToStruct<HordeMan>( data, 1 + n );
		string strName = xd_gameware.BytesToStr( msg.szCharName3 );
		string langTips = mb.GetLangByTag("alliance_event_tip_2"); // xx成员成功加入你们的军团
		string strMsg = string.Format( langTips, strName ); 
		M3UIAck.GO_ack( strMsg, null );
		M3UIHorde.SetFirstUpdateMyHordeFalse();
		// One card is built, and the same instance is offered to both the member map and the
		// contribution map below.
		HordeManSCard card = new HordeManSCard();
		card.qwID1				= msg.qwCharID1;
		card.name				= strName;
		card.byJob5				= msg.byJob5;
		card.byLevel4			= msg.byLevel4;
		card.nPoint7			= msg.nPoint7;
		card.nPower6			= msg.nPower6;
		card.nLastLoginTime8	= msg.nLastLoginTime8;
		card.nPointToday9		= msg.nPointToday9;
		card.nPointDaily10		= msg.nPointDaily10;
		if( !HordeData.s_HordeManMap.ContainsKey( msg.qwCharID1 ) )
		{
			// If the member list has not been viewed, nothing is stored and only its first-update
			// flag is cleared; otherwise insertion follows the same 10-entry split as the request
			// map.
			if(M3HordeMan.GotChecked_man()) // 成员属性列表是否查看过
			{
				card.BySortID = HordeData.s_HordeManMap.Count;
				if( HordeData.s_HordeManMap.Count < 10 ) {
					HordeData.s_HordeManMap.Add( msg.qwCharID1, card );
					M3HordeMan.StatsUpdateMemberList_now(); // 需要更新
				} else {
					HordeData.s_HordeManMap.Add( msg.qwCharID1, card );
					M3HordeMan.StatsMemberMaxPageNum_now(); // 需要更新
				}
			} else
			{
				M3HordeMan.SetOnFirstMemberUpdateFalse();
			}
		}
		// The contribution map gets the same treatment, gated on whether the contribution list has
		// been viewed.
		if( !HordeData.s_GongXianMap.ContainsKey( msg.qwCharID1 ) )
		{
			if(M3HordeMan.GotChecked_gongxian()) // 成员贡献列表是否查看过
			{
				card.BySortID = HordeData.s_GongXianMap.Count;
				if( HordeData.s_GongXianMap.Count < 10 ) {
					HordeData.s_GongXianMap.Add( msg.qwCharID1, card );
					M3HordeMan.StatsUpdateDonated_now(); // 需要更新
				} else {
					HordeData.s_GongXianMap.Add( msg.qwCharID1, card );
					M3HordeMan.StatsDondatedMaxPageNum_now(); // 需要更新
				}
			} else
			{
				M3HordeMan.SetOnFirstDondatedUpdateFalse();
			}
		}
		// DoJoinMan runs even when the character was already present in both maps.
		HordeAnnounce.DoJoinMan( msg );
	} 

	public static void AckHordeDataRst_manout( byte[] data, int n ) // 成员退出
	{
		M3UIHorde.SetFirstUpdateMyHordeFalse();
		// The payload is 12 bytes: a UInt64 character ID at 1 + n, followed by an Int32 list ID.
		// With n = 0 they occupy bytes 1 to 8 and 9 to 12.
		UInt64 idkey = BitConverter.ToUInt64( data, 1+n );
		int iListID = BitConverter.ToInt32( data, 1+n+8 );
		// IDs_boss holds the job-2 members collected by CopyHordeManToList, so the leaving member
		// is taken out of it.
		if( HordeAnnounce.IDs_boss.Contains( idkey ) ) {
			HordeAnnounce.IDs_boss.Remove( idkey );
		}
		// menber records whether the toast was already shown from the member map. A character
		// found in both maps gets one message, and one found only in the contribution map still
		// gets one.
		bool menber = false;
		if( HordeData.s_HordeManMap.ContainsKey( idkey ) )
		{
			HordeManSCard hd = HordeData.s_HordeManMap[idkey] ;
			string langTips = mb.GetLangByTag("alliance_event_tip_4"); // xx成员退出
			string strMsg = string.Format( langTips, hd.name ); 
			M3UIAck.GO_ack( strMsg, null );
			menber = true;
			HordeData.s_HordeManMap.Remove( idkey );
			if (HordeData.s_HordeManMap.Count < 10 ) {
				M3HordeMan.StatsMemberList_DOGotPag_now();
			} else {
				M3HordeMan.StatsMemberMaxPageNum_now();
			}
		} else
		{
			M3HordeMan.SetOnFirstMemberUpdateFalse();
		}

		if( HordeData.s_GongXianMap.ContainsKey( idkey ) )
		{
			HordeManSCard hd = HordeData.s_GongXianMap[idkey];
			// The name comes from the contribution card only when the member map had no entry for
			// this ID.
			if( !menber )
			{
				string langTips2 = mb.GetLangByTag("alliance_event_tip_4"); // xx成员退出
				string strMsg2 = string.Format( langTips2, hd.name );
				M3UIAck.GO_ack( strMsg2, null );
			}
			HordeData.s_GongXianMap.Remove( idkey );
			if (HordeData.s_GongXianMap.Count < 10 ) {
				M3HordeMan.StatsDonated_DOGotPag_now();
			} else {
				M3HordeMan.StatsDondatedMaxPageNum_now();
			}
		} else
		{
			M3HordeMan.SetOnFirstDondatedUpdateFalse();
		}
		// The list ID, not the character ID, is what gets passed to DoKickMan.
		HordeAnnounce.DoKickMan( iListID );
	} 

	/// <summary>
	/// Follows the same flow as AckHordeDataRst_manout and differs only in the language tag used
	/// for the toast.
	/// </summary>
	public static void AckHordeDataRst_mankick( byte[] data, int n ) // 被踢
	{
		M3UIHorde.SetFirstUpdateMyHordeFalse();
		UInt64 idkey = BitConverter.ToUInt64(data, 1 + n);
		int iListID = BitConverter.ToInt32( data, 1+n+8 );
		if( HordeAnnounce.IDs_boss.Contains( idkey ) ) {
			HordeAnnounce.IDs_boss.Remove( idkey );
		}
		bool menber = false;
		if( HordeData.s_HordeManMap.ContainsKey( idkey ) )
		{
			HordeManSCard hd = HordeData.s_HordeManMap[idkey] ;
			string langTips = mb.GetLangByTag("alliance_event_tip_8");
			string strMsg = string.Format( langTips, hd.name ); 
			M3UIAck.GO_ack( strMsg, null );
			menber = true;
			HordeData.s_HordeManMap.Remove( idkey );
			if (HordeData.s_HordeManMap.Count < 10 ) {
				M3HordeMan.StatsMemberList_DOGotPag_now();
			} else {
				M3HordeMan.StatsMemberMaxPageNum_now();
			}
		} else
		{
			M3HordeMan.SetOnFirstMemberUpdateFalse();
		}

		if( HordeData.s_GongXianMap.ContainsKey( idkey ) )
		{
			HordeManSCard hd = HordeData.s_GongXianMap[idkey];
			if( !menber )
			{
				string langTips2 = mb.GetLangByTag("alliance_event_tip_8");
				string strMsg2 = string.Format( langTips2, hd.name );
				M3UIAck.GO_ack( strMsg2, null );
			}
			HordeData.s_GongXianMap.Remove( idkey );
			if (HordeData.s_GongXianMap.Count < 10 ) {
				M3HordeMan.StatsDonated_DOGotPag_now();
			} else {
				M3HordeMan.StatsDondatedMaxPageNum_now();
			}
		} else
		{
			M3HordeMan.SetOnFirstDondatedUpdateFalse();
		}
		HordeAnnounce.DoKickMan( iListID );
	} 

	public static void AckHordeDataRst_gather( byte[] data, int n ) // 技能升级
	{
		M3UIHorde.SetFirstUpdateMyHordeFalse();
		int dataLenth		= data.Length;
		HordeSkill msg		= xd_pack.ByteToStruct<HordeSkill>( data, 1+n );
		int csize			= xd_gameware.getsize<HordeSkill>();
		// N is the offset just past the HordeSkill struct; a HordePoint record follows only when
		// the buffer is longer than that.
		int N				= 1 + n + csize ;
		if( N < dataLenth )
		{
			HordePoint stms	= xd_pack.ByteToStruct<HordePoint>( data, N );
			// A known contributor gets its today, daily and total points overwritten. If the
			// contribution map is empty, its first-update flag is cleared instead, and an unknown
			// ID in a non-empty map changes nothing.
			if( HordeData.s_GongXianMap.ContainsKey( stms.qwCharID1 ) )
			{
				HordeManSCard hd = HordeData.s_GongXianMap[stms.qwCharID1];
				hd.nPointToday9		= stms.nTodayPoint4;
				hd.nPointDaily10	= stms.nDailyPoint3;
				hd.nPoint7			= stms.nTotalPoint2;
				HordeData.s_GongXianMap[stms.qwCharID1] = hd;
				M3HordeMan.StatsUpdateDonated_now();
			}else
			if( HordeData.s_GongXianMap.Count < 1 ) 
			{
				M3HordeMan.SetOnFirstDondatedUpdateFalse();
			}
		}
		int bySkID = msg.wSkillID1;
		// Skill ID 0 carries the horde's own level, which is stored in hordeGather and mirrored
		// into the character data. The announce panel refreshes only when the level actually
		// changed.
		if( bySkID == 0 )
		{
			int oldLevel	= HordeAnnounce.byLevel;
			HordeAnnounce.byLevel = msg.byLevel2;
			ChaID.sData.byHordeLevel92 = msg.byLevel2;
			if (oldLevel != msg.byLevel2)
			{
				M3UIHorde.StatsHordeAnnounce_now();
			}
			HordeGatherSCard.hordeGather = msg;
			// The hall building is refreshed on every level message, whether or not the level
			// changed.
			HordeGatherSCard.UpgradeToBuild();
			M3UIDonate.StatsUpdateDonate();
			M3StageDonate.StatsOnSkillPointUpdate();
		} else
		if( HordeGatherSCard.s_HordeSkillMap.ContainsKey( bySkID ) )
		{
			// The old entry is held in hpro before it is replaced so the two levels can be
			// compared; a level change requests a fresh ship list.
			HordeSkill hpro				= HordeGatherSCard.s_HordeSkillMap[bySkID];
			HordeGatherSCard.s_HordeSkillMap[bySkID] = msg;

			M3UIDonate.StatsUpdateDonate();
			M3CC_HORDE_SKILL.ToStatsHordeGather();
			M3StageDonate.StatsOnSkillPointUpdate();
			// change
			bool levelup				= hpro.byLevel2 != msg.byLevel2;
			if( levelup )
			{
				ShipData.ReqShipList();
			}
		} else
		{
			// Skill IDs not yet in the map go to ToStatsHordeSkillRst, which updates the
			// character's stored level only when the ID is one of 501 to 504.
			M3CC_HORDE_SKILL.ToStatsHordeSkillRst( ref msg ); 
		}

	} 

	public static void AckHordeDataRst_challenge( byte[] data, int n ) // 关卡被挑战
	{
		// The message is ignored while the character has no horde, meaning a horde ID of 0.
		if( HordeAnnounce.qwHordeID1 == 0 )
			return;
		int csize					= xd_gameware.getsize<HordeChallengeShip>();
		HordeChallengeShip stms		= xd_pack.ByteToStruct<HordeChallengeShip>( data, 1+n );
		HordeBossSCard card			= new HordeBossSCard();
		card.wID1					= stms.wID1;
		// Six HordeChallengeShipDesc entries follow the HordeChallengeShip header directly, and
		// the loop below reads exactly six.
		card.byShipDesc				= xd_pack.ByteToStructArray<HordeChallengeShipDesc>( data, 1+n+csize, 6 );		
		int sum						= 0;
		for( int i=0; i<6; i++ )
		{
			sum += card.byShipDesc[i].wNum2;
		}
		Dictionary<int, HordeBossSCard> BossMap = HordeChallengeSCard.s_EliteMap ;
		// A total of zero ships marks the stage as gone. For example, six entries that each have
		// wNum2 = 0 give a sum of 0, so the ID is recorded in s_IsGoneMap with value 0 and removed
		// from s_EliteMap, and each counter is set to its map's new size.
		if( sum < 1 )
		{
			Dictionary<int, int> IsGoneMap = HordeChallengeSCard.s_IsGoneMap ;
			if( !IsGoneMap.ContainsKey( card.wID1 ) )
			{
				HordeChallengeSCard.s_IsGoneMap.Add( card.wID1, 0 );
				HordeChallengeSCard.byNumGone3	= IsGoneMap.Count;
			}
			if( BossMap.ContainsKey( card.wID1 ) )
			{
				HordeChallengeSCard.s_EliteMap.Remove( card.wID1 );
				HordeChallengeSCard.byNumChallenge2 = HordeChallengeSCard.s_EliteMap.Count;
			}
		}else
		if( BossMap.ContainsKey( card.wID1 ) ) {
			// A stage that still holds ships replaces its existing card; byNumChallenge2 changes
			// only when a new ID is added.
			HordeChallengeSCard.s_EliteMap[card.wID1] = card;
		} else {
			HordeChallengeSCard.s_EliteMap.Add( card.wID1, card );
			HordeChallengeSCard.byNumChallenge2 = HordeChallengeSCard.s_EliteMap.Count;
		}
		// The UI refresh runs in every case, including for a stage that was just removed.
		M3HordeChallenge.UpdateHordeBoss_now( card.wID1 );
	} 

	public static void AckHordeDataRst_setword( byte[] data, int n ) // 军团公告
	{
		int csize			= xd_gameware.getsize<HordeWord>();
		HordeWord stms		= xd_pack.ByteToStruct<HordeWord>( data, 1+n );
		// A word length of 0 leaves both texts unchanged; otherwise the bySize2 bytes right after
		// the HordeWord header are decoded.
		if( stms.bySize2 > 0 )
		{
			byte[] szWord	= new byte[stms.bySize2] ;
			System.Array.Copy( data, 1+n+csize, szWord, 0, stms.bySize2 );
			string word		= xd_gameware.BytesToStr( szWord );
			// Type 1 sets the announcement and refreshes its panel, type 0 sets the introduction
			// without a refresh, and any other type is dropped.
			if (stms.byType1 == 1)
			{
				HordeAnnounce.szAnnounce = word;
				M3UIHorde.StatsHordeAnnounce_now();
			}else if( stms.byType1 == 0 ) {
				HordeAnnounce.szIntro = word;
			}
		}
	} // 军团公告

} // HordePush

/// <summary>
/// 各种卡片信号
/// </summary>
public class HordeSCard
{
	/// <summary>
	/// Sort key for HordeLowToHighComparer; lower values come first.
	/// </summary>
	public int			BySortID;			// 排序名次
	public UInt64		qwHordeID1;			// 军团的ID
	public int			byLevel;			// 等级	
	public string		name;				// 军团名
	public string 		nick;	            // 军团简称
	public int			byNum4;				// 成员队数量			
	public int			Power5;				// 战力			
	public int			byIconPat;			// 图案样式			
	public int			byIconColor;		// 颜色			
	public int			byIconShape;		// 形状			
	public int			byOpen;				// 加入开关
}

public class HordeManSCard
{
	/// <summary>
	/// Set from the map count when the push handlers insert the card; the member and contribution
	/// lists sort on it in ascending order.
	/// </summary>
	public int			BySortID;			// 排序名次
	public UInt64		qwID1;
	public string		name;
	public int			byLevel4;
	public int			byJob5;
	public int			nPower6;
	public int			nPoint7;
	public int			nLastLoginTime8;
	public int			nPointToday9;
	public int			nPointDaily10;
}


public class HordeReqSCard
{
	public int			BySortID;			// 排序名次
	public UInt64		qwID1;				// 申请者ID
	public string		name;				// 申请者名称
	/// <summary>
	/// M3CC_HORDE filters on this value: 1 goes to the invite list and 2 goes to the request list.
	/// </summary>
	public int			byType4;				// 请求类型
	public int			nPower5;				// 战力
}

public class HordeBossSCard
{
	public int						wID1;				// 关卡id
	/// <summary>
	/// Starts empty; AckHordeDataRst_challenge replaces it with the six entries read from the
	/// payload.
	/// </summary>
	public HordeChallengeShipDesc[]	byShipDesc = new HordeChallengeShipDesc[0]; // 具有的6种船数量
}
/// <summary>
/// 军团挑战数据
/// </summary>
public static class HordeChallengeSCard
{
	public static int byChallenge1;  // 今日已挑战过的数量
	public static int byNumChallenge2; // 明日挑战的数量
	public static int byNumGone3; // 明日重排的数量
	public static int byNumGot4; // 经验值
	public static Dictionary<int, HordeBossSCard>  s_EliteMap; // 可挑战的关卡精英
	public static Dictionary<int, int>  s_IsGoneMap; // 是否挑战过了(0没挑战)

	/// <summary>
	/// Both maps are created once here and are never reassigned, so they are never null;
	/// ResetChallengeData clears them in place.
	/// </summary>
	static HordeChallengeSCard()
	{
		s_IsGoneMap		= new Dictionary<int, int>(10);
		s_EliteMap		= new Dictionary<int, HordeBossSCard>(10);
	}

	/// <summary>
	/// Returns null for IDs that are not currently challengeable, including stages that were
	/// removed after being marked gone.
	/// </summary>
	public static HordeBossSCard GetBoss( int wID1 )
	{
		if( s_EliteMap.ContainsKey( wID1 ) ) {
			return s_EliteMap[wID1];
		}
		return null;
	}
	public static void ResetChallengeData()
	{

		byChallenge1 = 0;
		byNumChallenge2 = 0;
		byNumGone3 = 0;
		byNumGot4 = 0;
		s_EliteMap.Clear ();
		s_IsGoneMap.Clear ();
	}
} // HordeChallengeSCard

/// <summary>
/// Holds sorted snapshots of the HordeData maps for UI paging. Each Copy method rebuilds one list,
/// and the Get accessors read by index with bounds checking, so a list must be copied before it is
/// read.
/// </summary>
public static class M3CC_HORDE
{
	public static List<HordeManSCard> IDs_man			= new List<HordeManSCard>();
	public static List<HordeManSCard> IDs_gongxian		= new List<HordeManSCard>();
	public static ArrayList IDs_annals					= new ArrayList();
	public static List<HordeSCard> IDs_horde			= new List<HordeSCard>();
	public static List<HordeReqSCard> IDs_invite		= new List<HordeReqSCard>();
	public static List<HordeReqSCard> IDs_hordereq		= new List<HordeReqSCard>();
	public static List<int> IDs_horde_boss				= new List<int>();
	public static List<mb_horde_skill_limit> IDs_horde_skill = new List<mb_horde_skill_limit>();
	/// 成员贡献
	public static void CopyGongXianToList()
	{
		// A new list is allocated on each call, so any reference to the previous list keeps the
		// old snapshot.
		IDs_gongxian = new List<HordeManSCard>( HordeData.s_GongXianMap.Values );
		IDs_gongxian.Sort( new HordeManLowToHighComparer() );
	}
	/// 成员属性值
	/// pageset 第一页会设置责任队长
	public static void CopyHordeManToList( int pageset )
	{
		IDs_man = new List <HordeManSCard>( HordeData.s_HordeManMap.Values );
		IDs_man.Sort( new HordeManLowToHighComparer() );
		// Only page 0 rebuilds IDs_boss. It is cleared and then filled from the first ten sorted
		// members whose job is 2; with 25 members, only indices 0 to 9 are scanned. The
		// character's own job is then re-read from its member card.
		if( pageset == 0 )
		{
			HordeAnnounce.IDs_boss.Clear();
			int n = Mathf.Min( 10, IDs_man.Count );
			for( int i=0; i<n; ++i)
			{
				HordeManSCard hd = IDs_man[i];
				if( hd.byJob5 == 2 )
				{
					HordeAnnounce.IDs_boss.Add( hd.qwID1 );
				}
			}
			if( HordeData.s_HordeManMap.ContainsKey( ChaID.qwCharID ) )
			{
				HordeManSCard hd = HordeData.s_HordeManMap[ChaID.qwCharID] ;
				HordeAnnounce.myJob = (byte)hd.byJob5; // 更新自已职务
			}
		}
	}
	/// 军团列表
	public static void CopyHordeToList()
	{
		IDs_horde = new List <HordeSCard>( HordeData.s_HordeMap.Values );
		IDs_horde.Sort( new HordeLowToHighComparer() );
	}
	/// 得到我的邀请
	public static void CopyInviteToList ()
	{
		IDs_invite.Clear ();
		// IDs_invite is cleared and refilled in place rather than reallocated, and it stays in map
		// enumeration order with no sort.
		foreach (HordeReqSCard value in HordeData.s_MyInviteMap.Values) {
			if( value.byType4 == 1 ) // type: 1邀请我, 2想加入我
				IDs_invite.Add( value ); // type: 1邀请我, 2想加入我
		}
	}
	/// 申请列表
	public static void CopyHordeReqToList ()
	{
		IDs_hordereq.Clear ();
		foreach (HordeReqSCard value in HordeData.s_HordeReqMap.Values) {
			if( value.byType4 == 2 ) // type: 1邀请我, 2想加入我
				IDs_hordereq.Add( value ); // type: 1邀请我, 2想加入我
		}
		// Only type-2 entries are kept, and they are then ordered by BySortID.
		IDs_hordereq.Sort( new HordeReqLowToHighComparer() );
	}
	/// <summary>
	/// 军团挑战列表
	/// </summary>
	public static void CopyHordeBossToList()
	{
		// Challenge stage IDs come from the table keys and are sorted numerically.
		IDs_horde_boss = new List<int>( mb_horde_sp.horde_challenge_map.Keys );
		IDs_horde_boss.Sort();
	}
	/// <summary>
	/// 重置列表数据
	/// </summary>
	public static void ResetHordeDataList()
	{
		// IDs_horde and IDs_horde_boss are not cleared here.
		IDs_annals.Clear();
		IDs_hordereq.Clear();
		IDs_horde_skill.Clear();
		IDs_invite.Clear();
		IDs_man.Clear();
		IDs_gongxian.Clear();
	}
	/// <summary>
	/// 技能列表
	/// </summary>
	public static void CopyHordeSkillToList()
	{
		IDs_horde_skill = new List<mb_horde_skill_limit>( mb_horde_sp.horde_skill_limit_map.Values );
		// Skills are ordered by limitGrade, ascending.
		IDs_horde_skill.Sort( new UnlockLowToHighComparer() );
	}
	public static HordeManSCard GetHordeMan( int item )
	{
		int n = IDs_man.Count;
		// Indices outside 0 to Count - 1 return null; on an empty list every index does.
		if( item < 0 || item > n-1 )
			return null;
		return IDs_man[item];
	}
	public static HordeManSCard GetGongXian( int item )
	{
		int n = IDs_gongxian.Count;
		if( item < 0 || item > n-1 )
			return null;
		return IDs_gongxian[item];
	}
	public static HordeSCard GetHorde( int item )
	{
		int n = IDs_horde.Count;
		if( item < 0 || item > n-1 )
			return null;
		return IDs_horde[item];
	}
	public static HordeReqSCard GetMyInvite( int item )
	{
		int n = IDs_invite.Count;
		if( item < 0 || item > n-1 )
			return null;
		return IDs_invite[item];
	}
	/// 军团申请信息
	public static HordeReqSCard GetHordeReq( int item )
	{
		int n = IDs_hordereq.Count;
		if( item < 0 || item > n-1 )
			return null;
		return IDs_hordereq[item];
	}

	public static int GetHordeSkillID( int item )
	{
		int n = IDs_horde_skill.Count;
		// Out-of-range indices return 0 instead of null, so 0 also serves as the no-skill value.
		if( item < 0 || item > n-1 )
			return 0;
		mb_horde_skill_limit card = IDs_horde_skill[item];
		return card.nID;
	}
	class HordeManLowToHighComparer : IComparer<HordeManSCard>
	{
		public int Compare(HordeManSCard x, HordeManSCard y)
		{
			HordeManSCard a = (HordeManSCard)x;
			HordeManSCard b = (HordeManSCard)y;
			
			// Ascending by BySortID. Equal IDs compare as 0, and List.Sort is not stable, so the
			// relative order of ties is not fixed.
			return a.BySortID - b.BySortID;
		}
	} // 升序

	class HordeLowToHighComparer : IComparer<HordeSCard>
	{
		public int Compare(HordeSCard x, HordeSCard y)
		{
			HordeSCard a = (HordeSCard)x;
			HordeSCard b = (HordeSCard)y;
			
			return a.BySortID - b.BySortID;
		}
	} // 升序

	class HordeReqLowToHighComparer : IComparer<HordeReqSCard>
	{
		public int Compare(HordeReqSCard x, HordeReqSCard y)
		{
			HordeReqSCard a = (HordeReqSCard)x;
			HordeReqSCard b = (HordeReqSCard)y;
			
			return a.BySortID - b.BySortID;
		}
	} // 升序

	class UnlockLowToHighComparer : IComparer<mb_horde_skill_limit>
	{
		public int Compare(mb_horde_skill_limit x, mb_horde_skill_limit y)
		{
			mb_horde_skill_limit a = x;
			mb_horde_skill_limit b = y;
			return a.limitGrade - b.limitGrade;
		}
	} // 升序
}

/// <summary>
/// Init must run before SetSignet because it resolves the sprites and the label under signet.
/// SetSAtlas must also have been called, since SetSignet draws through mAtlas.
/// </summary>
public class HordeSignet : MonoBehaviour
{
	public GameObject signet;

	UISprite mIcon;
	UISprite mShape;
	UISprite mBorder;

	IconAtlasList mAtlas;
	
	/// <summary>
	/// Indexed directly by byIconColor, so valid colors are 0 to 10; the same entry tints both the
	/// shape and the nick background.
	/// </summary>
	static public Color32[] snIconColor  = 
	{
		new Color32( 255, 255, 255,  96 ), // (0,0,0)
		new Color32( 196,  30,  59, 255 ), // (255,0,0)
		new Color32( 255, 125,  10, 255 ), // (255,127,0)
		new Color32( 171, 212, 115, 255 ), // (255,255,0)
		new Color32( 105, 204, 240, 255 ), // (0,255,0)
		new Color32( 245, 140, 186, 255 ), // (0,255,255)
		new Color32( 100, 245, 105, 255 ), // (0,0,255)
		new Color32(  36,  89, 255, 255 ), // (255,0,255)
		new Color32( 148, 130, 202, 255 ), // (255,255,255)
		new Color32( 199, 156, 110, 255 ), // (127,127,127)
		new Color32(  45, 155, 120, 255 ), // (127,255,0)
	};

	UISprite bantor;
	UILabel hordeNick;

	public void Init()
	{
		Transform signetT = signet.transform;
		mBorder				= M3CC_LABEL.FindCall_img( signetT, "iBorder" );
		mIcon				= M3CC_LABEL.FindCall_img( signetT, "signet" );
		mShape				= M3CC_LABEL.FindCall_img( signetT, "shape" );

		hordeNick = M3CC_LABEL.FindCall_label( signetT, "nick/Label" );
		bantor = M3CC_LABEL.FindCall_img(signetT, "nick/bantor");
		M3CC_LABEL.SetTeLabelScale( hordeNick, M3CC_LABEL.FONT_DESC_003 );
	}

	public void SetSAtlas( IconAtlasList atlas )
	{
		mAtlas			= atlas;
	}

	public void SetSignet( string nick, int byIconColor, int byIconShape, int byIconPat )
	{
		// Sprite names are zero-padded to three digits: shape 7 and pattern 12 give
		// signet_border_007, signet_shape_007 and signet_012, so the border and the shape always
		// share the shape index.
		mAtlas.SetSprite( mBorder, "signet_border_" + byIconShape.ToString( "D3" ) );
		mAtlas.SetSprite( mIcon, "signet_" + byIconPat.ToString( "D3" ) );
		mAtlas.SetSprite( mShape, "signet_shape_" + byIconShape.ToString( "D3" ) );

		mShape.color = snIconColor[byIconColor];
		bantor.color = snIconColor[byIconColor];
		// A non-empty nick is wrapped in brackets, so ABC becomes [ABC]; a null or empty nick is
		// assigned unchanged.
		if( !string.IsNullOrEmpty( nick ) )
		{
			hordeNick.text = string.Format( "[{0}]", nick );
		}else{
			hordeNick.text = nick;
		}
	}
}

public static class HordeSignetShortcut
{
	/// <summary>
	/// Does nothing when the signet is null. Because HordeSignet is a Unity object, this check also
	/// catches destroyed components.
	/// </summary>
	public static void SetSignetX( this HordeSignet s, string nick, int byIconColor, int byIconShape, int byIconPat )
	{
		if( s == null )
		{
			return;
		}
		s.SetSignet( nick, byIconColor, byIconShape, byIconPat );
	}
}

public static class HordeGatherSCard
{
	public static int	byMetal1;		// 我军团的金属强化次数	
	public static int	byOil2;		// 我军团的晶体强化次数	
	public static int	bySilicon3;		// 我军团的硅强化次数	
	public static int	byUranium4;		// 我军团的铀强化次数	
	public static int	byGold5;		// 我军团的贵金属强化次数	
	public static int[]	byGatherCount = new int[6];		// 个人拥有6种资源各自累计采集的总次数

	public static int	byNum6;		// 人数

	public static HordeSkill hordeGather = new HordeSkill(); // => 军团繁荣度等级

	public static int nCD1;
	public static int by5Use2;		// 5次需要多少金融点
	public static int by10Use3;		// 10次需要多少金融点

	public static int byNum4;		
	public static Dictionary<int, HordeSkill> s_HordeSkillMap; // 军团技能
	/// <summary>
	/// The skill map is created once here and is never reassigned, so it is never null.
	/// </summary>
	static HordeGatherSCard()
	{
		s_HordeSkillMap		= new Dictionary<int, HordeSkill>();
	}
	/// 技能升级
	///hordelist 1 4=> 恒星工厂,行星工厂,修理,上层区域
	/// point 调用需要按贡献值升级
	/// SP: 502 503 504 501
	public static void UpgradeSkill( int bySkillID, int num )
	{
		// Unknown skill IDs are ignored.
		if( !s_HordeSkillMap.ContainsKey( (int)bySkillID ) )
			return;
		HordeSkill hpro = s_HordeSkillMap[ (int)bySkillID ];
		int NXtlevel					= 1 + hpro.byLevel2;
		int skid						= hpro.wSkillID1;
		// The table row for the next level is keyed by skill ID and level, combined through
		// mb.LvAndIDToInt32.
		int id							= mb.LvAndIDToInt32( skid, NXtlevel );
		// Points are added before the lookup, so they still accumulate when no next-level row
		// exists, and in that case no toast is shown.
		hpro.nPoint3 = hpro.nPoint3 + num;
		if( mb_horde_sp.horde_skill_map.ContainsKey( id ) )
		{
			mb_horde_skill tables		= mb_horde_sp.horde_skill_map[id];
			// At most one level is gained per call. At level 2 with 80 points, adding 30 against a
			// 100-point row gives level 3 with 10 points left, even if a larger remainder would
			// cover another level.
			if( hpro.nPoint3 >= tables.nPoints ) // 贡献值大于升级所需
			{
				hpro.byLevel2 =  (byte)NXtlevel;
				hpro.nPoint3 -= tables.nPoints;
				string szTips = mb.GetLangByTag( "alliance_event_tip_129" ); // 您的军团科技[$1]升级了!
				// The level-up toast is shown only when the skill has a display entry.
				if( mb_horde_sp.horde_skill_app_map.ContainsKey( skid ) )
				{
					mb_horde_skill_app horde_skill_app = mb_horde_sp.horde_skill_app_map[ skid ];
					string szSkill = mb.GetLangByTag( horde_skill_app.szName );
					M3UIAck.GO_ack( string.Format( szTips, szSkill, hpro.byLevel2 ), null );
				}
			} else {
				string szTips = mb.GetLangByTag( "donatePoint" ); // 捐献军团了[$1]点贡献值!
				M3UIAck.GO_ack( string.Format( szTips, num ), null );
			}
		}
		// The updated record is written back under the same key.
		s_HordeSkillMap[ (int)bySkillID ]	= hpro;
		
	}
	/// <summary>
	/// 军团简要信息/军团升级
	///point 调用需要按贡献值升级
	/// </summary>
	/// <param name="num">Number.</param>
	public static void UpgradeHorde( int num )
	{
		// Follows the same rule as UpgradeSkill, applied to hordeGather, with rows keyed by the
		// next level alone and exp as the threshold. Level 4 with 950 points plus 100, against a
		// 1000-exp row, gives level 5 with 50 left.
		HordeSkill hpro				= hordeGather;
		int NXtlevel				= 1 + hpro.byLevel2;
		hpro.nPoint3 = hpro.nPoint3 + num;
		if( mb_horde_sp.horde_map.ContainsKey( NXtlevel ) )
		{
			mb_horde tables		= mb_horde_sp.horde_map[NXtlevel];
			if( hpro.nPoint3 >= tables.exp ) // 贡献值大于升级所需
			{
				hpro.byLevel2 =  (byte)NXtlevel;
				hpro.nPoint3 -= tables.exp;
				string szTips = mb.GetLangByTag("alliance_event_tip_128"); // 恭喜！军团繁荣度升级到[$1]级
				M3UIAck.GO_ack( string.Format( szTips, hpro.byLevel2 ), null );
			} else {
				string szTips = mb.GetLangByTag( "donatePoint" ); // 捐献军团了[$1]点贡献值!
				M3UIAck.GO_ack( string.Format( szTips, num ), null );
			}
		}
		hordeGather					= hpro;
	}
	// 升级事件
	public static void UpgradeToBuild()
	{
		int cell_id					= 18; // 军团大厅位置 18
		M3Cityland.UpdateBuild_now( cell_id,  1 );
	}
}
// 军团成就比率(BUFF)
public static class M3CC_HORDE_SKILL
{
	/// <summary>
	/// Buff values derived by ToStatsSkillData from the four horde skill levels.
	/// </summary>
	public static int BUFF_hit;
	public static int BUFF_dodge;
	public static int BUFF_crit;
	public static int BUFF_resist;
	static SkillSCard[] IDs = new SkillSCard[0];
	public static void ToStatsSkillData()
	{		
		// The four skill IDs pair with the character's hit, dodge, crit and resist levels in that
		// order, which is also the order of the BUFF fields below.
		IDs = new SkillSCard[]
		{ 
			new SkillSCard( 501, ChaID.sData.byHordeHit93 ),
			new SkillSCard( 502, ChaID.sData.byHordeDodge94 ),
			new SkillSCard( 503, ChaID.sData.byHordeCrit95 ),
			new SkillSCard( 504, ChaID.sData.byHordeResist96 ),
		};
		// Each buff is the skill level times one shared unit from GetCmndef; level 3 with a unit
		// of 5 gives 15.
		int unit_value = (int)xd_gameware.GetCmndef( 18, 1f );
		int[] BUFF_List = { 0, 0, 0, 0 };
		int dataLenth = IDs.Length;
		for (int i = 0; i < dataLenth; i++)
		{
			BUFF_List[i] = IDs[i].nLevel * unit_value;
		}
		BUFF_hit		= (int)BUFF_List[0];
		BUFF_dodge		= (int)BUFF_List[1];
		BUFF_crit		= (int)BUFF_List[2];
		BUFF_resist		= (int)BUFF_List[3];
	}

	public static void ToStatsHordeGather()
	{
		// Skills missing from the map count as level 0, so all four stored levels are overwritten
		// from the map before the buffs are recomputed.
		int[] IDs = new int[] { 501, 502, 503, 504 };
		byte[] byGetHordeSkillLevel = { 0, 0, 0, 0 };
		for (int i = 0; i < 4; i++) {
			int key = IDs[i];
			if (HordeGatherSCard.s_HordeSkillMap.ContainsKey( key )) {
				HordeSkill hd = HordeGatherSCard.s_HordeSkillMap[key];
				byGetHordeSkillLevel[i] = hd.byLevel2;
			}
		}
		ChaID.sData.byHordeHit93		= byGetHordeSkillLevel[0];
		ChaID.sData.byHordeDodge94		= byGetHordeSkillLevel[1];
		ChaID.sData.byHordeCrit95		= byGetHordeSkillLevel[2];
		ChaID.sData.byHordeResist96		= byGetHordeSkillLevel[3];

		ToStatsSkillData();
	}

	public static void ToStatsHordeSkillRst( ref HordeSkill pro )
	{
		int[] IDs = new int[] { 501, 502, 503, 504 };
		byte[] BUF_PRO = {
			ChaID.sData.byHordeHit93,      // hit
			ChaID.sData.byHordeDodge94,    // dodge
			ChaID.sData.byHordeCrit95,     // crit
			ChaID.sData.byHordeResist96    // resist
		};

		bool isChanged = false;
		int byskid = pro.wSkillID1;

		// Only the slot whose ID matches the incoming skill ID changes; for any other ID, all four
		// levels are written back unchanged and isChanged stays false.
		for( int i=0, iLenth=IDs.Length; i<iLenth; i++ )
		{
			int key = IDs[i];
			if( key == byskid )
			{
				isChanged = BUF_PRO[i] != pro.byLevel2;
				BUF_PRO[i] = pro.byLevel2;
				break;
			}
		}

		ChaID.sData.byHordeHit93		= BUF_PRO[0];
		ChaID.sData.byHordeDodge94		= BUF_PRO[1];
		ChaID.sData.byHordeCrit95		= BUF_PRO[2];
		ChaID.sData.byHordeResist96		= BUF_PRO[3];

		ToStatsSkillData();
		// The ship list is requested only when the level actually differed.
		if( isChanged )
			ShipData.ReqShipList();
	}
}
