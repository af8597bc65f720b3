/*
 * Shows one production queue entry, looked up by AutoPropTEID in PropData.s_ItemTeMap, with its
 * countdown and its finish, free and cancel buttons. ToBuild reads the entry and sets the total
 * duration in BuildTimeout. It then shows a waiting row for type 1, or otherwise starts the
 * Countdown coroutine, which redraws the bar and toggles buttons until the end time. Handlers
 * assign UpgradeData's static result callback to this row, replacing any earlier one, before
 * sending a request. A finish result moves the row to state 2, and a cancel result removes the
 * entry and reloads the item list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class M3PropTeItem : MonoBehaviour
{
	public ulong AutoPropTEID;

	private int AutoTEType;

	private IconAtlasList mAtlas;

	public UISlider timectrl;

	public UISprite propIcon;

	public UILabel propCountLabel;

	public UILabel propCountdown;

	public GameObject opFinite;

	public GameObject opCancel;

	public GameObject opFree;

	private UILabel FreeBtnLabel;

	public GameObject rowBorder;

	/// <summary>
	/// End time in the same seconds as xd_gameware.GetCurTime, read from nTimeout4.
	/// </summary>
	private int BuildEndTimeSec;

	/// <summary>
	/// Total duration, used as the progress denominator in Countdown.
	/// </summary>
	private int BuildTimeout = 1;

	public void Init()
	{
		UIEventListener.Get(this.opFinite).onClick = new UIEventListener.VoidDelegate(this.M3UI_onFiniteHandler);
		UIEventListener.Get(this.opCancel).onClick = new UIEventListener.VoidDelegate(this.M3UI_onCancelHandler);
		UIEventListener.Get(this.opFree).onClick = new UIEventListener.VoidDelegate(this.M3UI_onAccesFreeHandler);
		this.FreeBtnLabel = M3CC_LABEL.FindCall_labelX(this.opFree, "Label");
		this.FreeBtnLabel.text = mb.GetLangByTag("accelerateFree", null);
		M3CC_LABEL.SetTeLabelScale(this.FreeBtnLabel, M3CC_LABEL.FONT_BUTTON);
		// State 0 hides the bar and every button until ToBuild runs.
		this.MSUF_SetState(0);
	}

	public void BindAtlas(IconAtlasList atlas)
	{
		this.mAtlas = atlas;
	}

	/// <summary>
	/// Sends the same request as a confirmed finish, but with no dialog; Countdown shows this
	/// button only while GetGemsForFinite returns -1.
	/// </summary>
	private void M3UI_onAccesFreeHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		UpgradeData.onAckTEBuildFiniteRst = new UpgradeData.F_AckTEBuildFiniteRst(this.M3UI_onAckTEMadeFiniteRst);
		UpgradeData.ReqTEBuildFinite(this.AutoPropTEID);
	}

	/// <summary>
	/// AutoPropTEID must be a key of PropData.s_ItemTeMap, because the indexer is used unchecked
	/// and throws KeyNotFoundException otherwise.
	/// </summary>
	public void ToBuild()
	{
		Dictionary<ulong, TEMadeItem> itemTeMap = PropData.s_ItemTeMap;
		TEMadeItem tEMadeItem = itemTeMap[this.AutoPropTEID];
		this.AutoTEType = tEMadeItem.byTEType5;
		// Reset to 1 so the progress division stays defined when mb.item_map has no entry for the
		// item.
		this.BuildTimeout = 1;
		int nItemID = tEMadeItem.nItemID2;
		Dictionary<int, mb_item> item_map = mb.item_map;
		if (item_map.ContainsKey(nItemID))
		{
			mb_item mb_item = item_map[nItemID];
			// Duration for byNum3 units, passed through ACCEL_PropMadeTime.
			this.BuildTimeout = M3CC_PROP.ACCEL_PropMadeTime(tEMadeItem.byNum3, mb_item.nMadeTime);
		}
		// A zero qwItemTEID128 highlights no row; otherwise only the row whose qwID1 equals it
		// shows rowBorder.
		if (ChaID.sData.qwItemTEID128 == 0UL)
		{
			M3CC_LABEL.SetButtonIcon(this.rowBorder, false);
		}
		else
		{
			bool inst = tEMadeItem.qwID1 == ChaID.sData.qwItemTEID128;
			M3CC_LABEL.SetButtonIcon(this.rowBorder, inst);
		}
		Dictionary<int, mb_item_app> item_app_map = mb.item_app_map;
		if (item_app_map.ContainsKey(tEMadeItem.nItemID2))
		{
			mb_item_app mb_item_app = item_app_map[nItemID];
			string langByTag = mb.GetLangByTag(mb_item_app.szName, null);
			// Shows the name followed by the unit count, so a count of 3 gives the name then *3.
			string text = "[77D966]{0}*{1}[-]";
			this.propCountLabel.text = string.Format(text, langByTag, tEMadeItem.byNum3);
			M3CC_LABEL.SetTeLabelInst(this.propCountLabel, true);
			this.mAtlas.SetSprite(this.propIcon, mb_item_app.szIconAddr);
			M3CC_LABEL.SetTeIconInst(this.propIcon, true);
		}
		else
		{
			M3CC_LABEL.SetTeLabelInst(this.propCountLabel, false);
			M3CC_LABEL.SetTeIconInst(this.propIcon, false);
		}
		// Type 1 entries have no running timer: the countdown is stopped, the bar is shown empty
		// and the text reads waiting.
		if (this.AutoTEType == 1)
		{
			this.UpdateTECancel(true);
			this.propCountdown.text = mb.GetLangByTag("waiting", null);
			this.MSUF_SetState(3);
			this.timectrl.sliderValue = 0f;
		}
		else
		{
			this.BuildEndTimeSec = tEMadeItem.nTimeout4;
			this.MSUF_SetState(1);
			this.UpdateTE();
		}
	}

	/// <summary>
	/// State 0 hides the bar and buttons, and 1 shows the bar, finish and cancel. State 2 shows the
	/// same but disables all three image buttons, and 3 shows the bar and cancel without finish.
	/// opFree is always hidden here, and only Countdown shows it.
	/// </summary>
	public void MSUF_SetState(int val)
	{
		bool isActive = val == 1 || val == 2 || val == 3;
		bool isWaiting = val == 3;
		this.SetTimectrl(isActive);
		M3CC_LABEL.SetButtonIcon(this.opFree, false);
		M3CC_LABEL.SetButtonIcon(this.opFinite, isActive && !isWaiting);
		M3CC_LABEL.SetButtonIcon(this.opCancel, isActive);
		bool isFinished = val == 2;
		M3CC_LABEL.SetImageButtonInst(this.opFinite, 0 == ((!isFinished) ? 0 : 1));
		M3CC_LABEL.SetImageButtonInst(this.opCancel, 0 == ((!isFinished) ? 0 : 1));
		M3CC_LABEL.SetImageButtonInst(this.opFree, 0 == ((!isFinished) ? 0 : 1));
	}

	private void SetTimectrl(bool b)
	{
		NGUITools.SetActive(this.timectrl.gameObject, b);
	}

	private void UpdateTE()
	{
		this.SetTimectrl(true);
		this.Begin(this.BuildEndTimeSec);
	}

	private void Begin(int EndTimeSec)
	{
		// Stopping by name first keeps one countdown per row; the string form of StartCoroutine is
		// what lets StopCoroutine find it by that name.
		base.StopCoroutine("Countdown");
		base.StartCoroutine("Countdown", EndTimeSec);
	}

	private IEnumerator Countdown(int EndTimeSec)
	{
		// Remaining seconds are clamped at 0, so a past end time skips the loop and goes straight
		// to the finished display.
		int secs = EndTimeSec - xd_gameware.GetCurTime();
		if (secs < 0)
		{
			secs = 0;
		}
		int nLastSecs = Mathf.Max(0, this.BuildTimeout - secs);
		while (secs > 0)
		{
			// A cost of -1 shows the free button, a positive cost shows finish, and 0 shows
			// neither.
			int numGems = xd_gameware.GetGemsForFinite(EndTimeSec);
			M3CC_LABEL.SetButtonIcon(this.opFree, numGems == -1);
			M3CC_LABEL.SetButtonIcon(this.opFinite, numGems > 0);
			secs = EndTimeSec - xd_gameware.GetCurTime();
			nLastSecs = Mathf.Max(0, this.BuildTimeout - secs);
			// Progress is elapsed time over total: BuildTimeout 600 with 150 seconds left gives
			// 450/600 = 0.75.
			this.timectrl.sliderValue = (float)nLastSecs / (float)this.BuildTimeout;
			this.propCountdown.text = StringTime.getStringFromSecs(secs);
			// Above an hour the display refreshes every 60 seconds, otherwise every second.
			if (secs > 3600)
			{
				yield return M3CC_BUFF.wait60secs;
			}
			else
			{
				yield return M3CC_BUFF.wait1sec;
			}
		}
		// Fills the bar and disables the image buttons without changing the state set by
		// MSUF_SetState.
		this.propCountdown.text = StringTime.getStringFromSecs(0);
		this.timectrl.sliderValue = 1f;
		M3CC_LABEL.SetImageButtonInst(this.opFinite, false);
		M3CC_LABEL.SetImageButtonInst(this.opCancel, false);
		M3CC_LABEL.SetImageButtonInst(this.opFree, false);
	}

	private void M3UI_onAckTEMadeFiniteRst()
	{
		this.MSUF_SetState(2);
	}

	private void M3UI_onFiniteHandler(GameObject o)
	{
		M3CC_LABEL.PlayButtonSound();
		// A cost of -1 asks to confirm a free speed-up, with vip_SpeedUpFree divided by 60 (300
		// gives 5). Otherwise, when M3CC_ACCEL_PROP.NoEmpty() is true, the accelerator frame opens
		// for this entry. Otherwise too few gems shows a purchase message, and enough gems asks to
		// confirm the cost.
		int gemsForFinite = xd_gameware.GetGemsForFinite(this.BuildEndTimeSec);
		int numGem = (int)ChaID.sData.nGem13;
		string langByTag = mb.GetLangByTag("speedUp", null);
		string desc = string.Format(langByTag, gemsForFinite);
		if (gemsForFinite == -1)
		{
			langByTag = mb.GetLangByTag("speedUpFree", null);
			int num = M3CC_vip.vip_SpeedUpFree;
			desc = string.Format(langByTag, num / 60);
		}
		else if (M3CC_ACCEL_PROP.NoEmpty())
		{
			M3AccelProps.AutoBuildTEID = this.AutoPropTEID;
			M3AccelProps.BuildTimeout = this.BuildTimeout;
			M3AccelProps.ACCEL_PROP_Frame_X1(M3UI2DParent.DEPTH_TOP3);
			return;
		}
		else if (numGem < gemsForFinite)
		{
			string langByTag2 = mb.GetLangByTag("pleaseBuyGem", null);
			M3UIAck.GO_ack(langByTag2, null);
			return;
		}
		M3UIConfirm orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>(null);
		if (orCreateFrame == null)
		{
			return;
		}
		// Touch protection stays on while the dialog is up and is removed by its first finished
		// callback.
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		orCreateFrame.AddOnFinished(new EventDelegate.Callback(orCreateFrame.M3UI_DOUpdateFader), true);
		orCreateFrame.AddOnFinished(new EventDelegate.Callback(orCreateFrame.M3UI_DOUpdateScaler), true);
		orCreateFrame.M3UC_SetChoice(1);
		orCreateFrame.Build(desc, new Action(this.M3UI_onFinite_callback));
		orCreateFrame.Popup(M3UI2DParent.DEPTH_TOP3);
	}

	private void M3UI_onFinite_callback()
	{
		// Given to the dialog as its action; the row's result handler is set before the request
		// goes out.
		UpgradeData.onAckTEBuildFiniteRst = new UpgradeData.F_AckTEBuildFiniteRst(this.M3UI_onAckTEMadeFiniteRst);
		UpgradeData.ReqTEBuildFinite(this.AutoPropTEID);
	}

	private void M3UI_onCancelHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		M3UIConfirm orCreateFrame = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>(null);
		if (orCreateFrame == null)
		{
			return;
		}
		string langByTag = mb.GetLangByTag("prop_produce_cancel_prompt", null);
		M3GameTe.TouchProtect(true);
		orCreateFrame.Set1stOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
		orCreateFrame.AddOnFinished(new EventDelegate.Callback(orCreateFrame.M3UI_DOUpdateFader), true);
		orCreateFrame.AddOnFinished(new EventDelegate.Callback(orCreateFrame.M3UI_DOUpdateScaler), true);
		orCreateFrame.Build(langByTag, new Action(this.M3UI_TECancel_callback));
		orCreateFrame.Popup(M3UI2DParent.DEPTH_TOP3);
	}

	private void M3UI_TECancel_callback()
	{
		UpgradeData.onAckTEBuildCancelRst = new UpgradeData.F_AckTEBuildCancelRst(this.M3UI_onAckTEMadeCancelRst);
		// The cancel request carries the entry type as well as its id.
		UpgradeData.ReqTEBuildCancel(this.AutoPropTEID, this.AutoTEType);
	}

	/// <summary>
	/// Stops the countdown; inst decides whether the bar stays visible, true for a waiting row and
	/// false after a cancel.
	/// </summary>
	private void UpdateTECancel(bool inst)
	{
		this.SetTimectrl(inst);
		base.StopCoroutine("Countdown");
	}

	/// <summary>
	/// Ignores a result for an entry already gone from the map. The entry is removed locally first,
	/// and then the item list is reloaded, with the refresh callback registered before the request.
	/// </summary>
	private void M3UI_onAckTEMadeCancelRst()
	{
		Dictionary<ulong, TEMadeItem> itemTeMap = PropData.s_ItemTeMap;
		if (itemTeMap.ContainsKey(this.AutoPropTEID))
		{
			itemTeMap.Remove(this.AutoPropTEID);
			this.UpdateTECancel(false);
			UpgradeData.SetOnChaLoadRst(new EventDelegate.Callback(this.M3UI_onAckTEPropListRst), true);
			PropData.ReqItemList();
		}
	}

	/// <summary>
	/// Registered through UpgradeData.SetOnChaLoadRst before PropData.ReqItemList; refreshes the
	/// workshop lists, the working icon and M3UIMicro.
	/// </summary>
	private void M3UI_onAckTEPropListRst()
	{
		M3UIWorkshop.UpdatePropTe_now();
		M3UIWorkshop.UpdateWorkingIcon();
		M3UIMicro.StatsUpdateMicro_now(3);
	}
}
