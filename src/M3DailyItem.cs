/*
 * A daily-task row that shows one task's name, star count, icon and condition text from
 * mb.task_map, and offers start, finish and info buttons for it. Init must run before ToBuild
 * because it caches the labels that ToBuild writes, and BindAtlas must be called before ToBuild
 * because ToBuild sets the icon through mAtlas. The give handler either asks to finish the task or
 * opens a gem-payment confirm. It stores the price in nDonebyGem, which the OK delegate reads
 * later.
 */
using UnityEngine;

public class M3DailyItem : MonoBehaviour
{
	/// <summary>
	/// Key into mb.task_map; every handler below reads it, so it must be set before the buttons can
	/// be pressed.
	/// </summary>
	public int AutoTaskID;
	IconAtlasList mAtlas;
	public GameObject	dailyGo;
	UILabel				namedLabel;
	UILabel				finiLabel;
	public UISprite			icon;
	public GameObject	infoButton;
	public GameObject	gotButton;
	public GameObject	giveButton;
	UILabel				giveButtonLabel;
	[HideInInspector]
	public int nDonebyGem;
	public GameObject[] sStar = new GameObject[5];		// Star1 Star2 Star3 Star4 Star5

	public void Init()
	{
		// The three handlers are assigned with "=", so calling Init again replaces them rather
		// than stacking them.
		UIEventListener.Get(gotButton).onClick = M3UI_onTaskGotHandler;
		UIEventListener.Get(giveButton).onClick = M3UI_onTaskGiveHandler;
		UIEventListener.Get(infoButton).onClick = M3UI_onInfoButtonHandler;

		InitTabBiaoTi();
	}

	void InitTabBiaoTi()
	{
		// The labels are found by child name: "named" and "Label" under dailyGo, and "Label" under
		// giveButton.
		namedLabel = M3CC_LABEL.FindCall_labelX(dailyGo, "named");
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_MEMO_004);
		finiLabel = M3CC_LABEL.FindCall_labelX(dailyGo, "Label");
		M3CC_LABEL.SetTeLabelScale(finiLabel, M3CC_LABEL.FONT_MEMO_005);

		giveButtonLabel = M3CC_LABEL.FindCall_labelX(giveButton, "Label");
		giveButtonLabel.text = mb.GetLangByTag("daily_scene_get");
		M3CC_LABEL.SetTeLabelScale(giveButtonLabel, M3CC_LABEL.FONT_MEMO_004);
	}

	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	public void ToBuild()
	{
		// Everything is hidden first, so a task ID missing from task_map leaves the row blank.
		ForceNoMatch();
        if (mb.task_map.ContainsKey(AutoTaskID)) {
            mb_task mrx = mb.task_map[AutoTaskID];
            namedLabel.text = mb.GetLangByTag(mrx.szName);
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            // doneConditions[1] is the star count. For example, 3 makes the first loop show
            // sStar[0..2], and the second loop continues from i = 3 to hide sStar[3..4].
            int num = mrx.doneConditions[1];
            int i = 0;
            for (i = 0; i < num; ++i) {
                NGUITools.SetActive(sStar[i], true);
            }
            for (; i < 5; ++i) {
                NGUITools.SetActive(sStar[i], false);
            }
            mAtlas.SetSprite(icon, mrx.szIconAddr);
            M3CC_LABEL.SetTeIconInst(icon, true);

            string fTemplate = mb.GetLangByTag(mrx.szFini);
            // The same doneConditions array is passed by reference to fill the localized template.
            finiLabel.text = M3CC_MISSION.GetCondits(AutoTaskID, fTemplate, ref mrx.doneConditions);
            M3CC_LABEL.SetTeLabelInst(finiLabel, true);

            int dailiesTaskID = M3CC_MISSION.DAILIES_TaskID;
            // With DAILIES_TaskID 0 only the start button shows. If it equals this row's ID (say 7
            // and 7), only the give button shows. Any other value (7 on row 8) shows neither.
            NGUITools.SetActive(gotButton, dailiesTaskID == 0);
            NGUITools.SetActive(giveButton, dailiesTaskID == AutoTaskID);
            NGUITools.SetActive(infoButton, true);

            // The daily limit defaults to 5 unless cmndef 30 exists, whose fVal is truncated to an
            // int. Once DAILIES_DoneTimes reaches the limit, the start button is shown disabled.
            int everyDay_t = 5;
            if (mb.cmndef_map.ContainsKey(30)) {
                mb_cmndef cmdtn = mb.cmndef_map[30];
                everyDay_t = (int)cmdtn.fVal;
            }
            if (M3CC_MISSION.DAILIES_DoneTimes >= everyDay_t) {
                GetButton_dis(true);
            }
            else {
                GetButton_dis(false);
            }
        }
	}

	void ForceNoMatch()
	{
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);
		M3CC_LABEL.SetTeLabelInst(finiLabel, false);
		M3CC_LABEL.SetTeIconInst(icon, false);
		NGUITools.SetActive(infoButton, false);
		NGUITools.SetActive(gotButton, false);
		NGUITools.SetActive(giveButton, false);
	}

	void M3UI_onTaskGiveHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		if (mb.task_map.ContainsKey(AutoTaskID)) {
			mb_task mrx = mb.task_map[AutoTaskID];
			// If the conditions are already met, finishing is requested with 0 and no dialog
			// opens; otherwise the player is offered completion for gems.
			bool done = M3CC_MISSION.MISSION_Done(ref mrx.doneConditions);
			if (done) {
				MissionData.ReqMissionFini(AutoTaskID, 0);
				return;
			}
			M3UIConfirm cOIp = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
			if (cOIp == null) return;

			mb_cmndef cmndef = mb.cmndef_map[48];
			int nDone = mrx.doneConditions[1];		// 后面的先忽略啦，咦子啦先
			// The cast binds before the multiply, so fVal 2.5 with nDone 3 gives 2 * 3 = 6, not 7.
			int sprice = (int)cmndef.fVal * nDone;
			nDonebyGem = sprice;
			string szTemplate = mb.GetLangByTag("gemNoCompleted");
			string swithn = string.Format(szTemplate, Currency.get_dot_1(sprice));

			// Touch protection is switched on here, and its release is queued as a finish callback
			// of the dialog, so the two stay paired.
			M3GameTe.TouchProtect(true);
			cOIp.AddOnFinished(M3GameTe.TouchProtect_dis, true);
			cOIp.AddOnFinished(cOIp.M3UI_DOUpdateFader, true);
			cOIp.AddOnFinished(cOIp.M3UI_DOUpdateScaler, true);
			cOIp.M3UC_SetChoice(1);
			cOIp.Build(swithn, M3UI_onFinite_okDelegate);

			float mDepth = M3UI2DParent.GetNearDEPTH<M3UIMission>(M3UI2DParent.DEPTH_TOP3);
			cOIp.Popup(mDepth);
		}
	}

	void M3UI_onFinite_okDelegate()
	{
		int curGem = (int)ChaID.sData.nGem13;
		// If gems are short, only an acknowledgement is shown; no request is sent and nothing is
		// deducted.
		if( curGem < nDonebyGem ){			// 钻石不足
			string title = mb.GetLangByTag("pleaseBuyGem");
			M3UIAck.GO_ack(title, null);
			return;
		}
		// Finishing is requested with 1 here, against 0 in the give handler, and the stored price
		// is deducted right after the request.
		MissionData.ReqMissionFini(AutoTaskID, 1);
		M3GameTe.Deduct_buyxx(nDonebyGem);
	}

	void M3UI_onTaskGotHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		MissionData.ReqMissionStart(AutoTaskID, 1);
	}

	void M3UI_onInfoButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		M3TaskIntro dTbK = M3UI2DParent.GetOrCreateFrame<M3TaskIntro>();
		if (dTbK == null) return;
		M3GameTe.TouchProtect(true);
		dTbK.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		dTbK.AddOnFinished(dTbK.M3UI_DOUpdateScaler, true);
		dTbK.AddOnFinished(dTbK.M3UI_DOUpdateFader, true);
		dTbK.Build(AutoTaskID);

		float mDepth = M3UI2DParent.GetNearDEPTH<M3UIMission>(M3UI2DParent.DEPTH_TOP3);
		dTbK.Popup(mDepth);
	}

	public void GetButton_dis(bool b)
	{
		// The flag is inverted: true passes false, which shows the start button as disabled.
		M3CC_LABEL.SetImageButtonInst(gotButton, !b);
	}
}
