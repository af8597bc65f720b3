/*
 * Shows one speed-up prop in a scroll list slot and lets the player use it, or buy and use it, on
 * the countdown chosen in M3AccelProps. Setting gid or calling ResetItem only raises hasChanged;
 * LateUpdate then turns the slot index into AutoPropID through M3CC_ACCEL_PROP.GetPropID and
 * rebuilds once. A rebuild first hides the slot's parts, then fills name, text and icon, then the
 * owned count, then the price and discount layout, then the currency icon, and last shows the
 * button if the prop can be used or bought. The count and price cached during the rebuild decide
 * what a button click does.
 */
using UnityEngine;

public class M3AccelPropInfo : ScrollSurface {
	public UILabel namedLabel;
	public UILabel gemCountLabel;
	public UILabel propCountLabel;
	public UILabel descLabel;
	public UISprite propIcon;
	public UILabel opUseLabel;
	public GameObject opButton;
	
	public GameObject pricectrl;			// 价格UI 节点
	public GameObject propDiscount;			// 折扣数字 节点
	public UILabel propCostLabel;			// 折扣数字
	public GameObject discountIcon;			// 折扣图标
	
	/// <summary>
	/// Owned count from the last rebuild; the click handler uses it to choose between plain use and
	/// buy-and-use, so it is only current after a rebuild.
	/// </summary>
	private int mItemCount = 0;

	// 当前 加速 道具ID
	public int AutoPropID = 0;
	
	// 当前批注的 道具ID
	private int mAutoItemID = 0;

	// 为孤立项目 添加标记位
	private bool hasChanged = false;
	
	// 提前缓存最后购买的价格
	private int mAutoFiniPrice = 0;
	
	/// <summary>
	/// BindAtlas must set this before the first rebuild, because BaseToInfo sets the icon through
	/// it with no null check.
	/// </summary>
	private IconAtlasList mAtlas;
	
	/// <summary>
	/// Two local spots for the price widgets, index 0 on the left and index 1 sixty units to the
	/// right; SetPriceDiscount swaps which node takes which spot.
	/// </summary>
	private static Vector3[] propPrice = new Vector3[2] {
		new Vector3(-10f, -37f, 0f),
		new Vector3( 50f, -37f, 0f),
	};
	
	/// <summary>
	/// Call once before use: sets label scales, the default button caption and the click handler.
	/// </summary>
	public void Init() {
		InitTabBiaoTi();
	}
	
	public void BindAtlas(IconAtlasList s) {
		mAtlas = s;
	}
	
	private void InitTabBiaoTi() {
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(gemCountLabel, M3CC_LABEL.FONT_COUNT_002);

		M3CC_LABEL.SetTeLabelScale(propCostLabel, M3CC_LABEL.FONT_COUNT_002);
		
		M3CC_LABEL.SetTeLabelScale(propCountLabel, M3CC_LABEL.FONT_COUNT_002);
		M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_PROP_LOC);
		
		opUseLabel.text = mb.GetLangByTag("use");
		UIEventListener.Get(opButton).onClick = M3UI_onUseButtonHandler;
	}
	
	// 重新分配道具资源
	public override void ResetItem() {
		hasChanged = true;
	}
	
	/// <summary>
	/// Holds a slot index, not a prop ID; the setter only defers the rebuild, so several changes in
	/// one frame lead to one rebuild in LateUpdate.
	/// </summary>
	public override int gid {
		get {
			return mAutoItemID;
		}
		set {
			mAutoItemID = value;
			
			// 记得同步
			hasChanged = true;
		}
	}
	
	/// <summary>
	/// Hides the button, count, name, description and icon, so a slot whose index resolves to no
	/// prop stays blank; the price nodes are not touched here.
	/// </summary>
	private void ForceNoMatch() {
		M3CC_LABEL.SetButtonIcon(opButton, false);
		M3CC_LABEL.SetTeLabelInst(propCountLabel, false);
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);
		M3CC_LABEL.SetTeLabelInst(descLabel, false);
		M3CC_LABEL.SetTeIconInst(propIcon, false);
	}
	
	/// <summary>
	/// Fills name, description and icon from item_app_map and returns whether canBeUse is 1; a prop
	/// missing from the map leaves those parts hidden and returns false.
	/// </summary>
	private bool BaseToInfo() {
		bool isCanBeUse = false;
		if (mb.item_app_map.ContainsKey(AutoPropID)) {
			mb_item_app item_app = mb.item_app_map[AutoPropID];

			string nameStr = mb.GetLangByTag(item_app.szName);
			namedLabel.text = string.Format("[77D966]{0}[-]", nameStr);		// item->wName
			M3CC_LABEL.SetTeLabelInst(namedLabel, true);
			
			descLabel.text = mb.GetLangByTag(item_app.szDesc);		// item->wDesc
			M3CC_LABEL.SetTeLabelInst(descLabel, true);
			
			mAtlas.SetSprite(propIcon, item_app.szIconAddr);		// item->wPic
			M3CC_LABEL.SetTeIconInst(propIcon, true);
			
			// can be use
			isCanBeUse = (item_app.canBeUse == 1);		// item->wAttr19
		}
		return isCanBeUse;
	}
	
	// ================
	//  用户拥有的道具数量
	private void BaseToPropsCount() {
		// Reset first so a prop no longer held shows 0 and switches the button text to
		// buy-and-use.
		mItemCount = 0;
		if(PropData.s_ItemMap.ContainsKey(AutoPropID)) {
			Item item = PropData.s_ItemMap[AutoPropID];
			mItemCount = item.wNum2;
		}
		
		string s_owner = mb.GetLangByTag("ownedPropNum");
		string w_count = string.Format("[00DD00]{0}[-]", mItemCount);
		// The ownedPropNum text is a format with one slot, filled with the green count, e.g. a
		// count of 3 becomes [00DD00]3[-].
		propCountLabel.text = string.Format(s_owner, w_count);
		M3CC_LABEL.SetTeLabelInst(propCountLabel, true);
		
		if(mItemCount > 0) {
			opUseLabel.text = mb.GetLangByTag("use");
		} else {
			opUseLabel.text = mb.GetLangByTag("buyAndUse");
		}
	}
	
	/// <summary>
	/// Returns the buy mode from item_map, or 0 when the prop is not listed, which callers treat as
	/// not buyable.
	/// </summary>
	private static int CheckPropBuyAndUse(int propID) {
		if(mb.item_map.ContainsKey(propID)) {
			mb_item item_app = mb.item_map[propID];
			return item_app.canBeBuy;
		}
		return 0;
	}
	
	// 推送打折
	// 道具价格显示
	// 设置折扣 是否深灰选择
	private bool SetPriceDiscount() {
		// Both discount parts start hidden and are shown again only when the sale is open and this
		// prop is in the discount list.
		NGUITools.SetActive(propDiscount, false);
		NGUITools.SetActive(discountIcon, false);
		
		bool isDiscount = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);
		int canBeBuy = 0;
		bool buttonActive = false;
		
		if(mb.item_map.ContainsKey(AutoPropID)) {
			mb_item item_app = mb.item_map[AutoPropID];
			
			canBeBuy = item_app.canBeBuy;		// item->wBuy
			
			string pfmt = "{0}";
			int priceDiamond = item_app.priceDiamond;		// item->nDiamond
			if (canBeBuy==4) {		// 声望购买
				priceDiamond = item_app.priceCup;		// item->nCup
			}
			
			int preStatsPrice = priceDiamond;
			mAutoFiniPrice = priceDiamond;
			if (canBeBuy == 0) {
				// 不允许购买 隐藏价格
				M3CC_LABEL.SetButtonIcon(pricectrl, false);
			} else if (isDiscount) {
				int discountNum = 0;
				int actID = M3CC_ACTId.k_sale_discount;
				if(mb.activity_map.ContainsKey(actID)) {
					mb_activity activitySCardCopy = mb.activity_map[actID];
					// nType = 45 byData
					// nType = 46 byData4
					discountNum = activitySCardCopy.byData;
				}
				
				M3CC_LABEL.SetButtonIcon(pricectrl, true);
				
				// 道具价格是否打折
				if (PropData.s_DiscountMap.ContainsKey(AutoPropID)) {
					// Example: price 101 with discountNum 50 gives ceil(101 × 0.5) = 51 in green
					// at the right, while propCostLabel shows the old 101 at the left.
					float fDis = ((100 - discountNum) * 0.01f);
					priceDiamond = Mathf.CeilToInt(preStatsPrice * fDis);
					pfmt = "[00DD00]{0}[-]";
					propCostLabel.text = string.Format("{0}", preStatsPrice);

					// 左右排列
					Transform tfLocal = propDiscount.transform;
					tfLocal.localPosition = propPrice[0];
					Transform tmLocal = pricectrl.transform;
					tmLocal.localPosition = propPrice[1];
					// 显示很优惠
					NGUITools.SetActive(propDiscount, true);
					NGUITools.SetActive(discountIcon, true);
				} else {
					Transform tfLocal = propDiscount.transform;
					tfLocal.localPosition = propPrice[1];
					Transform tmLocal = pricectrl.transform;
					tmLocal.localPosition = propPrice[0];
				}
			} else {
				M3CC_LABEL.SetButtonIcon(pricectrl, true);
				
				Transform tfLocal = propDiscount.transform;
				tfLocal.localPosition = propPrice[1];
				Transform tmLocal = pricectrl.transform;
				tmLocal.localPosition = propPrice[0];
			}
			
			// Cache the final shown price, discounted or not, because the buy-and-use prompt
			// passes it on.
			mAutoFiniPrice = priceDiamond;
			gemCountLabel.text = string.Format(pfmt, priceDiamond);
			// Any nonzero buy mode makes the button clickable; a prop missing from item_map
			// returns false and leaves the price labels as they were.
			buttonActive = (canBeBuy > 0);
		}
		
		return buttonActive;
	}

	// ----------
	// 1-v2 开启购买新加速道具（加速礼包）
	private static void M3SP_SetPriceDeal(M3AccelPropInfo s) {
		// 野蛮人宝箱专享
		bool isDomesticShop = M3CC_UID.IsHordeShopItem(s.AutoPropID);

		// Mode 6 keeps the gem icon even for a horde shop item.
		int canBeBuy = CheckPropBuyAndUse(s.AutoPropID);
		if (canBeBuy == 6) {
			isDomesticShop = false;
		}

		// Each price node holds a child named Icon; a missing one is skipped.
		UISprite sd = M3CC_LABEL.FindCall_imgX(s.pricectrl, "Icon");
		UISprite sp = M3CC_LABEL.FindCall_imgX(s.propDiscount, "Icon");
		
		if(isDomesticShop) {
			if(sd!=null) {
				sd.spriteName = "player_cup";
			}
			if(sp!=null) {
				sp.spriteName = "player_cup";
			}
		} else {
			if(sd!=null) {
				sd.spriteName = "resourse_normal_gem";
			}
			if(sp!=null) {
				sp.spriteName = "resourse_normal_gem";
			}
		}
	}

	/// <summary>
	/// Runs the deferred rebuild at most once per frame, clearing the flag first.
	/// </summary>
	private void LateUpdate() {
		if (hasChanged) {
			hasChanged = false;
			ForceNoMatch();
			AutoPropID = M3CC_ACCEL_PROP.GetPropID(mAutoItemID);
			if(AutoPropID == 0) {
				return;
			}
			
			ToBuild_accel_prop(this);
		}
	}
	
	private static void ToBuild_accel_prop(M3AccelPropInfo s) {
		bool buttonActive = s.BaseToInfo();

		
		s.BaseToPropsCount();
		
		bool canBuy = s.SetPriceDiscount();
		// The button shows when the prop is usable or buyable, so a usable prop that cannot be
		// bought still gets it.
		bool buttonOn = buttonActive || canBuy;
		M3SP_SetPriceDeal(s);
		M3CC_LABEL.SetButtonIcon(s.opButton, buttonOn);
	}

	/// <summary>
	/// With stock, it uses one prop on the checked countdown: a zero hero ID sends the timed event
	/// request, otherwise the hero request. Each path registers the same completion callback before
	/// sending. Without stock it opens the buy-and-use prompt with the cached price.
	/// </summary>
	public void M3UI_onUseButtonHandler(GameObject go) {
		M3CC_LABEL.PlayButtonSound();
		
		if (mItemCount > 0) {
			// 使用道具之前 读取加速ID
			int m3Gid = M3AccelProps.GetHeroID_checked();
			if(m3Gid == 0) {
				ulong checkTEID = M3AccelProps.GetTEID_checked();
				UpgradeData.onAckTEBuildFiniteRst = M3UI_onAckTEBuildFiniteRst_accel;
				UpgradeData.ReqTEBuildFiniteByProp(checkTEID, AutoPropID);
			} else {
				const int finite_type = 3;
				HeroSData.onAckHeroKillFiniteRst = M3UI_onAckTEBuildFiniteRst_accel;
				HeroSData.ReqKillHero((ulong)AutoPropID, m3Gid, finite_type);
			}
		} else {
			// 购买并使用互动协议
			M3StatusProp.DOPromptToUseAndBuy(AutoPropID, mAutoFiniPrice, M3UI_PayAndUseDelegateRst);
		}
	}
	
	// 回调1 会重新 读取 AutoPropID
	private void M3UI_PayAndUseDelegateRst() {
		// Buy mode 4 sends u_points 1; every other mode sends 0.
		int canBeBuy = CheckPropBuyAndUse(AutoPropID);
		int u_points = 0;
		if(canBeBuy == 4) {
			u_points = 1;
		}
		
		// The target is read here, when the prompt completes, not at click time.
		int m3Gid = M3AccelProps.GetHeroID_checked();
		if(m3Gid == 0) {
			ulong checkTEID = M3AccelProps.GetTEID_checked();
			PropData.onAckBuyPropRst = M3AccelProps.StatsEventCountdown;
			PropData.ReqBuyAndUseProp_accel(checkTEID, AutoPropID, 1, 1, u_points);
		} else 	{
			const int finite_type = 3;
			HeroSData.onAckHeroKillFiniteRst = M3AccelProps.StatsEventCountdown;
			HeroSData.ReqKillHero((ulong)AutoPropID, m3Gid, finite_type);
		}
	}
	
	/**
	 * 道具加速完毕
	 */
	private void M3UI_onAckTEBuildFiniteRst_accel() {
		// 加速 扣除道具
		PropData.SetPropCount_deduct(AutoPropID, 1, true);
		// After the local count drops by one, the countdown is refreshed and a success message is
		// shown.
		M3AccelProps.StatsEventCountdown();
		DOAckBuyOrUsePropRst_accel();
	}
	/// <summary>
	/// The use_prop_success text has one slot for the green prop name; no message appears if the
	/// prop is not in item_app_map.
	/// </summary>
	private void DOAckBuyOrUsePropRst_accel() {
		string feedback = mb.GetLangByTag("use_prop_success");
		if(mb.item_app_map.ContainsKey(AutoPropID)) {
			mb_item_app item_app = mb.item_app_map[AutoPropID];
			string propName = mb.GetLangByTag(item_app.szName);		// item->wName
			string item_str = string.Format("[77D966]{0}[-]", propName);
			string descPROP = string.Format(feedback, item_str);
			M3UIAck.GO_ack(descPROP, null);
		}
	}
	
	/**
	 * 必须主动调用
	 */
	public void ToBuild() {
		// Same steps as the deferred path but run at once; it leaves hasChanged as it is, so a
		// pending flag still causes one more rebuild in LateUpdate.
		ForceNoMatch();
		AutoPropID = M3CC_ACCEL_PROP.GetPropID(mAutoItemID);
		if(AutoPropID == 0) {
			return;
		}
		
		ToBuild_accel_prop(this);
	}
}
