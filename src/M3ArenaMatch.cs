/*
 * Drives the arena opponent tab. It shows a scrolling list of match items and the player's own
 * rank, name and level. It also shows the challenge count with a refresh cooldown, plus buttons
 * for the fight log, reward claim, reward info and cooldown skip. Init must run before Build,
 * because it sets up the fader, scroll view and roll items and binds the buttons. Build copies
 * match data from M3CC_ARENA into the roll, then SetSelfState refreshes the labels and buttons and
 * starts the Cooldown coroutine when a cooldown is pending. Reward claims and cooldown skips go
 * through server requests, and their acknowledgement callbacks update M3CC_ARENA and the buttons.
 */
using UnityEngine;
using System.Collections;

public class M3ArenaMatch : MonoBehaviour
{
	public M3SV_cr TeSV;
	public M3UIRollObjects TeRoll;

	public UILabel biaoTiLad;
	public UILabel biaoTiNamed;
	public UILabel biaoTiLevel;

	public UILabel myLadLabel;
	public UILabel myNamedLabel;
	public UILabel myLevelLabel;

	public UILabel fightTimesLabel;
	public UILabel lastLadLabel;

	public UILabel gotButtonLabel;

	public GameObject fightLogButton;
	public GameObject Button;
	public GameObject finiteButton;
	public GameObject infoButton;

	private TabFader SFader = new TabFader();

	public void Init()
	{
		SFader.Init(gameObject);
		TeSV.Init(24);
		TeRoll.Init();

		InitTabBiaoTi();
		InitTabItem();

		UIEventListener.Get(fightLogButton).onClick = M3UI_onFightLogHandler;
		M3CC_LABEL.SetTeColDepth(fightLogButton, -3.25f);

		UIEventListener.Get(Button).onClick = M3UI_onGetAwardHandler;
		M3CC_LABEL.SetTeColDepth(Button, -3.25f);

		UIEventListener.Get(finiteButton).onClick = M3UI_onFiniteHandler;
		M3CC_LABEL.SetTeColDepth(finiteButton, -3.25f);

		UIEventListener.Get(infoButton).onClick = M3UI_onInfoHandler;
		M3CC_LABEL.SetTeColDepth(infoButton, -3.25f);
	}

	private void InitTabItem()
	{
		ScrollSurface[] aObj = TeRoll.GetTab();
		for (int i = 0, iLen = aObj.Length; i < iLen; i++)
		{
			M3MatchItem item = aObj[i] as M3MatchItem;
			item.Init();
		}
	}

	private void InitTabBiaoTi()
	{
		//---biaoTi
		M3CC_LABEL.SetTeLabelScale(biaoTiLad, M3CC_LABEL.FONT_MEMO_004);
		biaoTiLad.text = mb.GetLangByTag("challenge_scene_rank");

		M3CC_LABEL.SetTeLabelScale(biaoTiNamed, M3CC_LABEL.FONT_MEMO_004);
		biaoTiNamed.text = mb.GetLangByTag("challenge_scene_name");

		M3CC_LABEL.SetTeLabelScale(biaoTiLevel, M3CC_LABEL.FONT_MEMO_004);
		biaoTiLevel.text = mb.GetLangByTag("challenge_scene_level");

		//---buttonTi
		gotButtonLabel.text = mb.GetLangByTag("daily_scene_get");
		M3CC_LABEL.SetTeLabelScale(gotButtonLabel, M3CC_LABEL.FONT_BUTTON);

		//---reTi
		M3CC_LABEL.SetTeLabelScale(fightTimesLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(lastLadLabel, M3CC_LABEL.FONT_MEMO_004);

		M3CC_LABEL.SetTeLabelScale(myLadLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(myNamedLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(myLevelLabel, M3CC_LABEL.FONT_MEMO_004);
	}

	public void Build()
	{
		//---roll
		M3CC_ARENA.CopyMatchToList();
		int nLens = M3CC_ARENA.IDs.Count;
		// If the opponent count differs from the roll's capacity, the roll is reset and resized.
		// If the count is unchanged, the existing items are refreshed in place, and only while
		// this object is active.
		if (nLens != TeRoll.Capa)
		{
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(nLens);
		}
		else if (NGUITools.GetActive(gameObject))
		{
			ToBuild_nas();
		}

		//---remind
		SetSelfState();
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}

	public void UpdateFader(float alpha)
	{
		SFader.alpha = alpha;
	}

	private void SetSelfState()
	{
		//---self-lad
		string szLadFormat = "[00FF00]{0}[-]";
		myLadLabel.text = string.Format(szLadFormat, M3CC_ARENA.nID3);

		//---self-info
		myNamedLabel.text = string.Format(szLadFormat, ChaID.szCharName);
		myLevelLabel.text = string.Format(szLadFormat, ChaID.sData.byLevel3);

		//---刷新按钮显示与否
		bool bRes = M3CC_ARENA.byResTimes4 > 0;
		M3CC_LABEL.SetButtonIcon(finiteButton, bRes && (M3CC_ARENA.wResCD5 > 0));

		string sMemo = mb.GetLangByTag("challenge_scene_challenge_count");
		int oneDayTimes = M3CC_vip.vip_EveryDayArenaTimes;
		// ToUsed is the daily allowance minus byResTimes4, so with 5 per day and byResTimes4 at 2
		// the label shows 3 of 5.
		int ToUsed = oneDayTimes - M3CC_ARENA.byResTimes4;

		// Any running countdown is stopped first, so repeated refreshes do not leave two
		// coroutines writing the same label. Stopping by name only works because Begin also starts
		// it by name.
		StopCoroutine("Cooldown");
		if (M3CC_ARENA.wResCD5 > 0 && M3CC_ARENA.byResTimes4 > 0)
		{
			Begin(M3CC_ARENA.EndResCDSecs);
		}
		else
		{
			sMemo = mb.GetLangByTag("challenge_scene_challenge_count");
			// With byResTimes4 below 1, the whole template is wrapped in red markup before
			// formatting, and the placeholders inside are still filled.
			if (M3CC_ARENA.byResTimes4 < 1)
			{
				string t = sMemo;
				sMemo = string.Format("[FF0000]{0}[-]", t);
			}

			fightTimesLabel.text = string.Format(sMemo, ToUsed, oneDayTimes);
		}

		//---刷新last
		if (M3CC_ARENA.byCanGot7 > 0)
		{
			sMemo = mb.GetLangByTag("challenge_scene_yesterday_rank");
			lastLadLabel.text = string.Format(sMemo, M3CC_ARENA.nLastID6);
		}
		else
		{
			sMemo = mb.GetLangByTag("curr_challenge_rank");
			lastLadLabel.text = string.Format(sMemo, M3CC_ARENA.nID3);
		}

		//---get
		bool bGot = (M3CC_ARENA.byCanGot7 == 1) && (M3CC_ARENA.byLootSize8 > 0);
		bool bInfo = (M3CC_ARENA.byLootSize8 > 0);

		M3CC_LABEL.SetButtonIcon(Button, bGot);
		M3CC_LABEL.SetButtonIcon(infoButton, bInfo);
	}

	private void Begin(int EndTimeSecs)
	{
		StartCoroutine("Cooldown", EndTimeSecs);
	}

	private IEnumerator Cooldown(int EndTimeSecs)
	{
		string sFrom = mb.GetLangByTag("challenge_scene_interval");

		//---remind
		int now = xd_gameware.GetCurTime();
		int secs = M3CC_ARENA.EndResCDSecs - now;

		int oneDayTimes = M3CC_vip.vip_EveryDayArenaTimes;
		int ToUsed = oneDayTimes - M3CC_ARENA.byResTimes4;

		while (secs > 0)
		{
			// Each pass recomputes the remaining seconds from the stored end time rather than
			// counting down. A long wait therefore does not drift, and clearing EndResCDSecs
			// elsewhere ends the loop after that pass.
			secs = M3CC_ARENA.EndResCDSecs - xd_gameware.GetCurTime();

			string ps = StringTime.getStringFromSecs(secs);
			fightTimesLabel.text = string.Format(sFrom, ps, ToUsed, oneDayTimes);

			yield return CoroutineTool.waitForSeconds_1;
		}

		// After expiry the cooldown state is cleared locally, the plain count text is restored,
		// the skip button is hidden and the match items are refreshed.
		M3CC_ARENA.wResCD5 = 0;
		M3CC_ARENA.EndResCDSecs = 0;

		sFrom = mb.GetLangByTag("challenge_scene_challenge_count");
		fightTimesLabel.text = string.Format(sFrom, ToUsed, oneDayTimes);

		M3CC_LABEL.SetButtonIcon(finiteButton, M3CC_ARENA.wResCD5 > 0);

		ToBuild_nas();
	}

	private void ToBuild_nas()
	{
		ScrollSurface[] aObj = TeRoll.GetTab();
		for (int i = 0, iLen = aObj.Length; i < iLen; i++)
		{
			M3MatchItem item = aObj[i] as M3MatchItem;
			item.ToBuild_now();
		}
	}

	void M3UI_onInfoHandler(GameObject go)
	{
		M3ArenaIntro inst = M3UI2DParent.GetOrCreateFrame<M3ArenaIntro>();
		if (inst == null)
			return;

		M3GameTe.TouchProtect(true);
		inst.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateFader, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateScaler, true);

		inst.Build();

		float toDepth = M3UI2DParent.GetNearDEPTH<M3UIArena>(M3UI2DParent.DEPTH_TOP4);
		inst.Popup(toDepth);
	}

	private void M3UI_onFightLogHandler(GameObject go)
	{
		M3ArenaWars inst = M3UI2DParent.GetOrCreateFrame<M3ArenaWars>();

		//---need
		if (inst == null)
			return;

		M3GameTe.TouchProtect(true);
		inst.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		
		inst.Popup(M3UI2DParent.DEPTH_TOP3);
		inst.Build();
	}

	private void M3UI_onGetAwardHandler(GameObject go)
	{
		// Claiming takes two steps: the bonus acknowledgement requests fresh arena data, and that
		// acknowledgement reruns SetSelfState to refresh labels and buttons.
		ArenaData.onAckGetArenaBonusRst = onAckGetArenaBonusRst;
		ArenaData.ReqArenaBonus();
	}

	void onAckGetArenaBonusRst()
	{
		ArenaData.onAckGetArenaRst = SetSelfState;
		ArenaData.ReqGetArena();
	}

	private void M3UI_onFiniteHandler(GameObject go)
	{
		int nPaid = xd_gameware.GetGemsFiniteNoFree(M3CC_ARENA.EndResCDSecs);
		int nMoney = (int)ChaID.sData.nGem13;
		// Because -1 is below any non-negative gem balance, the free case passes this check.
		if (nMoney < nPaid)
		{
			string memo = mb.GetLangByTag("pleaseBuyGem");
			M3UIAck.GO_ack(memo, null);
			return;
		}

		string szMemo = mb.GetLangByTag("speedUp");
		string szConfirm = string.Format(szMemo, nPaid);

		if (nPaid == -1)
		{
			// A cost of -1 selects the free speed-up message, which shows vip_SpeedUpFree divided
			// by 60, so 300 displays as 5.
			szMemo = mb.GetLangByTag("speedUpFree");
			int vip8 = M3CC_vip.vip_SpeedUpFree;
			szConfirm = string.Format(szMemo, vip8 / 60);
		}
		
		M3UIConfirm inst = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (inst == null)
			return;

		M3GameTe.TouchProtect(true);
		inst.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateFader, true);
		inst.AddOnFinished(inst.M3UI_DOUpdateScaler, true);

		inst.M3UC_SetChoice(1);
		inst.Build(szConfirm, M3UI_onFinite_OkDeleage);
		inst.Popup(M3UI2DParent.DEPTH_TOP3);
	}

	private void M3UI_onFinite_OkDeleage()
	{
		UpgradeData.onAckTEBuildFiniteRst = M3UI_onAckTEArenaFiniteRst;
		UpgradeData.ReqTEBuildFinite(13);
	}

	private void M3UI_onAckTEArenaFiniteRst()
	{
		// Clearing the end time here also makes a running Cooldown coroutine leave its loop on the
		// next pass and rebuild the match items.
		M3CC_ARENA.wResCD5 = 0;
		M3CC_ARENA.EndResCDSecs = 0;

		M3CC_LABEL.SetButtonIcon(finiteButton, M3CC_ARENA.wResCD5 > 0);
	}
}
