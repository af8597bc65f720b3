using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Create panel under a row of the resource buildings frame (M3MineTeItem): what building gID at
/// level 1 costs and takes, and the button that starts it on the frame's site
/// (M3UIBuildable.SiteID). With the build queue full the first slot may be paid in gems.
/// </summary>
public class M3BuildBuiltin : MonoBehaviour
{
	const int			RequiredMaxNum = 5;

	public DemandList	RequiredList;
	public GameObject	timeGo;
	public GameObject	madeButton;

	UILabel				timeCountText;
	UILabel				madeBtnText;
	int					mBuildID;

	public void Init()
	{
		RequiredList.Init(RequiredMaxNum);

		timeCountText = M3CC_LABEL.FindCall_labelX(timeGo, "Label");
		M3CC_LABEL.SetTeLabelScale(timeCountText, M3CC_LABEL.FONT_BUFFTIME_001);

		madeBtnText = M3CC_LABEL.FindCall_labelX(madeButton, "Label");
		madeBtnText.text = mb.GetLangByTag("build");
		M3CC_LABEL.SetTeLabelScale(madeBtnText, M3CC_LABEL.FONT_BUTTON);

		UIEventListener.Get(madeButton).onClick = M3UI_onCreateHandler;
	}

	/// <summary>
	/// Shows the level 1 costs of building gID: the command centre level it needs, then each
	/// resource it costs, in metal, oil, silicon, uranium, gold order; rows left over are hidden.
	/// </summary>
	public void ToBuild(int gID)
	{
		mBuildID = gID;

		M3DemandAni[] tab = RequiredList.GetTab();
		int idx = 0;
		int u32 = mb.PosAndIDToU16(gID, 1);
		mb_build mt = null;
		if (mb.build_map.TryGetValue(u32, out mt))
		{
			int time = M3CC_UNLOCKED.ACCEL_UpgradeTime(mt.nTime);
			timeCountText.text = StringTime.getStringFromSecs(time);

			int IDNEED = 7;
			tab[idx].ToBuild_build(1, IDNEED, 1);
			idx++;

			int[] price = new int[] { 0, mt.priceMetal, mt.priceOil, mt.priceSilicon, mt.priceUranium, mt.priceGold };
			for (int i = 1; i < price.Length && idx < tab.Length; i++)
			{
				if (price[i] > 0)
				{
					DemandList.SetDemandCtrl(tab[idx], true);
					tab[idx].ToBuild_gold(i, price[i], true);
					idx++;
				}
			}
		}
		for (; idx < tab.Length; idx++)
		{
			DemandList.SetDemandCtrl(tab[idx], false);
		}
		M3CC_LABEL.SetImageButtonInst(madeButton, mt != null);
	}

	//! The guide presses the create button for the player.
	public void GUIDE_DOCreate_now()
	{
		M3UI_onCreateHandler(madeButton);
	}

	/// <summary>
	/// A site already built on sends nothing. With a free slot in the build queue the request goes
	/// out at once; otherwise the gem offer is made while no paid slot is in use.
	/// </summary>
	void M3UI_onCreateHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		int SiteID = M3UIBuildable.SiteID;
		int uBID = mb.PosAndIDToU16(mBuildID, SiteID);
		if (BuildData.s_BuildingMap.ContainsKey(uBID))
		{
			return;
		}

		if (BuildData.GetBuildTE_num() < M3CC_vip.vip_BuildTE)
		{
			BuildData.onAckBuildUpgradeRst = M3UI_onAckBuildUpgradeRst;
			BuildData.ReqBuildUpgrade(mBuildID, SiteID, 1);
		}
		else if (ChaID.sData.qwBuildTEID122 == 0)
		{
			M3UI_CostGem_Build();
		}
		else
		{
			string msg = mb.GetLangByTag("build_deque_prompt");
			M3UIAck.GO_ack(msg);
		}
	}

	void M3UI_CostGem_Build()
	{
		M3UIConfirm tgly = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (tgly == null)
		{
			return;
		}

		int cmnCostGem_01 = (int)xd_gameware.GetCmndef(118, 50.0f);
		string str = mb.GetLangByTag("build_event_costgem_tip1");

		M3GameTe.TouchProtect(true);
		tgly.Set1stOnFinished(M3GameTe.TouchProtect_dis);
		tgly.AddOnFinished(tgly.M3UI_DOUpdateFader);
		tgly.AddOnFinished(tgly.M3UI_DOUpdateScaler);
		tgly.M3UC_SetChoice((int)UICC.eConfirm);
		tgly.Build(string.Format(str, cmnCostGem_01), M3UI_PayGemBuildCallback);

		float depth = M3UI2DParent.GetNearDEPTH<M3UIBuildable>(M3UI2DParent.DEPTH_TOP3);
		tgly.Popup(depth);
	}

	//! The cost is read again at payment time, with 50 gems when the table has none.
	void M3UI_PayGemBuildCallback()
	{
		int cmnCostGem_01 = (int)xd_gameware.GetCmndef(118, 50.0f);
		if ((int)ChaID.sData.nGem13 < cmnCostGem_01)
		{
			string msg = mb.GetLangByTag("no enough gems");
			M3UIAck.GO_ack(msg);
			return;
		}
		BuildData.onAckBuildUpgradeRst = M3UI_onAckBuildUpgradeRst;
		BuildData.ReqBuildUpgradeCostGem(mBuildID, M3UIBuildable.SiteID, 1);
	}

	/// <summary>
	/// The building is started: it is kept at level 0 while its level 1 is under way, the mine
	/// map shows the timer, the cost is taken and the frame closes.
	/// </summary>
	void M3UI_onAckBuildUpgradeRst(ulong qwTEID, int ms)
	{
		int SiteID = M3UIBuildable.SiteID;
		BuildData.SetTEBuild(mBuildID, SiteID, qwTEID, 1, ms);
		BuildData.SetBuild(mBuildID, SiteID, 0);
		M3Mineland.UpdateTime_now(mBuildID, SiteID);

		M3UIBuildable.GUIDE_FrameOnCloseGUI();

		M3GameTe.Deduct(mBuildID, 1);
		M3UIMicro.StatsUpdateMicro_now((int)MinstatData.UpgradeBuild);
		M3UIGuide.AckOnGuideWaitingRstEvent();
	}
}
