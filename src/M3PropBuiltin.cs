/*
 * Drives a workshop panel that produces a chosen prop in a player-selected quantity. SetBuiltArgs
 * loads per-unit costs, the icon, the description and the maximum count, and ToBuild then applies
 * the workshop level lock and resets the slider. Each slider change converts the slider position
 * into madeCount, then updates the time label and the list of scaled costs. The made button either
 * sends a normal request, offers a gem-paid request through a confirm frame, or shows a notice.
 * Both requests share the result callback that records the job and refreshes other frames.
 */
using UnityEngine;

public class M3PropBuiltin : MonoBehaviour
{

    public DemandList TeList;
    public GameObject backButton;
    public GameObject madeButton;
    public UILabel madeCountLabel;
    public UISlider slider;
    public UILabel propMadeLabel;
    public UILabel timeCountLabel;
    public UISprite IconSprite;
    public UILabel DescLabel;
    public UILabel namedLabel;
    int PropID;
    int BuildTimePer = 1;
    int madeMaxCount;
    int madeCount = 1;
    /// <summary>
    /// Per-unit resource prices at indices 1 to 5, which match the resource ids passed to
    /// ToBuild_gold. Index 0 is never filled.
    /// </summary>
    int[] IDs_mine = new int[6];
    /// <summary>
    /// Flat pairs of prop id and per-unit count, copied from the item's priceProps.
    /// </summary>
    int[] IDs_prop = new int[0];
    IconAtlasList mAtlas;

    TabSlider SSlider = new TabSlider();
    public void Init()
    {
        UIEventListener.Get(backButton).onClick = MSBF_onBackButtonHandler;
        UIEventListener.Get(madeButton).onClick = MSBF_onMadeButtonHandler;
        EventDelegate.Add(slider.onChange, MSBF_onSliderChange);

        // One demand row for each resource slot plus one, giving 7 rows for UpdateTE_sets to fill.
        TeList.Init(IDs_mine.Length + 1);
        SSlider.Init(gameObject);

        InitTabBiaoTi();
        InitTabAtlas();
    }
    void InitTabBiaoTi() {
        propMadeLabel.text = mb.GetLangByTag("startProduceProp");
        M3CC_LABEL.SetTeLabelScale(propMadeLabel,M3CC_LABEL.FONT_BUTTON);

        M3CC_LABEL.SetTeLabelScale(DescLabel, M3CC_LABEL.FONT_PROP_LOC);
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC);
    }
    void InitTabAtlas() {
        GameObject o = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
        if (null == o) return;
        GameObject m = NGUITools.AddChild(gameObject, o);
        mAtlas = m.GetComponent<IconAtlasList>();
    }
    public void SetBuiltArgs(int gID,int ms)
    {
        BuildTimePer = ms;
        PropID = gID;
        int giveData1 = 0;
        if (mb.item_map.ContainsKey(PropID)) {
            mb_item oo = mb.item_map[PropID];
            IDs_mine[1] = oo.priceMetal;
            IDs_mine[2] = oo.priceOil;
            IDs_mine[3] = oo.priceSilicon;
            IDs_mine[4] = oo.priceUnranium;
            IDs_mine[5] = oo.priceGold;
            IDs_prop = oo.priceProps;
            giveData1 = oo.giveData1;
        }
        if (mb.item_app_map.ContainsKey(PropID)) {
            mb_item_app spp = mb.item_app_map[PropID];
            mAtlas.SetSprite(IconSprite, spp.szIconAddr);
            // Types 4 and 5 use a description template that is formatted with the item's giveData1
            // value.
            if (spp.nType == 4 || spp.nType == 5) {
                string lang = mb.GetLangByTag(spp.szDesc);
                DescLabel.text = string.Format(lang, giveData1);
            }
            else {
                DescLabel.text = mb.GetLangByTag(spp.szDesc);
            }
            
            string prop = mb.GetLangByTag(spp.szName);
            namedLabel.text = string.Format("[77D966]{0}[-]", prop);
        }

        madeMaxCount = M3CC_PROP.MADECOUNT_prop(PropID);
        GameObject o;
        o = slider.thumb.gameObject;
        // The slider thumb and the made button are active only when at least one unit can be made.
        M3CC_LABEL.SetTeColInst(o, madeMaxCount > 0);
        M3CC_LABEL.SetImageButtonInst(madeButton, madeMaxCount > 0);
    }
    /// <summary>
    /// The prop is locked when its unlock grade is above the current workshop level. Locking hides
    /// the made button and turns the thumb off whatever madeMaxCount is.
    /// </summary>
    public void ToBuild() {
        bool bLock = false;
        if (mb.item_limit_map.ContainsKey(PropID)) {
            int lvl = PropData.getWorkshopLevel();
            mb_item_limit sp = mb.item_limit_map[PropID];
            bLock = sp.nUnlockGrade > lvl;
        }
        if (bLock) {
            M3CC_LABEL.SetImageButtonInst(madeButton, false);
            M3CC_LABEL.SetButtonIcon(madeButton, false);
            GameObject o = slider.thumb.gameObject;
            M3CC_LABEL.SetTeColInst(o, false);
        }
        else {
            madeMaxCount = M3CC_PROP.MADECOUNT_prop(PropID);

            GameObject o = slider.thumb.gameObject;
            M3CC_LABEL.SetTeColInst(o, madeMaxCount > 0);
            M3CC_LABEL.SetButtonIcon(madeButton, true);
            M3CC_LABEL.SetImageButtonInst(madeButton, madeMaxCount > 0);
        }

        // Puts the slider at one step, so that the next slider change produces madeCount 1. With a
        // max of 0, the value becomes 1 divided by 1.
        float fv = 1.0f / Mathf.Max(1, madeMaxCount);
        slider.sliderValue = fv;
        slider.ForceUpdate();
    }
    /// <summary>
    /// Multiplies the per-unit costs by madeCount and fills the demand rows, props first and then
    /// resources, skipping zero amounts. For example, priceProps {101,2,205,1} with madeCount 3
    /// yields rows (101,6) and (205,3). Rows left over are turned off.
    /// </summary>
    private void UpdateTE_sets()
    {
        int[] resMines = new int[6];
        for (int i = 1; i < 6; i++) {
            resMines[i] = IDs_mine[i] * madeCount;
        }
        int n = IDs_prop.Length;
        // Because of integer division, a trailing unpaired entry in an odd-length array is
        // ignored.
        int m = n / 2;
        int[] resProps = new int[n];
        for (int i = 0; i < m; i++) {
            resProps[i * 2] = IDs_prop[i * 2];
            resProps[i * 2 + 1] = IDs_prop[i * 2 + 1] * madeCount;
        }

        M3DemandAni[] des = TeList.GetTab();
        int j = 0;
        for (int i = 0; i < m; i++) {
            if (resProps[i * 2 + 1] > 0) {
                DemandList.SetDemandCtrl(des[j], true);
                des[j].ToBuild_prop(resProps[i * 2], resProps[i * 2 + 1],true);
                j++;
            }
        }
        for (int i = 1; i < 6; i++) {
            if (resMines[i] > 0) {
                DemandList.SetDemandCtrl(des[j], true);
                des[j].ToBuild_gold(i, resMines[i],true);
                j++;
            }
        }
        int k = des.Length;
        for (; j < k; j++) {
            DemandList.SetDemandCtrl(des[j], false);
        }

    }
    void MSBF_onSliderChange() {

        // The count scale is capped at 100. For example, with a max of 8 and the slider at 0.5, fo
        // is 4 and madeCount becomes 4. Floor results of 0 are raised to 1.
        float fo = UISlider.current.value * Mathf.Min(madeMaxCount, 100);
        madeCount = Mathf.Max(1, Mathf.FloorToInt(fo));

        // When nothing can be made, the label shows 0 but madeCount stays 1, so the time and costs
        // still show one unit.
        if (madeMaxCount < 1) {
            madeCountLabel.text = "0";
            madeCount = 1;
        }
        else {
            madeCountLabel.text = GCBetter.X_IntToString(madeCount);
        }

        int ms = M3CC_PROP.ACCEL_PropMadeTime(madeCount, BuildTimePer);
        timeCountLabel.text = StringTime.getStringFromSecs(ms);

        UpdateTE_sets();
    }

    void MSBF_onBackButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIWorkshop ui = M3UI2DParent.Find<M3UIWorkshop>();
        if (null == ui || ui.DepthInBackground) return;
        ui.UpdateInfeedOut();
    }

    void MSBF_onMadeButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        int te_num = PropData.GetPropMadeTE_num();
        // Below the VIP limit on active production jobs, the request is sent directly. At the
        // limit, the gem option is offered only when qwItemTEID128 is zero, and otherwise a notice
        // is shown.
        if (te_num < M3CC_vip.vip_PropMadeUp)
        {
            PropData.onAckMadePropRst = MSBF_onAckTEMadePropRst;
            PropData.ReqPropMade(PropID, madeCount);
        }
        else
        {
            ulong num = ChaID.sData.qwItemTEID128;
            if (0 == num) {
                M3UI_CostGem_MadeProp();
            }
            else {
                string prompt = mb.GetLangByTag("made_deque_prompt");
                M3UIAck.GO_ack(prompt);
            }
        }
    }
    void M3UI_CostGem_MadeProp() {
        M3UIConfirm ui = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (null == ui) return;
        // The same GetCmndef value is used again as the gem price in M3UI_PayGemMadePropCallback,
        // so the price shown and the price checked match.
        int nd = (int)xd_gameware.GetCmndef(139, 50.0f);
        string lang = mb.GetLangByTag("item_event_costgem_tip1");
        string info = string.Format(lang, nd);

        M3GameTe.TouchProtect(true);
        ui.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
        ui.M3UC_SetChoice(1);
        ui.Build(info, M3UI_PayGemMadePropCallback);
        float DEPTH = M3UI2DParent.GetNearDEPTH<M3UIWorkshop>(M3UI2DParent.DEPTH_TOP3);
        ui.Popup(DEPTH);
    }
    void M3UI_PayGemMadePropCallback()
    {
        int gem13 = (int)ChaID.sData.nGem13;
        int nd = (int)xd_gameware.GetCmndef(139, 50.0f);
        // The gem balance is checked locally before the request, and a shortfall ends with a
        // notice only.
        if (gem13 < nd) {
            string lang = mb.GetLangByTag("no enough gems");
            M3UIAck.GO_ack(lang);
            return;
        }

        PropData.onAckMadePropRst = MSBF_onAckTEMadePropRst;
        PropData.ReqPropMadeCostGem(PropID, madeCount);
    }
    /// <summary>
    /// Handles the result of either request. It records the job with the server's job id, type and
    /// time, refreshes the workshop lists and icon, deducts the props locally and updates the prop
    /// count.
    /// </summary>
    void MSBF_onAckTEMadePropRst(ulong qwTEID, int byTEType, int ms)
    {
        //#set_data
        PropData.SetTEMadeProp(PropID, madeCount, qwTEID, byTEType, ms);
        M3UIWorkshop.PropTeList_Activate();
        M3UIWorkshop.UpdateWorkingIcon();

        M3GameTe.Deduct_prop(PropID, madeCount);
        M3UIProps.StatsUpdatePropCount();

        M3UIMicro.StatsUpdateMicro_now(3);


    }

    public void M3UI_DOInfeedTo() {
        NGUITools.SetActive(gameObject, true);
        float fo = M3UI2DParent.MANUAL_WIDTH_n * 1.0f;
        // The panel is activated before the slide so that the slide in is visible.
        M3CC_LABEL.SlideInfeedTo(SSlider, fo);
    }
    public void M3UI_DOInfeedOut() {
        float fo = M3UI2DParent.MANUAL_WIDTH_n * 1.0f;
        // The panel is deactivated only after the slide out finishes, through InfeedOut_callback.
        SSlider.SetOnFinished(InfeedOut_callback, true);
        M3CC_LABEL.SlideInfeedOut(SSlider, fo);
    }
    public void M3UI_DOInfeedTo_now() {
        M3CC_LABEL.SetButtonIcon(gameObject, true);
        // Jumps to the slid-in position without animating.
        SSlider.slide2 = Vector3.zero;
    }
    void InfeedOut_callback() {
        NGUITools.SetActive(gameObject, false);
    }
    public void M3UI_DOInfeedOut_now() {
        float fo = M3UI2DParent.MANUAL_WIDTH_n * 1.0f;
        // Jumps to the off-screen offset of one manual width and hides the panel at once.
        SSlider.slide2 = new Vector3(fo, 0.0f, 0.0f);
        NGUITools.SetActive(gameObject, false);
    }
}
