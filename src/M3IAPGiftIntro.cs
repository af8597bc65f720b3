/*
 * Builds a popup describing a gift pack. The static M3UI_D3X_Intro gets or creates the frame,
 * hides VIP points, and fills the name, icon and reward list for a prop id from mb.item_app_map
 * and mb.item_map. It then pops the frame up with touch input blocked until the opening finishes.
 * Closing runs a scale and fade out that ends in DismissPanel.
 */
using UnityEngine;

public class M3IAPGiftIntro : M3UI2DFrame {
	public RewardGotList GotReward;
	UILabel namedLabel;
	
	UISprite propIcon;
	
	public GameObject Intro;
	public GameObject borderTop;
	public GameObject GE;
	public GameObject MaskGE;
	public GameObject TeCol;
	
	TabScaler SScaler	= new TabScaler();
	
	UILabel vipPoints;
	IconAtlasList STabAtlas;
	
	void Awake()
	{
		Init();
	}
	
	void Init()
	{
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);
		
		InitTabBiaoTi();
		// InitTabBiaoTi runs first so that namedLabel, propIcon and vipPoints exist. InitTabGotxx
		// then prepares the reward list and STabAtlas, which ToBuild_hotgift uses to set the icon.
		InitTabGotxx();
		
		UIEventListener.Get(TeCol).onClick	= M3UI_onCloseGUI;
	}
	
	void InitTabGotxx()
	{
		GameObject goGot = M3CC_LABEL.LoadUI("preload/IAPGiftGotxx");
		// If the prefab fails to load, the reward list and STabAtlas are left uninitialized.
		if (goGot == null)
			return;
		// 奖励物品刷新
		GotReward.InitTabBoonAtlas();
		GotReward.RewardGotxx_Init(goGot, -32);
		
		RewardAni[] tab = GotReward.GetTab();
		foreach (RewardAni ani in tab)
		{
			ani.InitGiftGotxx();
		}
		
		STabAtlas				= GotReward.GetSTabAtlas();
	}
	
	void InitTabBiaoTi()
	{
		propIcon		= M3CC_LABEL.FindCall_imgX(Intro, "propIcon");
		namedLabel		= M3CC_LABEL.FindCall_labelX(Intro, "namedLabel");
		M3CC_LABEL.SetTeLabelScale(namedLabel,	M3CC_LABEL.FONT_HEAD_003);
		
		vipPoints		= M3CC_LABEL.FindCall_labelX(Intro, "vipPoints");
		M3CC_LABEL.SetTeLabelScale(vipPoints,	M3CC_LABEL.FONT_COUNT_003);
	}
	
	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		// The touch-protection release is registered first and DismissPanel is appended after it,
		// so input stays blocked until the scale-out ends.
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	
	public void ToBuild_addvip(int num)
	{
		M3CC_LABEL.SetTeLabelInst(vipPoints, num > 0);
		string _str = mb.GetLangByTag("vip_point");
		vipPoints.text = string.Format(_str, num);
	}
	
	void ToBuild_hot_gotxx(int propID)
	{
		if (mb.item_map.ContainsKey(propID))
		{
			M3CC_LABEL.SetButtonIcon(GotReward.TbGots, true);
			mb_item itemPro	= mb.item_map[propID];
			// A fixed 15-slot count array. Only slots 2 to 7 are filled from the item's resource
			// fields (for example, slot 2 takes giveDiamond and slot 7 giveGold); the rest stay 0.
			int[] nums		= new int[15];
			System.Array.Clear(nums, 0, 15);
			nums[2] = itemPro.giveDiamond;
			nums[7] = itemPro.giveGold;
			nums[3] = itemPro.giveMetal;
			nums[4] = itemPro.giveOil;
			nums[5] = itemPro.giveSilicon;
			nums[6] = itemPro.giveUnranium;
			GotReward.ToBuild_loot_x2(0, ref itemPro.giveProps, ref nums);
			
			ToSetBoundsBorder();
		}
		else
			M3CC_LABEL.SetButtonIcon(GotReward.TbGots, false);
	}
	
	public void ToBuild_hotgift(int propID)
	{
		bool si		= false;
		ToBuild_hot_gotxx(propID);
		
		if (mb.item_app_map.ContainsKey(propID))
		{
			mb_item_app app			= mb.item_app_map[propID];
			namedLabel.text					= mb.GetLangByTag(app.szName);
			STabAtlas.SetSprite(propIcon,	app.szIconAddr);
			si = true;
		}
		M3CC_LABEL.SetTeLabelInst(namedLabel,	si);
		M3CC_LABEL.SetTeIconInst(propIcon,		si);
	}
	
	public void ToBuild_dis()
	{
		M3CC_LABEL.SetTeLabelInst(namedLabel, true);
		M3CC_LABEL.SetTeIconInst(propIcon, false);
		M3CC_LABEL.SetTeLabelInst(vipPoints, false);
		
		M3CC_LABEL.SetButtonIcon(GotReward.TbGots, false);
	}
	
	void ToSetBoundsBorder()
	{
		Transform traGots	= GotReward.TbGots.transform;
		Vector3 didp		= traGots.localPosition;
		Bounds didb0		= NGUIMath.CalculateRelativeWidgetBounds(traGots);
		Vector3 scale		= traGots.localScale;
		didb0.min			= Vector3.Scale(didb0.min, scale);
		didb0.max			= Vector3.Scale(didb0.max, scale);
		
		// Places the bottom 8 units below the scaled reward bounds. Example: localPosition y -40
		// and bounds height 300 give y -348, so curHei is 348, the border is scaled to 348 and
		// Intro is placed at y 174. Heights under 200 are raised to 200.
		didp				+= new Vector3(0, -didb0.size.y - 8, 0);
		float curHei		= Mathf.Max(200, Mathf.Abs(didp.y));
		
		//	轴
		Transform traBo		= borderTop.transform;
		Vector3 post		= traBo.localScale;
		post.y				= curHei;
		traBo.localScale	= post;
		traBo				= Intro.transform;
		Vector3 didu		= Vector3.zero;
		didu.y				= curHei * 0.5f;
		traBo.localPosition	= didu;
	}
	
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	
	public static void M3UI_D3X_Intro(int nPropId, float DEPTH)
	{
		M3IAPGiftIntro	comp		= M3UI2DParent.GetOrCreateFrame<M3IAPGiftIntro>();
		if (comp == null)
			return;
		M3GameTe.TouchProtect(true);
		comp.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		comp.AddOnFinished(comp.M3UI_DOUpdateFader, true);
		comp.AddOnFinished(comp.M3UI_DOUpdateScaler, true);
		comp.ToBuild_addvip(0);
		comp.ToBuild_hotgift(nPropId);
		comp.Popup(DEPTH);
	}
}
