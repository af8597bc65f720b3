/*
 * Renders one row of the horde shop hero list, where a hero can be recruited for alliance cups.
 * Init creates five star sprites, styles the labels and hooks the clicks, and BindAtlas must
 * supply the icon atlas before any build. A gid change or ResetItem marks the row dirty.
 * LateUpdate then maps gid to a hero id and fills in the icon, stars, name, price and level lock,
 * and shows an owned message when the hero is already held. Buying goes through a confirm dialog,
 * then a buy request, then a hero-list refresh that rebuilds this row.
 */
using UnityEngine;
using AnimationOrTween;
using System.Collections.Generic;


public class M3HordeHeroItem : ScrollSurface
{
    public UILabel namedLabel;
    public UILabel lockLimitLabel;

	public UILabel heroCostLabel;
    public UILabel payButtonLabel;
    public UILabel descLabel;

    public UISprite heroIcon;
	public GameObject TeBoxCol;
	public GameObject TbStars;

	public GameObject payButton;
	public int AutoHeroID;

	private int mAutoItemID;
	private bool hasChanged;

	/// <summary>
	/// Set from the hero's nCostCups in ToBuild. The pay handler compares it against the player's
	/// honor and puts it in the confirm text.
	/// </summary>
	private int mAutoFiniPrice;

	private IconAtlasList mAtlas;
	private UISprite[] sStar = new UISprite[5];

    private void InitTabSStar()
    {
        GameObject cpPre = M3CC_LABEL.LoadUI("preload/M3Star");
        if (null == cpPre)
            return;

        // Each star is 18 by 18. Star i sits at x = i * 14, so the five stars span x 0 to 56 and
        // overlap slightly.
        Vector3 starScale = new Vector3(18,18,0);

        for (int i = 0; i < 5; i++)
        {
            GameObject newGame = NGUITools.AddChild(TbStars, cpPre);
            newGame.name = "Star-" + i.ToString("D1");
            Transform tr = newGame.transform;
            tr.localPosition = new Vector3(i * 14.0f, -1.0f, 0.0f);

            sStar[i] = newGame.GetComponent<UISprite>();
            M3CC_LABEL.SetTeIconScale(sStar[i], starScale);
        }
    }

	public void Init()
	{
        InitTabSStar();
        InitTabBiaoTi();
		ForceNoMatch();
		
		UIEventListener.Get(TeBoxCol).onClick = M3UI_X3_DOIntro;
		UIEventListener.Get(payButton).onClick = M3UI_onPayHandler;
	}

    private void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_DESC_003);

        M3CC_LABEL.SetTeLabelScale(lockLimitLabel, M3CC_LABEL.FONT_DESC_LOC);
        M3CC_LABEL.SetTeLabelScale(heroCostLabel, M3CC_LABEL.FONT_COUNT_001);
        M3CC_LABEL.SetTeLabelScale(payButtonLabel, M3CC_LABEL.FONT_BUTTON);

        payButtonLabel.text = mb.GetLangByTag("recruit_hero");
    }

	public void BindAtlas(IconAtlasList atlas)
	{
		mAtlas = atlas;
	}

	//ScrollSurface
	public override void ResetItem()
	{
		hasChanged = true;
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

	/// <summary>
	/// Hides the icon, name, buy button, description and lock label, so a row whose id maps to no
	/// hero appears empty.
	/// </summary>
	private void ForceNoMatch()
	{
		M3CC_LABEL.SetTeIconInst(heroIcon, false);
		M3CC_LABEL.SetTeLabelInst(namedLabel, false);
		M3CC_LABEL.SetImageButtonInst(payButton, false);
		M3CC_LABEL.SetTeLabelInst(descLabel, false);
        M3CC_LABEL.SetTeLabelInst(lockLimitLabel, false);
    }

	private void ToBuild()
	{
		if(mb_explore_sp.explore_hero_app_map.ContainsKey(AutoHeroID)) {
			mb_explore_hero_app Achr = mb_explore_sp.explore_hero_app_map[AutoHeroID];
			mAtlas.SetSprite(heroIcon, Achr.szIconAddr);
            M3CC_LABEL.SetTeIconInst(heroIcon, true);
			M3HeroIcon.SetStar(ref sStar, Achr.nStars);
            string szName = mb.GetLangByTag(Achr.szName);
		    // The name is wrapped in NGUI color markup. The pay handler later puts namedLabel.text
		    // into the confirm message, markup included.
		    namedLabel.text = string.Format("[77D966]{0}[-]", szName);
            
            M3CC_LABEL.SetTeLabelInst(namedLabel, true);
            descLabel.text = mb.GetLangByTag("clickview");
            M3CC_LABEL.SetTeLabelInst(descLabel, true);
		}
        // LocUm becomes true once a price entry exists. LockUm is true when the required alliance
        // level is above the current horde level.
        bool LockUm = false;
        bool LocUm = false;
		Dictionary<int, mb_horde_hero_limit> Ahlist = mb_horde_shop_sp.horde_hero_map;
		if(Ahlist.ContainsKey(AutoHeroID)) {
			mb_horde_hero_limit Ahlimit = Ahlist[AutoHeroID];
			mAutoFiniPrice = Ahlimit.nCostCups;
			heroCostLabel.text = GCBetter.X_IntToString(Ahlimit.nCostCups);
            LocUm = true;
            if (Ahlimit.nLimitLevel > HordeAnnounce.byLevel)
            {
                string szLim = mb.GetLangByTag("alliance_shop_limit");
                lockLimitLabel.text = string.Format(szLim, Ahlimit.nLimitLevel);
            }

            LockUm = Ahlimit.nLimitLevel > HordeAnnounce.byLevel;
            M3CC_LABEL.SetTeLabelInst(lockLimitLabel, LockUm);
        }

        // The buy button is enabled only when the hero is priced and not level-locked. For
        // example, a limit of 5 at horde level 3 disables it.
        LocUm = LocUm && 0 == (LockUm ? 1 : 0);
        M3CC_LABEL.SetImageButtonInst(payButton, LocUm);
        // An owned hero gets the "already have" description, and SetButtonIcon(false) is applied
        // to the buy button.
        if (HeroSData.s_HeroDevSMap.ContainsKey(AutoHeroID))
        {
            descLabel.text = mb.GetLangByTag("you already have this hero");
            M3CC_LABEL.SetButtonIcon(payButton, false);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(payButton, true);
        }
	}

	void LateUpdate()
	{
		if(hasChanged) {
			hasChanged = false;
			ToBuild_pub();
		}
	}

	public void ToBuild_pub()
	{
		ForceNoMatch();
		AutoHeroID = M3CC_HERO.GetHordeHeroID(mAutoItemID);
		// A hero id of 0 means this index has no hero, so the row stays hidden.
		if(0 == AutoHeroID) return;
		ToBuild();
	}

    /// <summary>
    /// Opens the hero intro frame above the shop. Touch protection stays on until the frame's
    /// finish callbacks release it.
    /// </summary>
    void M3UI_X3_DOIntro(GameObject go)
    {
        M3HeroIntro nHero = M3UI2DParent.GetOrCreateFrame<M3HeroIntro>();
        if (null == nHero)
            return;

        M3GameTe.TouchProtect(true);
        nHero.AddOnFinished(M3GameTe.TouchProtect_dis, true);
        nHero.AddOnFinished(nHero.M3UI_DOUpdateScaler, true);
        nHero.AddOnFinished(nHero.M3UI_DOUpdateFader, true);
        nHero.ToBuild_heroDevice_x1(AutoHeroID, false);

        float Adepth = M3UI2DParent.GetNearDEPTH<M3HordeShop>(M3UI2DParent.DEPTH_TOP4);
        nHero.Popup(Adepth);
    }

	void M3UI_onPayHandler(GameObject go)
	{
        M3CC_LABEL.PlayButtonSound();
        Dictionary<int, mb_horde_hero_limit> Ahlist = mb_horde_shop_sp.horde_hero_map;
		if(Ahlist.ContainsKey(AutoHeroID)) {
			mb_horde_hero_limit Ahlimit = Ahlist[AutoHeroID];
			// The purchase is offered only when the cached price is at most nHordeHonor105. For
			// example, a price of 300 with 250 honor shows the "need more cups" message instead.
			if(mAutoFiniPrice <= ChaID.sData.nHordeHonor105 ) {
				M3UIConfirm nCfm = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
				if(null == nCfm) return;
				string szRecruit = mb.GetLangByTag("alliance_hero_recruit");
				string szEatReso = string.Format(szRecruit, 
					mAutoFiniPrice, namedLabel.text);
				M3GameTe.TouchProtect(true);
				nCfm.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
				nCfm.AddOnFinished(nCfm.M3UI_DOUpdateFader, true);
				nCfm.AddOnFinished(nCfm.M3UI_DOUpdateScaler, true);
                nCfm.M3UC_SetChoice(1);
				nCfm.Build(szEatReso, M3UI_GotoPayRst_callback);
                float Adepth = M3UI2DParent.GetNearDEPTH<M3HordeShop>(M3UI2DParent.DEPTH_TOP3);
                nCfm.Popup(Adepth);
			} else {
				string szRecruit = mb.GetLangByTag("you need more alliance cups");
				M3UIAck.GO_ack(szRecruit, null);
			}
		}
	}

	/// <summary>
	/// Registers the ack handler before sending the request to buy one of this hero, so the reply
	/// reaches this row.
	/// </summary>
	void M3UI_GotoPayRst_callback()
	{
		PropData.onAckBuyPropRst = M3UI_onAckBuyGotHeroRst;
		PropData.ReqBuyHordeHero(AutoHeroID, 1);
	}

	/// <summary>
	/// After the purchase is acknowledged, the hero list is requested again. ToBuild_pub runs when
	/// the list arrives, so the row switches to the owned state.
	/// </summary>
	void M3UI_onAckBuyGotHeroRst()
	{
		HeroSData.SetOnAckHeroGotRst(ToBuild_pub);
		HeroSData.ReqGetHero();
	}
}
