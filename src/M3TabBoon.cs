/*
 * Builds the daily login reward tab: one list row for each key of mb.daily_map, plus a VIP
 * progress bar and a recharge button. Init must run before Build. It loads the icon atlas before
 * creating the rows, because each row binds that atlas, and it finds the scroll container from the
 * first row. Build refreshes the VIP bar and asks every row to rebuild itself.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class M3TabBoon : MonoBehaviour
{
	public GameObject	prefab;
	public Transform	BoonRoot;
	public UILabel		payButtonLabel;
	public UILabel		biaoTi1;
	public UILabel		biaoTi2;
	public UILabel		charge;
	public UISlider		status;
	public GameObject	payButton;
	public M3SV_cr		TeSV;

	private M3UIScrollObjects mTab;
	private IconAtlasList STabAtlas;
	private M3BoonItem[] mTabBoon = new M3BoonItem[0];
	private TabFader SFader = new TabFader();

	public void
	Init()
	{
		InitTabBiaoTi();
		InitTabAtlas();
		BoonListInit();

		SFader.Init(gameObject);
		TeSV.Init(21);

		mTab = GetTab(mTabBoon[0]);
		mTab.Init();

		UIEventListener.Get(payButton).onClick = M3UI_onPayButtonHandler;
	}
	private void
	InitTabBiaoTi()
	{
		payButtonLabel.text = mb.GetLangByTag("recharge");
		M3CC_LABEL.SetTeLabelScale(payButtonLabel, M3CC_LABEL.FONT_BUTTON);
	}
	private void InitTabAtlas()
	{
		GameObject prefab_0 = M3CC_LABEL.LoadUI("Icon/BoonIconAtlas");
		if (prefab_0 == null)
		{
			return;
		}
		GameObject inst = NGUITools.AddChild(gameObject, prefab_0);
		STabAtlas = inst.GetComponent<IconAtlasList>();
	}
	private static M3UIScrollObjects
	GetTab(M3BoonItem s)
	{
		GameObject g = s.gameObject;

		return NGUITools.FindInParents<M3UIScrollObjects>(g);
	}
	private void
	BoonListInit()
	{
		ArrayList ArrKeys=new ArrayList(mb.daily_map.Keys);
		if(!ArenaData.IsOpen(M3CC_ACTId.k_goto_signin))
		{
			// When the sign-in activity is closed, these keys get no row. With 7 gone, the first
			// loop never breaks, so no row gets the extra offset below.
			ArrKeys.Remove(7);
			ArrKeys.Remove(15);
			ArrKeys.Remove(26);
		}
		ArrKeys.Sort();

		int count = ArrKeys.Count;
		mTabBoon = new M3BoonItem[count];

		float y_abs_gap = -82.0f;
		int i = 0;
		for (i = 0; i < count; ++i)
		{
			int nAutoID_i=(int)ArrKeys[i];
			// Rows before key 7 are spaced 82 units apart. The row for 7 and every later row go to
			// the second loop, which adds a further 32-unit drop. For example, if 7 is at index 5,
			// its row sits at y = 5 × -82 - 32 = -442.
			if(nAutoID_i==7)
			{
				break;
			}

			GameObject g = NGUITools.AddChild(BoonRoot.gameObject, prefab);
			g.name = "Boon-" + i.ToString("D3");

			Transform t = g.transform;
			t.localPosition = new Vector3(0.0f, (float)i * y_abs_gap, 0.0f);
			M3BoonItem s = g.GetComponent<M3BoonItem>();
			s.BoonAutoID = (int)ArrKeys[i];
			s.BindAtlas(STabAtlas);
			s.Init();
			mTabBoon[i] = s;
		}
		Vector3 v3_offset=new Vector3(0.0f, -32.0f, 0.0f);
		for (; i < count; ++i)
		{
			GameObject g = NGUITools.AddChild(BoonRoot.gameObject, prefab);
			g.name = "Boon-" + i.ToString("D3");

			Transform t = g.transform;
			t.localPosition = new Vector3(0.0f, (float)i * y_abs_gap, 0.0f)+v3_offset;
			M3BoonItem s = g.GetComponent<M3BoonItem>();
			s.BoonAutoID = (int)(ArrKeys[i]);
			s.BindAtlas(STabAtlas);
			s.Init();
			mTabBoon[i] = s;
		}
	}
	private static void
	SetBoonTeCtrl(M3BoonItem s, bool inst)
	{
		GameObject g = s.gameObject;
		NGUITools.SetActive(g, inst);
	}
	public void
	Build()
	{
		ToBuild_vip_progress();

		int count = mTabBoon.Length;
		for (int i = 0; i < count; ++i)
		{
			M3BoonItem s = mTabBoon[i];
			s.ToBuild();
		}
	}
	public void
	LightFader()
	{
		M3CC_LABEL.FadeTo(ref SFader);
	}
	// local
	private void ToBuild_vip_progress()
	{
		int b16VIP = ChaID.sData.byVIP12;
		int tPurchased = ChaID.sData.nTotalGem79 + ChaID.sData.nVIPPoint117;
		int tPoint = tPurchased;
		string vipDesc = M3MoneyPro.GetVIPDesc();
		biaoTi1.text = string.Format(vipDesc, b16VIP);

		int next_vip = b16VIP + 1;
		if (mb.vip_map.ContainsKey(next_vip))
		{
			mb_vip nextVIP = mb.vip_map[next_vip];
			tPoint = nextVIP.payGem;
			biaoTi2.text = string.Format(vipDesc, next_vip);
		}
		else
		{
			biaoTi2.text = string.Format(vipDesc, b16VIP);
		}
		// Max(1, …) avoids dividing by zero. For example, 300 points toward a next level costing
		// 500 gives a slider of 0.6 and the text "300/500". At the top level tPoint equals
		// tPurchased, so the bar shows full unless both are 0.
		float slider = (float)tPurchased / Mathf.Max(1, tPoint);
		status.sliderValue = slider;
		charge.text = string.Format("{0}/{1}", tPurchased, tPoint);
	}
	private void M3UI_onPayButtonHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		// When this config value is 0, the shop is not opened and only a notice appears.
		int nOpen = (int)xd_gameware.GetCmndef(83);
		if(nOpen == 0)
		{
			string c1 = mb.GetLangByTag("alliance_scene_soon");
			M3UIAck.GO_ack(c1);
			return;
		}
		
		M3UIGem frame = M3UI2DParent.GetOrCreateFrame<M3UIGem>();
		if (frame == null)
		{
			return;
		}

		// Touch input is blocked until the shop frame has slid in; the first slide callback then
		// lifts the block.
		M3GameTe.TouchProtect();
		frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);

		// extern state
		frame.AddOnSlideTo(frame.DOInfeedRecovery, true);

		frame.Build();
		frame.ToSlide(M3UI2DParent.DEPTH_TOP3);

		
	}
}
