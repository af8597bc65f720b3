using System;
using UnityEngine;

/// <summary>
/// Popup for placing an alliance farm (building 4) on the site Index of the buildings table:
/// the player picks the resource it yields (types 1 to 5) and confirms; the farm is then built
/// at level 1 on the tile held by M3HordeBuildable.
/// </summary>
public class M3HordeFarm : M3UI2DFrame
{
	//! Resource types 1 to 5: metal, oil, silicon, uranium and gold.
	const int			k_res_num = 5;

	public GameObject	GE;
	public GameObject	MaskGE;
	public GameObject	closeButton;
	public UILabel		biaoTi;
	public UILabel		helpDesc;
	/// <summary>
	/// One button a resource, in type order; each holds "sIcon", "Label" and a "Check" mark.
	/// </summary>
	public GameObject[]	farmRes = new GameObject[k_res_num];
	public GameObject	okayButton;

	/// <summary>
	/// Site of the buildings table the farm goes to (see mb_fortress.GetBuildPosLimit).
	/// </summary>
	[HideInInspector]
	public int			Index;

	UILabel				okayBtnLabel;
	UISprite[]			resCheck = new UISprite[k_res_num];
	//! Chosen resource type, 0 while none is.
	int					mResType = 0;

	TabScaler			SScaler = new TabScaler();

	void Awake()
	{
		Init();
	}

	void Init()
	{
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
		InitTabBiaoTi();
		InitTabRes();
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
		biaoTi.text = mb.GetLangByTag("alliance_farm_title");
		M3CC_LABEL.SetTeLabelScale(helpDesc, M3CC_LABEL.FONT_DESC_LOC);
		helpDesc.text = mb.GetLangByTag("alliance_farm_tip");

		okayBtnLabel = M3CC_LABEL.FindCall_labelX(okayButton, "Label");
		M3CC_LABEL.SetTeLabelScale(okayBtnLabel, M3CC_LABEL.FONT_BUTTON);
		okayBtnLabel.text = mb.GetLangByTag("setupFortress");

		UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI;
		UIEventListener.Get(okayButton).onClick = M3UI_onOkayButtonHandler;
	}

	void InitTabRes()
	{
		for (int i = 0; i < k_res_num; ++i)
		{
			int byType = i + 1;
			UISprite spr_Icon = M3CC_LABEL.FindCall_imgX(farmRes[i], "sIcon");
			spr_Icon.spriteName = HordeStoreItem.sSpriteImgs[byType];

			UILabel resName = M3CC_LABEL.FindCall_labelX(farmRes[i], "Label");
			resName.text = mb.GetLangByTag(M3DemandAni.sNames[byType]);
			M3CC_LABEL.SetTeLabelScale(resName, M3CC_LABEL.FONT_REWARD_LOC);

			resCheck[i] = M3CC_LABEL.FindCall_imgX(farmRes[i], "Check");
			UIEventListener.Get(farmRes[i]).onClick = M3UI_onResHandler;
		}
		SetResType(0);
	}

	//! Marks the resource picked; 0 clears the marks and greys the confirm button.
	void SetResType(int byType)
	{
		mResType = byType;
		for (int i = 0; i < k_res_num; ++i)
		{
			resCheck[i].spriteName = (i + 1 == byType) ? "guide_res" : "IconDis";
		}
		M3CC_LABEL.SetImageButtonInst(okayButton, byType > 0);
	}

	void M3UI_onResHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		int idx = Array.IndexOf(farmRes, go);
		if (idx < 0)
		{
			return;
		}
		SetResType(idx + 1);
	}

	void M3UI_onCloseGUI(GameObject go)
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

	void M3UI_onOkayButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		mb_horde_build_limit buildT = mb_fortress.GetBuildPosLimit(Index);
		if (buildT == null || mResType < 1)
		{
			return;
		}
		int gridX = M3HordeBuildable.Build_Tiled_X;
		int gridY = M3HordeBuildable.Build_Tiled_Y;
		FortressData.SetAckHordeBuildRst(M3UI_onAckHordeBuildRst);
		FortressData.ReqHordeBuildUpgrade(buildT.nID, buildT.nPos, 1, gridX, gridY, mResType);
	}

	//! The farm is placed: the popup closes, and the next opening starts with no resource picked.
	void M3UI_onAckHordeBuildRst()
	{
		SetResType(0);
		M3UI_onCloseGUI(closeButton);
	}
}
