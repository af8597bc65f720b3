using UnityEngine;

/// <summary>
/// Moves the island to the tile picked on the world map with the move item (M3CC_UID.
/// ITEM_MIGRATE): the target, the items in hand and, for a player without one, the price in gems
/// (lower while the sale is on). OK uses one (PropData.ReqUseMigrate), buying it first when none
/// is in hand. The item used from the bag leads to the world map to pick the tile; the random move
/// item just goes, once confirmed.
/// </summary>
public class M3UIMigrate : M3UI2DFrame
{
	public UILabel		biaoTi;
	public GameObject	closeButton;
	
	public UISprite		propIcon;
	public UILabel		propNamedLabel;
	public UILabel		targetLabel;
	public UILabel		propCountLabel;
	
	//! The price, shown while none is in hand; the old price beside it while the sale is on.
	public GameObject	pricectrl;
	public UILabel		priceLabel;
	public GameObject	propDiscount;
	public UILabel		propCostLabel;
	
	public GameObject	okButton;
	public UILabel		okLabel;
	
	//! The box that scales, and the mask behind it that fades.
	public GameObject	GE;
	public GameObject	MaskGE;
	
	TabScaler	SScaler		= new TabScaler();
	
	int			mTiledX		= 0;
	int			mTiledY		= 0;
	int			mPrice		= 0;
	
	void	Awake()		{	Init();		}
	
	void	Init()
	{
		InitTabBiaoTi();
		
		UIEventListener.Get(okButton).onClick		= M3UI_onOkButtonGUI;
		UIEventListener.Get(closeButton).onClick	= M3UI_onCloseGUI;
		
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
	}
	
	void	InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(biaoTi,			M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale(propNamedLabel,	M3CC_LABEL.FONT_PROP_LOC);
		M3CC_LABEL.SetTeLabelScale(targetLabel,		M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(propCountLabel,	M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(priceLabel,		M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(propCostLabel,	M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(okLabel,			M3CC_LABEL.FONT_BUTTON);
		
		biaoTi.text		= mb.GetLangByTag("moveIslandPropTitle");
		okLabel.text	= mb.GetLangByTag("confirm");
		
		int propID = M3CC_UID.ITEM_MIGRATE;
		if (mb.item_app_map.ContainsKey(propID))
		{
			mb_item_app app = mb.item_app_map[propID];
			propNamedLabel.text		= mb.GetLangByTag(app.szName);
			propIcon.spriteName		= app.szIconAddr;
		}
	}
	
	//=======================================================================
	//					build
	//=======================================================================
	//! The move to tile (X, Y).
	public void	Build(int X, int Y)
	{
		mTiledX = X;
		mTiledY = Y;
		
		string fmt = mb.GetLangByTag("moveIslandTarget");
		targetLabel.text = string.Format(fmt, X, Y);
		
		BuildPropCount();
	}
	
	static int	GetPropCount()
	{
		int propID = M3CC_UID.ITEM_MIGRATE;
		if (PropData.s_ItemMap.ContainsKey(propID))
			return PropData.s_ItemMap[propID].wNum2;
		return 0;
	}
	
	/// <summary>
	/// The items in hand; with none, the price: a sale of 20 takes a price of 99 to
	/// CeilToInt(79.2) = 80, the old price shown beside it.
	/// </summary>
	void	BuildPropCount()
	{
		int count = GetPropCount();
		propCountLabel.text = string.Format("x{0}", count);
		
		mPrice = 0;
		int propID = M3CC_UID.ITEM_MIGRATE;
		if (mb.item_map.ContainsKey(propID))
		{
			mPrice = mb.item_map[propID].priceDiamond;
		}
		
		int price = mPrice;
		bool onSale = false;
		if (ArenaData.IsOpen(M3CC_ACTId.k_sale_discount) && PropData.s_DiscountMap.ContainsKey(propID))
		{
			int zhe = 20;
			if (mb.activity_map.ContainsKey(M3CC_ACTId.k_sale_discount))
			{
				zhe = mb.activity_map[M3CC_ACTId.k_sale_discount].byData;
			}
			price = Mathf.CeilToInt(mPrice * ((100 - zhe) * 0.01f));
			onSale = true;
		}
		
		propCostLabel.text	= string.Format("{0}", mPrice);
		priceLabel.text		= string.Format(onSale ? "[00DD00]{0}[-]" : "{0}", price);
		mPrice = price;
		
		M3CC_LABEL.SetButtonIcon(pricectrl,		count < 1);
		M3CC_LABEL.SetButtonIcon(propDiscount,	count < 1 && onSale);
	}
	
	/// <summary>
	/// The sale began or ended: the price shown follows while the box is up.
	/// </summary>
	public static void	StatsUpdateDiscount()
	{
		M3UIMigrate ui = M3UI2DParent.Find<M3UIMigrate>();
		if (ui == null || ui.DepthInBackground)
			return;
		
		ui.BuildPropCount();
	}
	
	public void	M3UI_DOUpdateFader()	//shortcut
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	
	public void	M3UI_DOUpdateScaler()	//shortcut
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	
	//=======================================================================
	//					buttons
	//=======================================================================
	/// <summary>
	/// An item in hand is used at once; without one it is bought (gems enough) and used once the
	/// purchase is through.
	/// </summary>
	void	M3UI_onOkButtonGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		if (GetPropCount() > 0)
		{
			M3UI_DOUseMigrate();
			return;
		}
		
		if (ChaID.sData.nGem13 < mPrice)
		{
			M3UIAck.GO_ack(mb.GetLangByTag("pleaseBuyGem"));
			return;
		}
		
		PropData.onAckBuyPropRst = M3UI_onAckBuyPropRst;
		PropData.ReqBuyProp(M3CC_UID.ITEM_MIGRATE, 1, 0, 0);
	}
	
	void	M3UI_onAckBuyPropRst()
	{
		M3UI_DOUseMigrate();
	}
	
	void	M3UI_DOUseMigrate()
	{
		PropData.onAckUsePropRst = M3UIProps.ForceUpdateBundleRst;
		PropData.ReqUseMigrate(M3CC_UID.ITEM_MIGRATE, mTiledX, mTiledY);
		
		M3UI_DOClose();
	}
	
	void	M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		
		M3UI_DOClose();
	}
	
	//! Touches wait while the box scales out; then it goes.
	void	M3UI_DOClose()
	{
		FrameOnDismissed();
		
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(DismissPanel, true);
		SScaler.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	
	//=======================================================================
	//					from the bag
	//=======================================================================
	/// <summary>
	/// The move item used from the bag: the bag closes and the world map opens, where a tap on a
	/// free tile and its move button bring this box up.
	/// </summary>
	public static void	ToBuild_moveIsland()
	{
		M3UI2DParent.FrameOnDismissedCall<M3UIProps>();
		
		MissionGoto.GotoCheckWorldMap();
		
		M3UIAck.GO_ack(mb.GetLangByTag("moveIslandPickTile"));
	}
	
	/// <summary>
	/// The random move item used from the bag: once confirmed it is used, and the server puts the
	/// island where it finds room.
	/// </summary>
	public static void	ToBuild_random_moveIsland(int propID)
	{
		M3UIConfirm ui = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (ui == null)
			return;
		
		string szName = string.Empty;
		if (mb.item_app_map.ContainsKey(propID))
		{
			szName = string.Format("[77D966]{0}[-]", mb.GetLangByTag(mb.item_app_map[propID].szName));
		}
		string fmt = mb.GetLangByTag("moveIslandRandomPrompt");
		
		M3GameTe.TouchProtect(true);
		ui.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
		ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
		ui.M3UC_SetChoice((int)UICC.eConfirm);
		ui.Build(string.Format(fmt, szName), () =>
		{
			PropData.onAckUsePropRst = M3UIProps.ForceUpdateBundleRst;
			PropData.ReqUseProp(propID);
		});
		
		float depth = M3UI2DParent.GetNearDEPTH<M3UIProps>(M3UI2DParent.DEPTH_TOP4);
		ui.Popup(depth);
	}
}
