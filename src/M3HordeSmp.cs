/*
 * Shows one other alliance's details and its apply, join or cancel button, all read from the
 * shared OtherHorde data. Awake builds the signet icon and finds the info labels under XIntro.
 * Build then fills them and sets the button caption from whether the alliance is open and whether
 * s_MyInviteMap already holds it. A click sends one of three operation codes to HordeData with a
 * matching result callback. Those callbacks update s_MyInviteMap, tell M3HordeList about the
 * change, and close the frame.
 */
using UnityEngine;
//[Horde Info]
public class M3HordeSmp : M3UI2DFrame
{
     public GameObject XIntro;
	public UILabel biaoTi;
	public UILabel alliesNameLabel;
	private UILabel memberLabel;
	private UILabel powerLabel;
	private UILabel leaderLabel;
	private UILabel gradeLabel;
	public UILabel annouce;
	public UISprite Bantor;
	private UILabel applyLabel;
	public GameObject applyButton;
	public GameObject closeButton;
	public GameObject Border;
	//Signet
	private IconAtlasList STabAtlas;
	private HordeSignet mSignet;
	public GameObject GE;
	public GameObject MaskGE;
	private TabScaler SScaler = new TabScaler();
	/// <summary>
	/// Border sizes chosen by Build: index 0 when inst is true, index 1 otherwise.
	/// </summary>
	private static Vector3[] sourceScale = 
	{
		new Vector3(320f, 350f, 1f),
		new Vector3(320f, 310f, 1f)
	};
	void Awake()
	{
		Init();
	}
	private void Init()
	{
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);
		InitTabSignet();
		InitTabBiaoTi();
		UIEventListener.Get(applyButton).onClick = M3UI_onHordeApplyHandler;
		UIEventListener.Get(closeButton).onClick = M3UI_onCloseHandler;
	}
	void InitTabSignet()
	{
		// When the atlas prefab cannot be loaded, the method returns early and no signet is set
		// up.
		GameObject _tabAtlas_ = M3CC_LABEL.LoadUI("Icon/SignetIconAtlas");
		if(null==_tabAtlas_) return;
		GameObject _NKA_ = NGUITools.AddChild(gameObject, _tabAtlas_);
		_NKA_.name = "IconAtlas";
		STabAtlas = GCBetter.X_GetComponent<IconAtlasList>(_NKA_);
		// HordeSignet is looked up on this frame itself, not on the atlas child; it is given the
		// atlas before its own Init runs.
		mSignet = GCBetter.X_GetComponent<HordeSignet>(this);
		if(mSignet!=null)
		{
			mSignet.SetSAtlas(STabAtlas);
			mSignet.Init();
		}
	}
	private void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_003);
		biaoTi.text = mb.GetLangByTag("alliance_info_title");
		M3CC_LABEL.SetTeLabelScale(alliesNameLabel, M3CC_LABEL.FONT_HEAD_002);
		// These labels are found by name under XIntro and blanked until Build fills them.
		memberLabel = M3CC_LABEL.FindCall_labelX(XIntro, "memberLabel");
		memberLabel.text = string.Empty;
		 M3CC_LABEL.SetTeLabelScale(memberLabel, M3CC_LABEL.FONT_HEAD_004);
		powerLabel = M3CC_LABEL.FindCall_labelX(XIntro, "powerLabel");
		powerLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(powerLabel, M3CC_LABEL.FONT_HEAD_004);
		leaderLabel = M3CC_LABEL.FindCall_labelX(XIntro, "leaderLabel");
		leaderLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(leaderLabel, M3CC_LABEL.FONT_HEAD_004);
		gradeLabel = M3CC_LABEL.FindCall_labelX(XIntro, "gradeLabel");
		gradeLabel.text = string.Empty;
		M3CC_LABEL.SetTeLabelScale(gradeLabel, M3CC_LABEL.FONT_HEAD_004);
		M3CC_LABEL.SetTeLabelScale(annouce, M3CC_LABEL.FONT_HEAD_004);
		applyLabel = M3CC_LABEL.FindCall_labelX(applyButton, "Label");
		M3CC_LABEL.SetTeLabelScale(applyLabel, M3CC_LABEL.FONT_BUTTON);
	}
	private void M3UI_DOScaleOut()
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	private void M3UI_onHordeApplyHandler(GameObject go)
	{
		// Operation codes: 27 joins an open alliance directly, 5 cancels an existing application,
		// 4 sends a new one. Each code is paired with its own result callback before the request.
		int _Ops = 27;
		if(OtherHorde.byOpen==1)
		{
			HordeData.SetOnHordeOperateRst(M3UI_onAckHordeJoinRst);
			HordeData.ReqOpHordeApply(_Ops, OtherHorde.qwHordeID1);
		}
		else
		{
			// A closed alliance that is already in s_MyInviteMap gets a cancel rather than a
			// second application.
			if(HordeData.s_MyInviteMap.ContainsKey(OtherHorde.qwHordeID1))
			{
				_Ops = 5;
				HordeData.SetOnHordeOperateRst(M3UI_onAckHordeApplyCancelRst);
			}
			else
			{
				// At most 5 entries may be held in s_MyInviteMap; the sixth application is refused
				// on the client with a message.
				if(HordeData.s_MyInviteMap.Count>=5)
				{
					string _def = mb.GetLangByTag("you can appcation five alliance");
					M3CC_LABEL.SimpConfirmOkOnly(_def);
					return;
				}
				// The capacity defaults to byNum+1, so the full check passes when the level has no
				// horde_map entry. Example: memberNum 30 with byNum 30 gives 30 <= 30, so the
				// alliance is reported full.
				int _btx_v = 1+OtherHorde.byNum;
				if(mb_horde_sp.horde_map.ContainsKey(OtherHorde.byLevel))
				{
					mb_horde _qef = mb_horde_sp.horde_map[OtherHorde.byLevel];
					_btx_v = _qef.memberNum;
				}
				//公会已满，无法加入
				if(_btx_v <= OtherHorde.byNum)
				{
					string _de = mb.GetLangByTag("alliance is full not join");
					M3CC_LABEL.SimpConfirmOkOnly(_de);
					return;
				}
				_Ops = 4;
				HordeData.SetOnHordeOperateRst(M3UI_onAckHordeApplyRst);
			}
			HordeData.ReqOpHordeApply(_Ops, OtherHorde.qwHordeID1);
		}
	}
	private void M3UI_onAckHordeJoinRst()
	{
		// A direct join leaves the alliance list flow: the joined state is switched on, M3UIHorde
		// is told to refresh on its next update, and this frame is destroyed.
		M3UIJoin.BeJoinFromHorde();
		M3UIHorde.SetFirstUpdateMyHordeFalse();
		M3UI2DParent.DestroyFrame<M3HordeSmp>();
	}
	private void M3UI_onAckHordeApplyRst()
	{
		string _applied102_ = mb.GetLangByTag("alliance_scene_join_tip");
		string _applied103_ = string.Format(_applied102_,OtherHorde.szName);
		M3UIAck.GO_ack(_applied103_, null); 
		// A local entry with byType4 = 1 records the new application, so the button caption and
		// the 5-entry limit see it without waiting for the server list.
		if(!HordeData.s_MyInviteMap.ContainsKey(OtherHorde.qwHordeID1))
		{
			HordeReqSCard _applied106_ = new HordeReqSCard();
			_applied106_.byType4 = 1;
			_applied106_.name = OtherHorde.szName;
			_applied106_.qwID1 = OtherHorde.qwHordeID1;
			HordeData.s_MyInviteMap.Add(_applied106_.qwID1, _applied106_);
			// The list is notified by alliance ID so that row's state is redrawn.
			M3HordeList.StatsUpdateSetHorde(_applied106_.qwID1);
		}
		DismissPanel();
	}
	private void M3UI_onAckHordeApplyCancelRst()
	{
		string _tips = mb.GetLangByTag("alliance_list_cancel_apply_success");
		M3UIAck.GO_ack(_tips, null);
		if(HordeData.s_MyInviteMap.ContainsKey(OtherHorde.qwHordeID1))
		{
			// The entry is removed only if present; either way the tip is shown and the panel
			// closes.
			HordeData.s_MyInviteMap.Remove(OtherHorde.qwHordeID1);
			M3HordeList.StatsUpdateSetHorde(OtherHorde.qwHordeID1);
		}
		DismissPanel();
	}
	private void M3UI_onCloseHandler(GameObject go)
	{
		M3UI_DOScaleOut();
	}
	/// <summary>
	/// Fills the panel from OtherHorde; inst chooses the border size and whether the apply button
	/// shows its icon.
	/// </summary>
	public void Build(bool inst)
	{
		string _string = mb.GetLangByTag("alliance_info_name");
		alliesNameLabel.text = string.Format("[{0}] {1}", OtherHorde.szNick, OtherHorde.szName);
		_string = mb.GetLangByTag("alliance_info_number");
		// Direct indexing: OtherHorde.byLevel must be a key of horde_map here, or the Dictionary
		// lookup throws.
		mb_horde _hordeLv = mb_horde_sp.horde_map[OtherHorde.byLevel];
		memberLabel.text = string.Format(_string, OtherHorde.byNum,  _hordeLv.memberNum);
		_string = mb.GetLangByTag("alliance_list_scene_power");
		// Power is formatted with Currency.get_dot_2 and the level is shown as a raw number.
		string _Formo1 = Currency.get_dot_2(OtherHorde.nPower);
		powerLabel.text = string.Format("{0}: {1}", _string, _Formo1);
		_string = mb.GetLangByTag("alliance_info_leader");
		leaderLabel.text = string.Format(_string, OtherHorde.szLeaderName);
		_string = mb.GetLangByTag("alliance_scene_level");
		gradeLabel.text = string.Format("{0}: {1}", _string, OtherHorde.byLevel);
		annouce.text = OtherHorde.szIntro;
		// snIconColor is indexed by byIconColor; the three-argument Unity Color constructor keeps
		// the RGB and sets alpha to 1.
		Color _colo_ = (Color)HordeSignet.snIconColor[(int)OtherHorde.byIconColor];
		Bantor.color = new Color(_colo_.r, _colo_.g, _colo_.b);
		HordeSignetShortcut.SetSignetX(mSignet, OtherHorde.szNick, OtherHorde.byIconColor
									,OtherHorde.byIconShape, OtherHorde.byIconPat);
		SetApplyButtonBiaoTi();
		int _n = inst? 0:1;
		Border.transform.localScale = sourceScale[_n];
		M3CC_LABEL.SetButtonIcon(applyButton, inst);
	}
	private void SetApplyButtonBiaoTi()
	{
		// The caption follows the same three-way branch as the click handler: join, cancel
		// application, or apply.
		if(1==OtherHorde.byOpen)
		{
			applyLabel.text = mb.GetLangByTag("alliance_info_join");
		}
		else
		{
			if(HordeData.s_MyInviteMap.ContainsKey(OtherHorde.qwHordeID1))
			{
				applyLabel.text = mb.GetLangByTag("alliance_info_cancel_apply");
			}
			else
			{
				applyLabel.text = mb.GetLangByTag("alliance_info_apply");
			}
		}
	}
	/// <summary>
	/// Lets other code refresh the caption after s_MyInviteMap changes. It does nothing when no
	/// such frame exists or it is in the background.
	/// </summary>
	public static void StatsApplyButtonBiaoTi_now()
	{
		M3HordeSmp _comp = M3UI2DParent.Find<M3HordeSmp>();
		if(_comp==null || _comp.DepthInBackground) return;
		_comp.SetApplyButtonBiaoTi();
	}
}
