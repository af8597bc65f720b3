using UnityEngine;

/// <summary>
/// Popup where the king picks the kingdom's flag: the flags of the table four to a row
/// (KingsFlagIcon), and a confirm button that sends the one picked.
/// </summary>
public class M3XFlag : M3UI2DFrame
{
	public GameObject		GE;
	public GameObject		MaskGE;
	public GameObject		closeButton;
	public UILabel			biaoTi;

	public M3SV_cr			TeSV;
	public M3UIRollObjects	TeRoll;

	public GameObject		okayButton;
	UILabel					okayBtnLabel;

	TabScaler				SScaler = new TabScaler();

	void Awake()
	{
		Init();
	}

	void Init()
	{
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);

		InitTabBiaoTi();

		TeSV.Init(59);
		TeRoll.Init();
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		biaoTi.text = mb.GetLangByTag("kingdom_flag_title");

		okayBtnLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label");
		M3CC_LABEL.SetTeLabelScale(okayBtnLabel, M3CC_LABEL.FONT_BUTTON);
		okayBtnLabel.text = mb.GetLangByTag("confirm");

		UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
		UIEventListener.Get(okayButton).onClick = M3UI_onOkayButtonHandler;
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();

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

	/// <summary>
	/// Four flags a row, so 10 flags give 3 rows; the rows mark the flag in
	/// KingsFlagIcon.flagSelID, which the caller sets before.
	/// </summary>
	public void Build()
	{
		KingsFlagIcon.flagSel = null;

		int nFlags = mb_kingwar_sp.flag_map.Count;
		int nRows = (nFlags + KingsFlagIcon.flag_maxnum - 1) / KingsFlagIcon.flag_maxnum;
		if (nRows != TeRoll.Capa)
		{
			TeRoll.ResetPosition();
			TeRoll.SetCapacity(nRows);
		}
		else
		{
			ScrollSurface[] tabs = TeRoll.GetTab();
			for (int i = 0, iL = tabs.Length; i < iL; ++i)
			{
				KingsFlagIcon item = tabs[i] as KingsFlagIcon;
				item.ToBuild_pub();
			}
		}
	}

	void M3UI_onOkayButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		if (KingsFlagIcon.flagSel == null)
		{
			string szErr = mb.GetLangByTag("kingdom_flag_select");
			M3UIAck.GO_ack(szErr);
			return;
		}

		KingsData.SetOnSetOfficeRst(M3UI_onAckSetFlagRst);
		KingsData.ReqSetFlag(KingsFlagIcon.flagSelID);
	}

	//! The flag is set: the popup closes and the palace shows the new flag.
	void M3UI_onAckSetFlagRst()
	{
		M3UI_onCloseGUI(closeButton);
		M3UIPalace.CheckPalaceSubUIOnDis();
	}
}
