/*
 * Renders one row of the horde shop prop list, where an item is bought with alliance cups. Awake
 * styles the labels and hooks the buy and view clicks, and BindAtlas supplies the icon atlas. A
 * gid change marks the row dirty. LateUpdate or ToBuild then maps gid to a prop id, and
 * ToBuild_shop2_horde fills the name and description. It then works out the price with any sale
 * discount, applies the alliance level lock and shows how many the player owns. Buying goes
 * through a confirm dialog and a buy request, and the ack refreshes the owned count and the
 * factory icons.
 */
using UnityEngine;
using AnimationOrTween;
using System.Collections.Generic;

public class M3HordePropInfo : ScrollSurface
{
    public UILabel namedLabel;

    public UILabel propCountLabel;
    public UILabel descLabel;

    public UISprite propIcon;
	
	public UILabel propCostLabel;
	public UILabel hordeCupLabel;

    public GameObject pricectrl;
    public UILabel lockLimitLabel;
    public GameObject discountctrl;

    public GameObject discountIcon;

	public int AutoPropID; 

	/// <summary>
	/// The owned quantity, reset to 0 on every count refresh when the prop is not in the inventory
	/// map.
	/// </summary>
	private int mItemCount; 
	private int mAutoItemID;
	private bool hasChanged;

	/// <summary>
	/// The price after any discount, as computed by SetPriceDiscount. The pay handler compares it
	/// against honor and puts it in the confirm text.
	/// </summary>
	private int mAutoFiniPrice;

	public GameObject payButton;
	public UILabel payButtonLabel;
	public GameObject viewButton;

	private IconAtlasList mAtlas;

    void Awake()
    {
		Init();
	}

	void Init()
	{
        InitTabBiaoTi();

        UIEventListener.Get(payButton).onClick = M3UI_onPayHandler;
		UIEventListener.Get(viewButton).onClick = M3UI_onViewHandler;
	}

    private void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeLabelScale(propCountLabel, M3CC_LABEL.FONT_COUNT_002);
        M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_PROP_LOC);
        M3CC_LABEL.SetTeLabelScale(propCostLabel, M3CC_LABEL.FONT_COUNT_001);
        M3CC_LABEL.SetTeLabelScale(payButtonLabel, M3CC_LABEL.FONT_BUTTON);
        payButtonLabel.text = mb.GetLangByTag("buy");
    }

	public void BindAtlas(IconAtlasList s)
	{
		mAtlas = s;
	}

	/// <summary>
	/// The view button opens the item intro only for props listed in item_map, placed near the
	/// shop's TOP3 depth.
	/// </summary>
	private void M3UI_onViewHandler(GameObject go)
	{
		if(!mb.item_map.ContainsKey(AutoPropID))
			return;
        float Adepth = M3UI2DParent.GetNearDEPTH<M3HordeShop>(M3UI2DParent.DEPTH_TOP3);
        M3IAPGiftIntro.M3UI_D3X_Intro(AutoPropID, Adepth);
	}

	private void M3UI_onPayHandler(GameObject go)
	{
        M3CC_LABEL.PlayButtonSound();
		if(mb.item_map.ContainsKey(AutoPropID)) {
			mb_item iap = mb.item_map[AutoPropID];
			// The check uses the discounted price, so a sale can make an item affordable when its
			// list price is not.
			if(mAutoFiniPrice <= ChaID.sData.nHordeHonor105) {
				M3UIConfirm win = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
				if(null == win) return;
				string eat = mb.GetLangByTag("alliance_prop_buy_tip");
				string szEat = string.Format(eat, mAutoFiniPrice, namedLabel.text);
				M3GameTe.TouchProtect(true);
				win.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
				win.AddOnFinished(win.M3UI_DOUpdateFader, true);
				win.AddOnFinished(win.M3UI_DOUpdateScaler, true);
                win.M3UC_SetChoice(1);
				win.Build(szEat, M3UI_GotoPayRst_callback);

                float Adepth = M3UI2DParent.GetNearDEPTH<M3HordeShop>(M3UI2DParent.DEPTH_TOP3);
                win.Popup(Adepth);
			} else {
				string eat = mb.GetLangByTag("you need more alliance cups");
				M3UIAck.GO_ack(eat, null);
			}
		}
	}

	private void M3UI_GotoPayRst_callback()
	{
		PropData.onAckBuyPropRst = M3UI_onAckPayPropRst;
		PropData.ReqBuyPropCostCup(AutoPropID, 1);
	}

	/// <summary>
	/// After a purchase, the owned count is redrawn and both factories refresh their built-in
	/// icons.
	/// </summary>
	private void M3UI_onAckPayPropRst()
	{
		BaseToPropsCount();
		M3UIBoostFactory.StatsUpdateBuiltinIcon();
		M3UIMechFactory.StatsUpdateBuiltinIcon();
	}

	//ScrollSurface
	public override int gid
	{
		get { return mAutoItemID; }
		set { 
			mAutoItemID = value; 
			hasChanged = true;
		}
	}

	//ScrollSurface
	public override void ResetItem()
	{
		hasChanged = true;
	}

	/// <summary>
	/// Only items found in item_app_map get a name, description and icon. The price, lock and count
	/// steps below run either way.
	/// </summary>
	private void ToBuild_shop2_horde()
	{
		if(mb.item_app_map.ContainsKey(AutoPropID)) {
			mb_item_app _item = mb.item_app_map[AutoPropID];
            string szName = mb.GetLangByTag(_item.szName);
			M3CC_LABEL.SetTeLabelInst(namedLabel, true);
		    namedLabel.text = string.Format("[77D966]{0}[-]", szName);

			M3CC_LABEL.SetTeLabelInst(descLabel, true);
			// Type 2 items get a shortened description plus a "click view" line, and the view
			// button is shown.
			if(2 == _item.nType) {
                Vector3 vPorp = M3CC_LABEL.FONT_PROP_LOC;
                // Two lines are allowed for most locales and four when the game locale is "en".
                int flick = 2; if (string.Compare(mb.k_gamelocal, "en") == 0) flick += 2;
                string szProp = mb.GetLangByTag( _item.szDesc );
                // Characters per line are estimated as label width divided by font width, rounded
                // up, then multiplied by the allowed lines. For example, width 200 with a font
                // width of 20 gives 10 characters per line, so a 2-line limit is 20 characters.
                // Longer text is cut to that length and " ..." is appended.
                int lineno = Mathf.CeilToInt(descLabel.lineWidth / vPorp.x) * flick;
                if (lineno < szProp.Length)
                {
                    szProp = szProp.Substring(0, lineno) + " ...";
                }
                M3CC_LABEL.SetButtonIcon(viewButton, true);
                string clickView = mb.GetLangByTag("clickview");
                clickView = string.Format("\n[FF7D0A]{0}[-]", clickView);
                // Encoding must be on for the orange color tag of the view hint to render. The
                // other branch turns it off, so the plain description shows as written.
                descLabel.supportEncoding = true;
                descLabel.text = szProp + clickView;
            } else {
                M3CC_LABEL.SetButtonIcon(viewButton, false);
                descLabel.supportEncoding = false;
                descLabel.text = mb.GetLangByTag(_item.szDesc);
            }

			mAtlas.SetSprite(propIcon, _item.szIconAddr);
			M3CC_LABEL.SetTeIconInst(propIcon, true);

		}
        bool Valid = SetPriceDiscount();
        bool locked = false;
        Dictionary<int, mb_horde_item_limit> Ahlist = mb_horde_shop_sp.horde_item_map;
        if (Ahlist.ContainsKey(AutoPropID))
        {
            mb_horde_item_limit Ahlimit = Ahlist[AutoPropID];
            if (Ahlimit.nLimitLevel > HordeAnnounce.byLevel)
            {
                string szLim = mb.GetLangByTag("alliance_shop_limit");
                lockLimitLabel.text = string.Format(szLim, Ahlimit.nLimitLevel);
            }

            locked = Ahlimit.nLimitLevel > HordeAnnounce.byLevel;
            M3CC_LABEL.SetTeLabelInst(lockLimitLabel, locked);
        }

        // The buy button is enabled only when the prop has a price entry and is not level-locked.
        Valid = Valid && 0 == (locked ? 1 : 0);
        M3CC_LABEL.SetImageButtonInst(payButton, Valid);
        BaseToPropsCount();
	}

    /// <summary>
    /// Hides both discount widgets first, so a prop with no sale never keeps them from a previous
    /// row. Returns true only when the prop has an item_map entry.
    /// </summary>
    private bool SetPriceDiscount() {
        NGUITools.SetActive(discountctrl, false);
        NGUITools.SetActive(discountIcon, false);
        bool actOpen = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);
        bool Valid = false;
        if (mb.item_map.ContainsKey(AutoPropID)) {
            mb_item iap = mb.item_map[AutoPropID];
            string propPrice = "{0}";
            int price = iap.priceCup;
            mAutoFiniPrice = price;
            // This is the default discount percent. The sale activity's byData replaces it when
            // the activity entry exists.
            int discount = 20;
            if (actOpen) {
                int id = M3CC_ACTId.k_sale_discount;
                if (mb.activity_map.ContainsKey(id)) {
                    mb_activity act = mb.activity_map[id];
                    discount = act.byData;
                }
                if (PropData.s_DiscountMap.ContainsKey(AutoPropID)) {
                    // The discounted price is priceCup * (100 - discount) / 100, rounded up. For
                    // example, 99 cups at 20 percent gives 79.2, which becomes 80. Only props in
                    // the discount map get it, and the original price is shown in propCostLabel.
                    float fs = (100 - discount) * 0.01f;
                    price = Mathf.CeilToInt(iap.priceCup * fs);
                    propPrice = "[00DD00]{0}[-]";
                    propCostLabel.text =  string.Format("{0}", iap.priceCup);
                    NGUITools.SetActive(discountctrl, true);
                    NGUITools.SetActive(discountIcon, true);
                }
            }
            mAutoFiniPrice = price;
            // A discounted price is shown in green markup, and any other price is shown plain.
            hordeCupLabel.text = string.Format(propPrice, price);
            Valid = true;
        }
        return Valid;
    }

	/// <summary>
	/// Reads wNum2 from the inventory entry, or 0 if the prop is not held. The value is inserted in
	/// green into the localized owned-count template.
	/// </summary>
	private void BaseToPropsCount()
	{
		mItemCount = 0;
		if(PropData.s_ItemMap.ContainsKey(AutoPropID)) {
			Item mItem = PropData.s_ItemMap[AutoPropID];
			mItemCount = mItem.wNum2;
		}

		string prpno = mb.GetLangByTag("ownedPropNum");
		string ynum = string.Format("[00DD00]{0}[-]", mItemCount);
		string totalItem = string.Format(prpno, ynum);
		propCountLabel.text = totalItem;
        M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
	}

	void LateUpdate()
	{
		if(hasChanged) {
			hasChanged = false;
			ForceNoMatch();
			// A prop id of 0 means this index has no item, so the row stays hidden.
			AutoPropID = M3CC_SHOP_LIST.GetPropID(mAutoItemID);
			if(0 == AutoPropID) return;
			ToBuild_shop2_horde();
		}
	}

	/// <summary>
	/// Rebuilds immediately with the same steps as LateUpdate, without clearing hasChanged.
	/// </summary>
	public void ToBuild()
	{
		ForceNoMatch();
		AutoPropID = M3CC_SHOP_LIST.GetPropID(mAutoItemID);
		if(0 == AutoPropID) return;
		ToBuild_shop2_horde();
	}

	private void ForceNoMatch()
	{
		M3CC_LABEL.SetImageButtonInst(payButton, false);
		M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);
		M3CC_LABEL.SetTeLabelInst(descLabel, false);
		M3CC_LABEL.SetButtonIcon(viewButton, false);
        M3CC_LABEL.SetTeIconInst(propIcon, false);
	}
}
