/*
 * Drives the panel for building a chosen mech: it shows the mech's name, icon and stats, lets the
 * player pick a count with a slider, and lists the scaled resource and item costs in up to five
 * demand slots. Init wires the labels, atlas, buttons and slider once. SetBuiltArgs loads the
 * costs and maximum count for one mech, and ToBuild applies the unlock check and resets the
 * slider. Slider changes recompute madeCount, the build time and the costs. The build button sends
 * madeCount to MechSData, whose reply updates the factory screen, and the panel slides in and out
 * through SSlider.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class M3MechBuiltin : MonoBehaviour
{
    private TabSlider SSlider = new TabSlider();
    /// <summary>
    /// Build time for a single unit, passed to ACCEL_MechMadeTime together with the count.
    /// </summary>
    private int BuildTimePer = 1;
    private int madeCount = 1;
    public DemandList TeList;
    public UISprite IconSprite;
    public GameObject backButton;
    public GameObject madeButton;
    public UILabel madeCountLabel;
    public UILabel shipNameLabel;
    public UISlider slider;
    public UILabel TimeCountLabel;
    private UILabel MadeLabel;
    public GameObject Intro;
    private int ShipID;
    /// <summary>
    /// Most units that can be built now. At zero or below, the slider thumb and the build button
    /// are disabled.
    /// </summary>
    private int madeMaxCount = 0;
    public M3TraitAni teProAP;
    public M3TraitAni teProHP;
    public M3TraitAni teProDesc;
    public GameObject infoButton;
    IconAtlasList STabAtlas;

    /// <summary>
    /// Resource costs per unit, indexed 1 to 5 for metal, oil, silicon, unrauim and gold. Index 0
    /// stays zero and is skipped by every loop.
    /// </summary>
    private int[] IDs_mine = new int[6];
    /// <summary>
    /// Item costs as flat pairs of item ID and per-unit count, copied from priceItem.
    /// </summary>
    private int[] IDs_mech = new int[2];

    public void Init()
    {
        #region entry

        // Five demand slots, which is the range UpdateTE_sets fills or hides.
        TeList.Init(5);
        SSlider.Init(base.gameObject);
        InitTabBiaoTi();
        InitTabAtlas();
        InitGUIButton();

        EventDelegate.Add(this.slider.onChange, M3UI_onSliderChange);

        #endregion
    }

    private void InitGUIButton()
    {
        UIEventListener.Get(madeButton).onClick = M3UI_onMadeButtonHandler;
        UIEventListener.Get(infoButton).onClick = M3UI_onInfoButtonHandler;
        UIEventListener.Get(backButton).onClick = M3UI_onBackButtonHandler;
    }

    private void InitTabAtlas()
    {
        GameObject TeIconAtlas = M3CC_LABEL.LoadUI("Icon/TraitIconAtlas");
        if (TeIconAtlas == null)
        {
            return;
        }
        GameObject atlasObject = NGUITools.AddChild(gameObject, TeIconAtlas);
        STabAtlas = atlasObject.GetComponent<IconAtlasList>();
        teProAP.BindAtlas(STabAtlas);
        teProHP.BindAtlas(STabAtlas);
        teProDesc.BindAtlas(STabAtlas);
    }

    private void InitTabBiaoTi()
    {
        #region entry

        MadeLabel = M3CC_LABEL.FindCall_labelX(madeButton, "Label");
        MadeLabel.text = mb.GetLangByTag("startBuild");
        M3CC_LABEL.SetTeLabelScale(MadeLabel, M3CC_LABEL.FONT_BUTTON);

        M3CC_LABEL.SetTeLabelScale(madeCountLabel, M3CC_LABEL.FONT_COUNT_001);
        M3CC_LABEL.SetTeLabelScale(this.TimeCountLabel, M3CC_LABEL.FONT_STATUS);
        M3CC_LABEL.SetTeLabelScale(this.madeCountLabel, M3CC_LABEL.FONT_COUNT_001);
        M3CC_LABEL.SetTeLabelScale(shipNameLabel, M3CC_LABEL.FONT_HEAD_003);

        teProDesc.Init();
        teProAP.Init();
        teProHP.Init();

        #endregion
    }

    public void SetBuiltArgs(int gID, int ms)
    {
        this.BuildTimePer = ms;
        ShipID = gID;
        // Costs are cleared first, so a mech with no mech_made_map entry shows no leftover costs
        // from the mech before it.
        Array.Clear(IDs_mine, 0, 6);
        IDs_mech = new int[0];
        if (mb_mech_sp.mech_made_map.ContainsKey(ShipID))
        {
            mb_mech_made mapbg = mb_mech_sp.mech_made_map[ShipID];
            IDs_mine[1] = mapbg.priceMetal;
            IDs_mine[2] = mapbg.priceOil;
            IDs_mine[3] = mapbg.priceSilicon;
            IDs_mine[4] = mapbg.priceUnrauim;
            IDs_mine[5] = mapbg.priceGold;
            int size = mapbg.priceItem.Length;
            IDs_mech = new int[size];
            Array.Copy(mapbg.priceItem, IDs_mech, size);
        }
        if (mb.ship_app_map.ContainsKey(ShipID))
        {
            mb_ship_app sapp = mb.ship_app_map[ShipID];
            string lang = mb.GetLangByTag(sapp.szName);
            // The [77D966]...[-] pair is NGUI colour markup around the name.
            string langb = string.Format("[77D966]{0}[-]", lang);
            shipNameLabel.text = langb;
            IconSprite.spriteName = sapp.szIconAddr;
        }
        if (mb.ship_map.ContainsKey(ShipID))
        {
            mb_ship mechApp = mb.ship_map[ShipID];
            int proType = M3TraitAni.BeProType(mechApp.nSubtype);
            teProAP.ToBuild_AP_proto(mechApp.nAP);
            teProHP.ToBuild_HP_proto(mechApp.nHP);
            teProDesc.ToBuild_pro(proType);
        }
        madeMaxCount = M3CC_MECH_ACCEL.PRODUCE_COUNT_mech(gID);
        GameObject sliThumb = slider.thumb.gameObject;
        M3CC_LABEL.SetTeColInst(sliThumb, madeMaxCount > 0);
        M3CC_LABEL.SetImageButtonInst(madeButton, madeMaxCount > 0);
    }
    private void M3UI_onSliderChange()
    {
        float value = UISlider.current.value;
        // Maps the 0 to 1 slider value onto a count capped at 100, floored, and at least 1. With
        // madeMaxCount 250 and value 0.5 the count is 50; with madeMaxCount 3 and value 0.2 it is
        // Max(1, 0) = 1.
        value *= Mathf.Min(madeMaxCount, 100f);
        madeCount = Mathf.Max(1, Mathf.FloorToInt(value));
        // When nothing can be built, the label shows 0 while madeCount stays 1, so the time and
        // costs still show one unit.
        if (madeMaxCount < 1)
        {
            madeCountLabel.text = "0";
            madeCount = 1;
        }
        else
        {
            madeCountLabel.text = GCBetter.X_IntToString(madeCount);
        }
        int lastTime = M3CC_MECH_ACCEL.ACCEL_MechMadeTime(madeCount, this.BuildTimePer);
        this.TimeCountLabel.text = StringTime.getStringFromSecs(lastTime);
        UpdateTE_sets();
    }
    public void ToBuild()
    {
        // c7 is true when the mech's unlock grade is above the current mech shop level. A mech
        // with no limit entry counts as unlocked.
        bool c7 = false;
        if (mb_mech_sp.mech_limit_map.ContainsKey(ShipID))
        {
            int level = MechSData.getMechshopLevel();
            mb_mech_limit mapc7 = mb_mech_sp.mech_limit_map[ShipID];
            c7 = mapc7.nUnlockGrade > level;
        }
        if (c7)
        {
            M3CC_LABEL.SetImageButtonInst(madeButton, false);
            M3CC_LABEL.SetButtonIcon(madeButton, false);
            GameObject sliThumb = slider.thumb.gameObject;
            M3CC_LABEL.SetTeColInst(sliThumb, false);
        }
        else
        {
            // madeMaxCount is recomputed here rather than reused from SetBuiltArgs.
            madeMaxCount = M3CC_MECH_ACCEL.PRODUCE_COUNT_mech(ShipID);
            GameObject sliThumb = slider.thumb.gameObject;
            M3CC_LABEL.SetTeColInst(sliThumb, madeMaxCount > 0);
            M3CC_LABEL.SetButtonIcon(madeButton, true);
            M3CC_LABEL.SetImageButtonInst(madeButton, madeMaxCount > 0);
        }
        // Sets the slider to one unit's share: with madeMaxCount 4, the value 0.25 maps back to
        // 0.25 * 4 = 1 in M3UI_onSliderChange. Max(1, ...) keeps the division defined when nothing
        // can be built.
        float PER = 1f / Mathf.Max(1, madeMaxCount);
        slider.sliderValue = PER;
        slider.ForceUpdate();
    }

    private void UpdateTE_sets()
    {
        // Multiplies the per-unit costs by madeCount, then fills demand slots in order from index
        // 0. Non-zero resources come first, keyed by their type index, then item pairs with a
        // non-zero count. Unused slots up to index 4 are hidden.
        int[] tempK = new int[6];
        for (int i = 1; i < 6; i++)
        {
            tempK[i] = IDs_mine[i] * madeCount;
        }
        M3DemandAni[] teArray = TeList.GetTab();
        int countTE = 0;
        for (int i = 1; i < 6; i++)
        {
            if (tempK[i] > 0)
            {
                DemandList.SetDemandCtrl(teArray[countTE], true);
                teArray[countTE].ToBuild_gold(i, tempK[i], true);
                countTE++;
            }
        }
        // An odd trailing entry in IDs_mech has no pair and is dropped by the integer division.
        // Example: the pair {7, 2} with madeCount 3 fills a slot for item 7 with 6.
        int numMec = IDs_mech.Length / 2;
        for (int i = 0; i < numMec; i++)
        {
            int mechID = IDs_mech[i * 2];
            int mechNum = IDs_mech[i * 2 + 1];
            if (mechNum > 0)
            {
                DemandList.SetDemandCtrl(teArray[countTE], true);
                int mechSend = mechNum * madeCount;
                teArray[countTE].ToBuild_mech(mechID, mechSend, true);
                countTE++;
            }
        }
        for (; countTE < 5; countTE++)
        {
            DemandList.SetDemandCtrl(teArray[countTE], false);
        }
    }

    private void M3UI_onMadeButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        // The reply handler is assigned before the request is sent, so the reply has a target.
        MechSData.onAckMadeMechRst = new MechSData.F_AckMadeMechRst(M3UI_onAckMadeMechRst);
        MechSData.ReqMadeMech(this.ShipID, madeCount);
    }

    private void M3UI_onAckMadeMechRst(ulong qwTEID, int byTEType, int ms)
    {
        // Records the order, refreshes the factory list and working icon, then deducts the built
        // mechs through M3GameTe.
        MechSData.SetTEMech(this.ShipID, madeCount, qwTEID, byTEType, ms);
        M3UIMechFactory.MechTeList_Activate();
        M3UIMechFactory.UpdateWorkingIcon();
        M3GameTe.Deduct_Mech(ShipID, this.madeCount);
    }


    private void M3UI_onInfoButtonHandler(GameObject go)
    {
        M3ShipIntro m3obj = M3UI2DParent.GetOrCreateFrame<M3ShipIntro>();
        if (m3obj == null)
        {
            return;
        }
        // Touch input is blocked while the intro pops up. The first finish callback lifts the
        // block, and the scale and fade updates run after it.
        M3GameTe.TouchProtect(true);
        m3obj.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        m3obj.AddOnFinished(m3obj.M3UI_DOUpdateScaler, true);
        m3obj.AddOnFinished(m3obj.M3UI_DOUpdateFader, true);
        m3obj.Build(this.ShipID);
        m3obj.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    private void M3UI_onBackButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIMechFactory m3UIObj = M3UI2DParent.Find<M3UIMechFactory>();
        // Ignored when the factory screen is missing or sits behind another frame.
        if (m3UIObj == null || m3UIObj.DepthInBackground == true)
        {
            return;
        }
        m3UIObj.UpdateInfeedOut();
    }

    public void M3UI_DOInfeedTo()
    {
        // The panel is activated before it slides in by the manual width.
        M3CC_LABEL.SetButtonIcon(this.gameObject, true);
        float w = M3UI2DParent.MANUAL_WIDTH_n * 1f;
        M3CC_LABEL.SlideInfeedTo(SSlider, w);
    }

    public void M3UI_DOInfeedOut()
    {
        float w = M3UI2DParent.MANUAL_WIDTH_n * 1f;
        // The panel is deactivated only when the slide-out finishes.
        SSlider.SetOnFinished(InfeedOut_callback, true);
        M3CC_LABEL.SlideInfeedOut(SSlider, w);
    }

    private void InfeedOut_callback()
    {
        NGUITools.SetActive(this.gameObject, false);
    }

    public void M3UI_DOInfeedOut_now()
    {
        float w = M3UI2DParent.MANUAL_WIDTH_n * 1f;
        // Sets the slide target straight to the width offset without calling SlideInfeedOut. It
        // then hides the panel at once instead of waiting for a finish callback.
        SSlider.slide2 = Vector3.zero;
        SSlider.slide2 = new Vector3(w, 0f, 0f);
        M3CC_LABEL.SetButtonIcon(this.gameObject, false);
    }
}
