/*
 * Holds client-side mission state in static fields: one id list per mission category, the list of
 * claimed mission ids and the completion counters. It also builds the request packets that fetch,
 * start, finish and reset missions, and applies the server's replies. Each request registers its
 * command id with M3UIWaiting before sending. Each ack handler reads its reply struct from byte 1
 * of the data, updates the lists or the daily fields in M3CC_MISSION, and then pushes a refresh to
 * M3UIMission. Completion counts come from checking each listed id's done conditions in
 * mb.task_map. A finished mission credits its rewards locally, shows a reward popup and requests a
 * new list of the same type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionData : MonoBehaviour 
{
	/// <summary>
	/// AckGetMissionRst picks these lists by reply type: 1 uses the Cha list, 2 the Base list, 3
	/// the Res list and 4 the Daily list.
	/// </summary>
	public static List<int> s_DailyMissionList = new List<int>();
	public static List<int> s_ChaMissionList = new List<int>();
	public static List<int> s_BaseMissionList = new List<int>();
	public static List<int> s_ResMissionList = new List<int>();
	public static List<int> s_MissionHadGot = new List<int>();
	static string[] NamedAward = new string[]{
		"award_type_name_10",
		"award_type_name_1",
		"award_type_name_2",
		"award_type_name_3",
		"award_type_name_4",
		"award_type_name_5",
		"award_type_name_6",
		"award_type_name_7",
		"award_type_name_10"
	};

	/// <summary>
	/// StatsMissionHadDone_now recomputes both counters, and M3UIMission reads them to show its tab
	/// markers.
	/// </summary>
	public static int Task_Count_Completed = 0;
	public static int Daily_Count_Completed = 0;
	public static int Completed_num()
	{
		return Task_Count_Completed+Daily_Count_Completed;
	}
	/// <summary>
	/// Until this is true, AckGetMissionRst stores the lists but skips the completion recount.
	/// </summary>
	public static bool Task_Status_FirstGot = false;

	public static void MissionDataClear()
	{
		s_MissionHadGot.Clear();
		s_ChaMissionList.Clear();
		s_BaseMissionList.Clear();
		s_DailyMissionList.Clear();
		s_ResMissionList.Clear();
		Task_Count_Completed = 0;
		Daily_Count_Completed = 0;
		Task_Status_FirstGot = false;
	}
	public static bool CheckMissionHadGot(int nTaskId)
	{
		return s_MissionHadGot.Contains(nTaskId);
	}
	/// <summary>
	/// One int per record, used as the element layout when AckMissionDoneRst reads the done-id
	/// array.
	/// </summary>
	struct TaskDoneID
	{
		public int nTaskID1;
	}
	/// <summary>
	/// Type becomes byType2, which the ack later uses to choose the target list. Num and type are
	/// cast to byte, so values above 255 wrap.
	/// </summary>
	public static void ReqGetMission(int num, int type, bool inst)
	{
		cts_task_recv_t pkt = new cts_task_recv_t();
		pkt.byCmd1 = 32;
		pkt.byNum3 = (byte)num;
		pkt.byType2 = (byte)type;
		pkt.byFlush4 = 0;
		//Awaiting --------
		M3UIWaiting.AddWaitingCmd(32);
		
		net.Send(pkt);
	}
	/// <summary>
	/// Same command as ReqGetMission, fixed to type 4 with a caller-chosen flush value;
	/// ReqMissionReset sends it with flush 2.
	/// </summary>
	public static void ReqGetDailies(int num, int byFlush)
	{
		cts_task_recv_t pkt = new cts_task_recv_t();
		pkt.byCmd1 = 32;
		pkt.byNum3 = (byte)num;
		pkt.byType2 = 4;
		pkt.byFlush4 = (byte)byFlush;
		
		M3UIWaiting.AddWaitingCmd(32);
		
		net.Send(pkt);
	}
	public static void AckGetMissionRst(byte[] data)
	{
		stc_task_recv_rst_t pkt = xd_pack.ByteToStruct<stc_task_recv_rst_t>(data, 1);
		// Results 0, 1 and 2 are all success. For daily replies, 1 and 2 also deduct a cost read
		// from cmndef entries 49 and 50.
		if(pkt.byRst2 == 0 || pkt.byRst2 == 1 || pkt.byRst2 == 2)
		{
			List<int>[] MissionLists = {null, s_ChaMissionList, s_BaseMissionList, s_ResMissionList, s_DailyMissionList};
			// The ids follow the fixed struct as 4-byte ints, with id i at byte 1 + nSize + 4i.
			// For example, with nSize 20 the second id starts at byte 25.
			int nSize = xd_gameware.getsize<stc_task_recv_rst_t>();//byRst2+byType3+byNum4
			
			if(pkt.byType3 == 4)
			{
				M3CC_MISSION.DAILIES_TaskID = pkt.nDailyTaskID5;
				M3CC_MISSION.DAILIES_TaskVal = pkt.byDailyTaskVal6;
				M3CC_MISSION.DAILIES_DoneTimes = pkt.byDailyDoneTimes7;
				M3CC_MISSION.DAILIES_ResetTimes = pkt.byDailyResetTimes8;
				
				if(pkt.byRst2 == 1){
					mb_cmndef RESET = mb.cmndef_map[49];
					int R = (int)RESET.fVal;
					M3GameTe.Deduct_buyxx(R);
				}
				else if(pkt.byRst2 == 2){
					mb_cmndef RESET = mb.cmndef_map[50];
					int R = (int)RESET.fVal;
					M3GameTe.Deduct_buyxx(R);
				}
			}
			
			// byType3 indexes MissionLists, whose slot 0 is null.
			List<int> ListMission = MissionLists[pkt.byType3];
			// The list is replaced by the reply, not merged with old ids.
			ListMission.Clear();
			if(pkt.byNum4 > 0)
			{
				for(int i = 0; i < pkt.byNum4; ++i)
				{
					int nt = BitConverter.ToInt32(data, 1+nSize+i*4);
					ListMission.Add(nt);
				}
			}
			if(MissionData.Task_Status_FirstGot){
				StatsMissionHadDone_now();
			}
			if(pkt.byType3 == 2){
				M3GiftShake.StatsUpdateTaskGoto();
			}
			// The UI refresh runs after the list and recount updates so the markers read fresh
			// counters.
			M3UIMission.ForceMissionUpdate_now();
			
		}
		else if(pkt.byRst2 == -2)
		{
			string WB = mb.GetLangByTag("not enough gems");
			M3UIAck.GO_ack(WB);
		}
		else
		if(pkt.byRst2 == -3)//该任务已达到重置上限，无法重置
		{
			string WB = mb.GetLangByTag("dayTask reset time limit");
			M3UIAck.GO_ack(WB);
		}
		// Logged for every result, success or failure.
		M3Debuger.Log("stc_task_recv_rst_t:{0},{1}", 
		              GCBetter.X_SByteToString(pkt.byRst2),
		              GCBetter.X_ByteToString(pkt.byNum4));
	}
	public static void ReqMissionFini(int taskID, byte useGem = 0)
	{
		cts_task_fin_t pkt = new cts_task_fin_t();
		pkt.byCmd1 = 33;
		pkt.nTaskID2 = taskID;
		pkt.byGem3 = useGem;
		
		M3UIWaiting.AddWaitingCmd(33);
		
		net.Send(pkt);
	}
	public static void AckMissionFiniRst(byte[] data)
	{
		stc_task_fin_rst_t pkt = xd_pack.ByteToStruct<stc_task_fin_rst_t>(data, 1);
		if(pkt.byRst2 == 0 || pkt.byRst2 == 1)
		{
			// If the finished task is the current daily task, the done count goes up by one but
			// never past the cap, which is cmndef entry 30 when present, otherwise 5. For example,
			// 4 becomes 5, and 5 stays 5. The current daily task is then cleared.
			if(M3CC_MISSION.DAILIES_TaskID == pkt.nTaskID3)
			{
				int x = M3CC_MISSION.DAILIES_DoneTimes;
				int v = 5;
				if(mb.cmndef_map.ContainsKey(30)){
					mb_cmndef MARK = mb.cmndef_map[30];
					v = (int)MARK.fVal;
				}
				M3CC_MISSION.DAILIES_DoneTimes = Mathf.Min(x+1, v);
				M3CC_MISSION.DAILIES_TaskID = 0;
				M3CC_MISSION.DAILIES_TaskVal = 0;
				M3UIMission.ForceDailiesUpdate_now();
			}
			// Keeps each claimed id in the list only once.
			if(!s_MissionHadGot.Contains(pkt.nTaskID3))
			{
				s_MissionHadGot.Add(pkt.nTaskID3);
			}
	
			AckGetAwardToBundle(pkt.nTaskID3);
		}
		else
		{
			// On any failure the guide is notified before the error message is shown.
			GuideGotList.AckGuideGotListErrorEvent();
			if(pkt.byRst2 == -2)//任务不存在。
			{
				string WB = mb.GetLangByTag("task is null");
				M3UIAck.GO_ack(WB);
			}
			else if(pkt.byRst2 == -5)//任务未完成。
			{
				string WB = mb.GetLangByTag("task is not finish");
				M3UIAck.GO_ack(WB);
			}
			else{
				string WB = mb.GetLangByTag("task is wrong");
				M3UIAck.GO_ack(WB);
			}
		}
		M3Debuger.Log("stc_task_fin_rst_t:{0}", GCBetter.X_SByteToString(pkt.byRst2));
	}
	
	public static void ReqMissionStart(int taskID, int byOP)
	{
		cts_task_start_t pkt = new cts_task_start_t();
		pkt.byCmd1 = 34;
		pkt.byOP2 = (byte)byOP;
		pkt.nTaskID3 = taskID;
		
		M3UIWaiting.AddWaitingCmd(34);
		
		net.Send(pkt);
	}
	public static void ReqMissionReset()
	{
		cts_task_recv_t pkt = new cts_task_recv_t();
		pkt.byCmd1 = 32;
		pkt.byNum3 = 0;
		pkt.byType2 = 4;
		pkt.byFlush4 = 2;
		
		M3UIWaiting.AddWaitingCmd(32);
		
		net.Send(pkt);
	}
	public static void AckMissionStartRst(byte[] data)
	{
		stc_task_start_rst_t pkt = xd_pack.ByteToStruct<stc_task_start_rst_t>(data, 1);
		if(pkt.byRst2 == 0)
		{
			// Op 1 makes the task the current daily task with progress 0; op 2 clears it. Other op
			// values leave the daily fields unchanged but still refresh.
			if(pkt.byOP4 == 1)
			{
				M3CC_MISSION.DAILIES_TaskID = pkt.nTaskID3;
				M3CC_MISSION.DAILIES_TaskVal = 0;
			}
			else
			if(pkt.byOP4 == 2)
			{
				M3CC_MISSION.DAILIES_TaskID = 0;
				M3CC_MISSION.DAILIES_TaskVal = 0;
			}
			M3UIMission.ForceDailiesUpdate_now();
		}
		else
		if(pkt.byRst2 == -4)//-4:任务不存在。
		{
			string WB = mb.GetLangByTag("task is null");
			M3UIAck.GO_ack(WB);
		}
		else
		if(pkt.byRst2 == -3)//-3:日常次数上限。
		{
			string WB = mb.GetLangByTag("dayTask times limite");
			M3UIAck.GO_ack(WB);
		}
		else
		{
			string WB = mb.GetLangByTag("task is wrong");
			M3UIAck.GO_ack(WB);
		}
		M3Debuger.Log("stc_task_start_rst_t:{0}", GCBetter.X_SByteToString(pkt.byRst2));
	}
	
	public static void AckMissionDoneRst(byte[] data)
	{
		stc_task_done_rst_t pkt = xd_pack.ByteToStruct<stc_task_done_rst_t>(data, 1);
		if(pkt.byRst2 == 0)
		{
			int nSize = xd_gameware.getsize<stc_task_done_rst_t>();
			
			// Mode 1 replaces the whole claimed list with the reply's wNum4 ids; other modes
			// change nothing.
			if(pkt.byMode3 == 1)
			{
				s_MissionHadGot.Clear();
				int len = pkt.wNum4;
				TaskDoneID[] done = xd_pack.ByteToStructArray<TaskDoneID>(data, nSize+1, len);
				for(int i=0; i<len; i+=1){
					s_MissionHadGot.Add(done[i].nTaskID1);
				}
			}
		}
		M3Debuger.Log("stc_task_done_rst_t:{0}", GCBetter.X_SByteToString(pkt.byRst2));
	}
	
	public static void StatsMissionHadDone_now()
	{
		// Players below level 1 get no recount, so the counters keep their old values.
		if(ChaID.sData.byLevel3 < 1){
			return;
		}
		int nBaseTaskDoneCount = 0;
		Task_Count_Completed = 0;
		StatsMissionComplete(ref s_ChaMissionList, ref Task_Count_Completed);
		nBaseTaskDoneCount = Task_Count_Completed;
		StatsMissionComplete(ref s_BaseMissionList, ref Task_Count_Completed);
		// The snapshot isolates the base-list share. For example, 2 done in the Cha list and 3 in
		// the Base list gives Task_Count_Completed 5 and nBaseTaskDoneCount 5 - 2 = 3.
		nBaseTaskDoneCount = Task_Count_Completed - nBaseTaskDoneCount;
		StatsMissionComplete(ref s_ResMissionList, ref Task_Count_Completed);
		
		Daily_Count_Completed = 0;
		// The daily count is at most 1, since only the current daily task is checked.
		int nDayTaskID = M3CC_MISSION.DAILIES_TaskID;
		if(mb.task_map.ContainsKey(nDayTaskID))
		{
			mb_task a = mb.task_map[nDayTaskID];
			bool bDone = M3CC_MISSION.MISSION_Done(ref a.doneConditions);
			if(bDone){
				Daily_Count_Completed = 1;
			}
		}
		if(nBaseTaskDoneCount > 0){
			M3GiftShake.StatsUpdateTaskGoto();
		}
		
		// The task mark turns on when either counter is above zero.
		bool bTaskMark = (Completed_num() > 0);
		M3GameTe.BeUpdateMark(M3UIPrefs.k_mark_task, bTaskMark);
	}
	/// <summary>
	/// Adds to the count without resetting it, so the caller zeroes it first. Ids missing from
	/// task_map are skipped.
	/// </summary>
	private static void StatsMissionComplete(ref List<int> IDs, ref int taskDoneCount){
		int nCapacity = IDs.Count;
		for(int i=0; i<nCapacity; i+=1)
		{
			int TaskID = IDs[i];
			if(mb.task_map.ContainsKey(TaskID))
			{
				mb_task a = mb.task_map[TaskID];
				bool bDone = M3CC_MISSION.MISSION_Done(ref a.doneConditions);
				if(bDone){
					taskDoneCount += 1;
				}
			}
		}
	}
	public static bool CheckMissionComplete(int TaskID){
		if (mb.task_map.ContainsKey(TaskID))
		{
			mb_task a = mb.task_map[TaskID];
			return M3CC_MISSION.MISSION_Done(ref a.doneConditions);
		}
		return false;
	}
	static void AckGetAwardToBundle(int nTaskID)
	{
		if(!mb.task_map.ContainsKey(nTaskID)){
			return;
		}
		mb_task a = mb.task_map[nTaskID];
		string sMessage = mb.GetLangByTag("promptTaskFinish");
		// Rewards are added straight to the local player data, without waiting for a separate
		// server update.
		ChaID.sData.nGem13 += (uint)a.giveGem;
		ChaID.sData.wHonor11 += (ushort)a.giveHonor;
		ChaID.sData.nGold14 += (uint)a.giveGold;
		ChaID.sData.nMetal15 += (uint)a.giveMetal;
		ChaID.sData.nOil16 += (uint)a.giveOil;
		ChaID.sData.nSilicon17 += (uint)a.giveSilicon;
		ChaID.sData.nUranium18 += (uint)a.giveUnranium;
		
		ChaID.sData.nExp4 += (uint)a.giveExp;
		
		// The popup reads the currency amounts from fixed slots 2 to 9; every other slot stays
		// zero.
		int[] cash1 = new int[15];
		System.Array.Clear(cash1, 0, 15);
		cash1[2] = a.giveGem;
		cash1[3] = a.giveMetal;
		cash1[4] = a.giveOil;
		cash1[5] = a.giveSilicon;
		cash1[6] = a.giveUnranium;
		cash1[7] = a.giveGold;
		cash1[8] = a.giveExp;
		cash1[9] = a.giveHonor;
		
		List<int> AWARD = new List<int>();
		bool bGetMine = false;
		// Reward arrays hold id and count pairs. With Length 5, for example, two pairs are read
		// and the last value is ignored.
		if(a.giveShip.Length > 1)
		{
			int len = a.giveShip.Length/2;
			for(int i=0; i<len; i+=1)
			{
				int taskOptID = a.giveShip[i*2];
				int taskOptCount = a.giveShip[i*2+1];
				// If any rewarded ship had zero power before its count was updated, the full ship
				// list is requested once after the loop.
				if(ShipData.CheckShipPower_zero(taskOptID)){
					bGetMine = true;
				}
				ShipData.SetMadeShipCount(taskOptID, taskOptCount, true);
				M3Cityland.UpdateShipCount_now(taskOptID);
				
				// Only positive counts are added to the popup's award list.
				if(taskOptCount>0){
					AWARD.Add(taskOptID);
					AWARD.Add(taskOptCount);
				}
			}
			if(bGetMine){
				ShipData.ReqShipList();
			}
		}
		if(a.giveItem.Length > 1)
		{
			int len = a.giveItem.Length/2;
			for(int i=0; i<len; i+=1)
			{
				int taskOptID = a.giveItem[i*2];
				int taskOptCount = a.giveItem[i*2+1];
				PropData.SetPropCount_deduct(taskOptID, taskOptCount, false);
				
				if(taskOptCount>0){
					AWARD.Add(taskOptID);
					AWARD.Add(taskOptCount);
				}
			}
		}
		int[] awdxx = AWARD.ToArray();
		// The popup variant depends on the guide count. In the guide variant, the guide's waiting
		// callback is also cleared.
		if(GuideGotxx.GetGuideGotxx_n() == 0){
			M3GotxxIntro.g_rept_x2(sMessage, ref awdxx, ref cash1);
		}else{
			M3GotxxIntro.g_rept_x3(sMessage, ref awdxx, ref cash1);
			
			M3UIGuide.SetOnGuideWaiting(null);
		}
		M3GameTe.ForceUpdateData_now();
		if(cash1[9] > 0){
			M3GameTe.Game_UpdateHonor_now();
		}
		// Requests 5 missions of the finished task's type; the reply replaces that list through
		// AckGetMissionRst.
		ReqGetMission(5, a.nType, true);
	}
}
