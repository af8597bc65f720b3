/*
 * Picks and launches the next tutorial hint for the task-goto button. UpdateTaskGoto rebuilds the
 * static IDs_playgoto from GuideData.newbie_hint_map, keeping the hints whose level and saved
 * state make them due. When none are due, it falls back to the first base mission. The button
 * shows the lowest id in that list, and a click turns that id into GuideData.k_GUIDE_POINT and
 * starts the matching guide class through DONewbeiGotPoint. Progress is kept in PlayerPrefs under
 * a per-character key built from ChaID.qwCharID and the hint index, read by the check methods and
 * written by the save methods.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M3TaskGoto : MonoBehaviour
{
	private UILabel TaskBiaoTi;
	private GameObject TaskGoto;
	/// <summary>
	/// Base mission id chosen by CheckBaseMission1st, 0 when the list is empty; the click handler
	/// reads it for the upgrade, warship and build-resource jumps.
	/// </summary>
	private int TaskId;
	private GameObject BtnGoto;

	/// <summary>
	/// Values of HintNewbie.sign. CheckNewbieSignOn never reports goto or trigger hints as due, and
	/// SaveNewbieGuide stores 1 for once and trigger hints, the current time for day hints and
	/// nothing for goto hints.
	/// </summary>
	public const int k_sign_goto = 1;
	public const int k_sign_day = 3;
	public const int k_sign_once = 2;
	public const int k_sign_trigger = 4;

	/// <summary>
	/// Hint indices, also used as keys of GuideData.newbie_hint_map; DONewbeiGotPoint maps most of
	/// them to a guide class.
	/// </summary>
	public const int k_newbie_mint = 1061;
	public const int k_newbie_accelres = 1051;
	public const int k_newbie_explore = 1011;
	public const int k_newbie_dailies = 1041;
	public const int k_newbie_allians = 1021;
	public const int k_newbie_training = 1031;
	public const int k_newbie_isle = 1081;
	public const int k_newbie_buildres = 1091;
	public const int k_newbie_upgrade = 1101;
	public const int k_newbie_warship = 1111;
	public const int k_newbie_taskfini = 1121;
	public const int k_newbie_arena = 1131;
	public const int k_newbie_kingdom = 1141;
	public const int k_newbie_boss = 1151;
	public const int k_newbie_tear = 1161;
	public const int k_newbie_starlab = 1171;
	/// <summary>
	/// Due indices held as boxed ints, ascending after CheckNewbieGoto; entry 0 is what the button
	/// shows and launches.
	/// </summary>
	public static ArrayList IDs_playgoto = new ArrayList();

	/// <summary>
	/// Must run before UpdateTaskGoto, which writes to TaskBiaoTi; clicks on BtnGoto go to
	/// M3UI_onTaskGotoGuide.
	/// </summary>
	public void Init()
	{
		TaskBiaoTi = M3CC_LABEL.FindCall_labelX(this.gameObject, "Label");
		M3CC_LABEL.SetTeLabelScale(TaskBiaoTi, M3CC_LABEL.FONT_REWARD_LOC);

		BtnGoto = M3CC_LABEL.FindCall_objX(this.gameObject, "BtnGoto");
		UIEventListener.Get(BtnGoto).onClick = M3UI_onTaskGotoGuide;
	}

	/// <summary>
	/// Reads PlayerPrefs only for once hints, returning 1 after SaveNewbieGuide stored it and 0
	/// before; every other sign returns 0.
	/// </summary>
	public static int CheckNewbieGuide(HintNewbie d1)
	{
		if (d1.sign == k_sign_once) {
			// Key is GOTO:<character id>_<hint index>, e.g. character 42 and hint 1021 give
			// GOTO:42_1021, so each character on the device keeps its own progress.
			string Key = string.Format("{0}_{1}", "GOTO:"+ChaID.qwCharID, d1.guideIndex);
			return PlayerPrefs.GetInt(Key, 0);
		}

		return 0;
	}

	/// <summary>
	/// Returns 0 when the hint is due and 1 when it is not; signs other than the four constants
	/// also count as not due.
	/// </summary>
	private static int CheckNewbieSignOn(HintNewbie d1)
	{
		if (d1.sign == k_sign_day)
		{
			string Key = string.Format("{0}_{1}", "GOTO:"+ChaID.qwCharID, d1.guideIndex);
			int prev = PlayerPrefs.GetInt(Key, 0);
			int curr = xd_gameware.GetCurTime();
			// Time is counted in whole 86400-second spans since the stored time, not by calendar
			// date: stored 1000 and now 88000 give diff 87000 and days 1, so the hint is due
			// again, while now 50000 gives days 0. A stored time later than now clamps to 0 and
			// stays not due.
			int diff = Mathf.Max(0, curr-prev);
			int days = diff / (3600 * 24);
			if (days > 0) { // day changed
				return 0;
			}
			return 1; // not a day
		}
		else if (d1.sign == k_sign_once)
		{
			string Key = string.Format("{0}_{1}", "GOTO:"+ChaID.qwCharID, d1.guideIndex);
			// A missing key reads 0, so a once hint stays due until SaveNewbieGuide stores 1.
			return PlayerPrefs.GetInt(Key, 0);
		}
		else if (d1.sign == k_sign_goto || d1.sign == k_sign_trigger) {
			return 1;
		}

		return 1;
	}

	/// <summary>
	/// Makes a day hint due again by zeroing its stored time; other signs and ids not in the map
	/// are left alone.
	/// </summary>
	private static void SaveNewbieSign0(int GotoId)
	{
		Dictionary<int, HintNewbie> NewbieHint = GuideData.newbie_hint_map;
		if (!NewbieHint.ContainsKey(GotoId)) {
			return;
		}

		string Key = string.Format("{0}_{1}","GOTO:"+ChaID.qwCharID, GotoId);
		HintNewbie d1 = NewbieHint[GotoId];
		if (d1.sign == k_sign_day) {
			PlayerPrefs.SetInt(Key, 0);
		}
	}

    /// <summary>
    /// Marks a hint as done; M3UIGuide calls it when a skip is confirmed. Nothing happens for
    /// unknown ids, sign 0, or while byLevel3 is below signLevel.
    /// </summary>
    public static void SaveNewbieGuide(int GotoId)
	{
		Dictionary<int, HintNewbie> NewbieHint = GuideData.newbie_hint_map;
		if (!NewbieHint.ContainsKey(GotoId)) {
			return;
		}

		HintNewbie d1 = NewbieHint[GotoId];
		int bLevel = ChaID.sData.byLevel3;
		bool IsCanNewbie = bLevel < d1.signLevel ? true : false;
		if (d1.sign == 0 || IsCanNewbie) { return; }

		string Key = string.Format("{0}_{1}","GOTO:"+ChaID.qwCharID, GotoId);
		if (d1.sign == k_sign_day) {
			int curr = xd_gameware.GetCurTime();
			PlayerPrefs.SetInt(Key, curr);
		}
		else if (d1.sign == k_sign_goto) {
			// Goto hints save nothing and stay in newbie_hint_map.
			return;
		}
		else {
			PlayerPrefs.SetInt(Key, 1);
		}

		// Saved hints, day hints included, leave newbie_hint_map, so CheckNewbieGoto and
		// SaveNewbieSign0 no longer see them.
		if (NewbieHint.ContainsKey(GotoId)) {
			NewbieHint.Remove(GotoId);
		}
	}

	/// <summary>
	/// Starts the guide for the number after the last underscore of GuideData.k_GUIDE_POINT, e.g.
	/// guide_1011 gives 1011 and GuideExplore. A point without an underscore parses the whole
	/// string, and int.Parse throws FormatException on anything not numeric.
	/// </summary>
	public static void DONewbeiGotPoint()
	{
		mb_guide_app d1 = GuideData.DOGotcur();
		if (d1 == null) { return; }

		int offs = GuideData.k_GUIDE_POINT.LastIndexOf('_');
		int GotoId = int.Parse(GuideData.k_GUIDE_POINT.Substring(offs+1));
		// Ids with no case here, including k_newbie_upgrade and k_newbie_warship, start nothing.
		switch (GotoId)
		{
			case 1001:
			{
				GuideLotto.GotoLotto = GotoId;
				GuideLotto.StartGuide();
			} break;
			case k_newbie_explore: {
				GuideExplore.GotoExplore = GotoId;
				GuideExplore.StartGuide();
			} break;
			case k_newbie_allians: {
				GuideAllians.GotoAllians = GotoId;
				GuideAllians.StartGuide();
			} break;
			case k_newbie_training: {
				GuideTraining.GotoTraining = GotoId;
				GuideTraining.StartGuide();
			} break;
			case k_newbie_dailies: {
				GuideDailies.GotoDailies = GotoId;
				GuideDailies.StartGuide();
			} break;
			case k_newbie_accelres: {
				GuideAccelres.GotoAccelres = GotoId;
				GuideAccelres.StartGuide();
			} break;
			case k_newbie_mint: {
				GuideGoldmine.GotoGoldmine = GotoId;
				GuideGoldmine.StartGuide();
			} break;
			case k_newbie_isle: {
				GuideIsle.GotoIsle = GotoId;
				GuideIsle.StartGuide();
			} break;
			case k_newbie_buildres: {
				GuideGoUpres.StartGuide();
			} break;
			case k_newbie_taskfini: {
				GuideTaskGot.StartGuide();
			} break;
			// Arena and boss both open GuideKingdom with GotoActIdx 0; kingdom uses 1.
			case k_newbie_arena: {
				GuideKingdom.GotoActIdx = 0;
				GuideKingdom.GotoKingdom = GotoId;
				GuideKingdom.StartGuide();
			} break;
			case k_newbie_kingdom: {
				GuideKingdom.GotoActIdx = 1;
				GuideKingdom.GotoKingdom = GotoId;
				GuideKingdom.StartGuide();
			} break;
			case k_newbie_boss: {
				GuideKingdom.GotoActIdx = 0;
				GuideKingdom.GotoKingdom = GotoId;
				GuideKingdom.StartGuide();
			} break;
			case k_newbie_tear: {
				GuideTearWar.GotoTear = GotoId;
				GuideTearWar.StartGuide();
			} break;
			case k_newbie_starlab: {
				GuideStarlab.GotoStarlab = GotoId;
				GuideStarlab.StartGuide();
			} break;
		}
	}

	/// <summary>
	/// Acts on the lowest due index only, and does nothing when the list is empty or that index is
	/// not a key of newbie_hint_map; this also holds for the mission ids added by
	/// CheckBaseMission1st.
	/// </summary>
	private void M3UI_onTaskGotoGuide(GameObject go)
	{
		Dictionary<int, HintNewbie> NewbieHint = GuideData.newbie_hint_map;
		if (IDs_playgoto.Count > 0)
		{
			int k_tag = (int)IDs_playgoto[0];
			if (!NewbieHint.ContainsKey(k_tag)) {
				return;
			}

			bool k_guide_ready = true;
			// Upgrade and warship skip the guide and jump by the base mission's done conditions
			// through MissionGoto.
			if (k_tag == k_newbie_upgrade || k_tag == k_newbie_warship) {
				k_guide_ready = false;
				if (mb.task_map.ContainsKey(TaskId)) {
                    mb_task d1 = mb.task_map[TaskId];
					MissionGoto.MISSION_Goto(ref d1.doneConditions);
				}
			}
			else if (k_tag == k_newbie_buildres) {
                if (mb.task_map.ContainsKey(TaskId)) {
                    mb_task d1 = mb.task_map[TaskId];
					int LandType = d1.doneConditions[1];
					int LandLevel = d1.doneConditions[2];
					if (!BuildData.CheckExcessLandres(LandType, LandLevel)) {
						k_guide_ready = false;
						string k_tip = mb.GetLangByTag("has_no_more_emptyland");
						M3UIAck.GO_ack(k_tip, null);
					}
				}
			}

			if (k_guide_ready) {
				HintNewbie d1 = NewbieHint[k_tag];
				// DONewbeiGotPoint parses the id back out of this point, so the point must be set
				// before it runs.
				GuideData.k_GUIDE_POINT = string.Format("guide_{0}", d1.guideIndex);
				if (GuideData.DOGotcur() == null) { return; }
				// M3UIGuide's skip path reads k_GUIDE_HINT to know which hint to save as done.
				GuideData.k_GUIDE_HINT = d1.guideIndex;
				DONewbeiGotPoint();
			}
		}
    }

	/// <summary>
	/// At each byLevel3 that is a multiple of 5 (0, 5, 10, …), the alliance hint's stored time is
	/// zeroed if it is a day hint, so it can be offered again.
	/// </summary>
	public static void StatsSignNewbieGoto()
	{
		int bLevel = ChaID.sData.byLevel3;
		bool ok = bLevel%5 == 0;
		if (ok) {
			SaveNewbieSign0(k_newbie_allians);
		}
	}

	/// <summary>
	/// A hint is added when its sign is non-zero, byLevel3 has reached signLevel and
	/// CheckNewbieSignOn reports it due. Alliance, mint, starlab and kingdom hints also need their
	/// extra game-state test to pass.
	/// </summary>
	private static void CheckNewbieGoto()
	{
		IDs_playgoto.Clear();
		Dictionary<int, HintNewbie> NewbieHint = GuideData.newbie_hint_map;
		Dictionary<int, HintNewbie>.Enumerator it = NewbieHint.GetEnumerator();
		while (it.MoveNext())
		{
			HintNewbie d1 = it.Current.Value;

			int bLevel = ChaID.sData.byLevel3;
			bool IsCanNewbie = bLevel < d1.signLevel ? true : false;
			if (d1.sign == 0 || IsCanNewbie) { continue; }

			int k_ready = CheckNewbieSignOn(d1);
			if (d1.guideIndex == k_newbie_allians) { // 聯盟: 無加入聯盟
				if ((k_ready == 0) && ChaID.sData.qwHordeID91 == 0) {
					IDs_playgoto.Add(d1.guideIndex);
				}
			}
			else if (d1.guideIndex == k_newbie_mint) { // 礦場
				if ((k_ready == 0) && BuildData.GetMintIsOpen()) {
					IDs_playgoto.Add(d1.guideIndex);
				}
			}
			else if (d1.guideIndex == k_newbie_starlab) { // 星際研究
				if ((k_ready == 0) && BuildData.GetStarlabIsOpen()) {
					IDs_playgoto.Add(d1.guideIndex);
				}
			}
			else if (d1.guideIndex == k_newbie_kingdom) { // 王國戰爭
				int stat = TiledConst.getCapitalStatus();
				if ((k_ready == 0) && (stat == 1)) {
					IDs_playgoto.Add(d1.guideIndex);
				}
			}
			else if (k_ready == 0) {
				IDs_playgoto.Add(d1.guideIndex);
			}
		}
		// Ascending order puts e.g. 1011 before 1021, and the first one is shown and launched.
		IDs_playgoto.Sort();
	}

	/// <summary>
	/// CheckNewbieGoto clears the list first, so CheckBaseMission1st runs only when no hint is due
	/// and adds at most one id. The button is hidden when the list stays empty, e.g. for an empty
	/// mission list or a mission type other than 2, 3 or 4.
	/// </summary>
	public void UpdateTaskGoto() {
		CheckNewbieGoto();
		bool k_usable = false;
		int size = IDs_playgoto.Count;
		if (size > 0) {
			int k_tag = (int)IDs_playgoto[0];
			Dictionary<int, HintNewbie> NewbieHint = GuideData.newbie_hint_map;
			if (NewbieHint.ContainsKey(k_tag)) {
				HintNewbie d1 = NewbieHint[k_tag];
				TaskBiaoTi.text = mb.GetLangByTag(d1.szNewbie);
				k_usable = true;
			}
		}
		else { // 主線任務
			CheckBaseMission1st();
			k_usable = IDs_playgoto.Count > 0;
		}

		M3CC_LABEL.SetButtonIcon(this.gameObject, k_usable);
	}

	/// <summary>
	/// Uses the first entry of MissionData.s_BaseMissionList and, if it is in task_map, sets
	/// TaskBiaoTi and queues one jump id. A finished mission queues the task-finish guide;
	/// otherwise doneConditions[0] picks the jump.
	/// </summary>
	private void CheckBaseMission1st()
	{
		List<int> BaseMissionList = MissionData.s_BaseMissionList;
		if (BaseMissionList.Count < 1) {
			TaskId = 0;
		}
		else {
			TaskId = BaseMissionList[0];
			bool k_is_done = MissionData.CheckMissionComplete(TaskId);
			if (mb.task_map.ContainsKey(TaskId)) {
				mb_task d1 = mb.task_map[TaskId];
				if (k_is_done) {
					string k_done = mb.GetLangByTag("hadCompleted");
					string k_name = mb.GetLangByTag(d1.szName);
					TaskBiaoTi.text = string.Format("{0} '[ABD473]{1}[-]'", k_done, k_name);
					IDs_playgoto.Add(k_newbie_taskfini);
				}
				else {
					TaskBiaoTi.text = mb.GetLangByTag(d1.szName);
					// doneConditions[1] is read before the type test, so an unfinished mission
					// needs at least two conditions; e.g. type 3 with [1] = 2 queues the
					// build-resource guide, while [1] = 7 queues the upgrade jump.
					int SubLmt = d1.doneConditions[1];
					int MissonType = d1.doneConditions[0];
					if (MissonType == 2) {
						IDs_playgoto.Add(k_newbie_upgrade);
					}
					else if (MissonType == 3) {
						// A build mission for a mine-map building (types below 5, BUILD_ID) uses the
						// resource build guide; other buildings use the upgrade jump.
						if (SubLmt < 5) {
							IDs_playgoto.Add(k_newbie_buildres);
						} else {
							IDs_playgoto.Add(k_newbie_upgrade);
						}
					}
					else if (MissonType == 4) {
						IDs_playgoto.Add(k_newbie_warship);
					}
				}
			}
		}
	}
}
