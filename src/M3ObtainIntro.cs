/*
 * Shows a popup that tells the player where an item, hero or base resource can be obtained. Each
 * public static M3UI_ToBuild_* entry point gets or creates the frame, turns touch protection on
 * and queues callbacks for the end of the opening animation. It then fills the title and source
 * rows and pops the frame up at the given depth. Awake builds a fixed pool of 15 source rows once,
 * and each build shows or hides rows from that pool. A row whose text carries a known prefix
 * becomes clickable and slides another frame in above this one, which then closes this popup.
 */
using System;
using UnityEngine;

public class M3ObtainIntro : M3UI2DFrame
{
    public GameObject Intro;
    public GameObject borderTop;
    public GameObject TabSrc;
    UILabel sTitle;
    public GameObject GotBorder;
    public GameObject MaskGE;
    public GameObject TeCol;

    const int k_src_maxnum = 15;
    /// <summary>
    /// Pool of source rows created once in InitTabSrcList; SetSrcDesc reuses it for every build, so
    /// at most k_src_maxnum sources can appear.
    /// </summary>
    GameObject[] mTabSrc = new GameObject[k_src_maxnum];
    TabScaler SScaler = new TabScaler();
    // Use this for initialization
    void Awake()
    {
        Init();
    }
    static string[] sNames = { "gem", "metal", "oil", "silicon", "uranium", "money" };
    void Init() {
        // The fader and scaler must be set up here because the open callbacks and M3UI_onCloseGUI
        // drive them later.
        SFader_s.Init(MaskGE);
        SScaler.Init(GotBorder);
        InitTabBiaoTi();
        InitTabSrcList();
    }
    void InitTabBiaoTi() {
        sTitle = M3CC_LABEL.FindCall_labelX(Intro, "sTitle");
        M3CC_LABEL.SetTeLabelScale(sTitle, M3CC_LABEL.FONT_HEAD_002);
        sTitle.text = string.Empty;
        
        UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
    }
    void InitTabSrcList() {
        GameObject obj = M3CC_LABEL.LoadUI("preload/M3GotoLabel");
        if (null == obj) return;

        // The row pitch is the description font height plus 3, negated so that each row sits below
        // the one before it.
        float ys = (M3CC_LABEL.FONT_DESC_LOC.y + 3.0f) * -1.0f;
        for (int i = 0; i < k_src_maxnum; i++) {
            GameObject o = NGUITools.AddChild(TabSrc, obj);
            // Names come out zero-padded, so row 7 is named "Src-007".
            o.name = "Src-" + i.ToString("D3");
            Transform t = o.transform;
            t.localPosition = new Vector3(0.0f, i * ys, 0.0f);
            UILabel li = M3CC_LABEL.FindCall_labelX(o, "Label");
            mTabSrc[i] = o;
            M3CC_LABEL.SetTeLabelScale(li, M3CC_LABEL.FONT_DESC_LOC);
            // Rows start hidden and only become visible when SetSrcDesc assigns text to them.
            M3CC_LABEL.SetButtonIcon(o, false);
        }

    }
    /// <summary>
    /// Opens the props frame on its shop view and slides it in just above this popup. When the
    /// slide ends, touch protection is released first and then this popup closes with its
    /// animation.
    /// </summary>
    static void M3UI_onGotoShopHandler(GameObject go) {
        M3UIProps ui = M3UI2DParent.GetOrCreateFrame<M3UIProps>();
        if (null == ui) return;
        M3GameTe.TouchProtect(true);
        ui.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        ui.AddOnSlideTo(M3UI_GotoForceCloseGUI, true);
        ui.ToBuild_shop();
        float DEPTH = M3UI2DParent.GetNearDEPTH<M3ObtainIntro>(M3UI2DParent.DEPTH_TOP3);
        ui.ToSlide(DEPTH);
    }
    static void M3UI_onGotoHordeShopHandler(GameObject go) {
        // A zero alliance id means the player has no alliance, so only a localized notice is shown
        // and no frame is opened.
        if (0 == ChaID.sData.qwHordeID91)
        {
            string lang = mb.GetLangByTag("you have no alliance");
            M3UIAck.GO_ack(lang);
            return;
        }

        M3HordeShop ui = M3UI2DParent.GetOrCreateFrame<M3HordeShop>();
        if (null == ui) return;
        M3GameTe.TouchProtect(true);
        ui.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        ui.AddOnSlideTo(M3UI_GotoForceCloseGUI, true);
        ui.Build();
        float DEPTH = M3UI2DParent.GetNearDEPTH<M3ObtainIntro>(M3UI2DParent.DEPTH_TOP3);
        ui.ToSlide(DEPTH);
    }
    /// <summary>
    /// Runs after another frame has slid in, and does nothing if the popup is gone or already
    /// pushed into the background. It goes through the animated close path.
    /// </summary>
    static void M3UI_GotoForceCloseGUI() {
        M3ObtainIntro ui = M3UI2DParent.Find<M3ObtainIntro>();
        if (null == ui || ui.DepthInBackground) return;
        ui.M3UI_onCloseGUI(ui.TeCol);
    }
    /// <summary>
    /// Unlike M3UI_GotoForceCloseGUI, this dismisses the panel at once with no scale or fade out.
    /// The explore handler uses it.
    /// </summary>
    static void M3UI_CheckCloseGUI() {
        M3ObtainIntro ui = M3UI2DParent.Find<M3ObtainIntro>();
        if (null == ui || ui.DepthInBackground) return;
        ui.FrameOnDismissed();
        ui.DismissPanel();
    }
    /// <summary>
    /// Sets up one source row from one entry. The collider is enabled only for the four known
    /// prefixes, and each of those gets its own click handler. Any other text leaves the row as a
    /// plain label with no click action.
    /// </summary>
    static void CheckGotoLabel(ref GameObject o, string szStr) {
        bool bHas0 = szStr.StartsWith("shop:");
        bool bHas1 = szStr.StartsWith("explore:");
        bool bHas2 = szStr.StartsWith("hordeshop:");
        bool bHas3 = szStr.StartsWith("hordehero:");

        BoxCollider li0 = o.GetComponent<BoxCollider>();
        if (null != li0) {
            li0.enabled = bHas0 || bHas1 || bHas2 || bHas3;
        }
        
        UILabel li1 = M3CC_LABEL.FindCall_labelX(o, "Label");
        // The label shows only the text after the first colon, so "shop:Buy in store" displays
        // "Buy in store". Without a colon, IndexOf returns -1 and Substring(0) keeps the whole
        // string.
        int id0 = szStr.IndexOf(':');
        li1.text = szStr.Substring(id0 + 1);

        if (bHas2) {
            UIEventListener.Get(o).onClick = M3UI_onGotoHordeShopHandler;
        }
        else if (bHas0) {
            UIEventListener.Get(o).onClick = M3UI_onGotoShopHandler;
        }
        else if (bHas1) {
            UIEventListener.Get(o).onClick = M3UI_onGotoExploreHandler;
        }
        else if (bHas3) {
            UIEventListener.Get(o).onClick = M3UI_onGotoHordeHeroHandler;
        }
        else {
            UIEventListener.Get(o).onClick = null;
        }
    }
    static void M3UI_onGotoExploreHandler(GameObject go) {
        M3UILotto ui = M3UI2DParent.GetOrCreateFrame<M3UILotto>();
        if (null == ui) return;
        M3GameTe.TouchProtect(true);
        ui.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        // These run in the order they are added, once the lotto frame has finished sliding in.
        // This popup is closed last.
        ui.AddOnSlideTo(ui.M3UI_DOUpdateMarker, true);
        ui.AddOnSlideTo(ui.M3UI_SetFlashSCardShow, true);
        ui.AddOnSlideTo(M3UI_CheckCloseGUI, true);
        ui.ToBuild_explore();
        ui.SetFlashSCardDis();
        float DEPTH = M3UI2DParent.GetNearDEPTH<M3ObtainIntro>(M3UI2DParent.DEPTH_TOP3);
        ui.ToSlide(DEPTH);
    }
    static void M3UI_onGotoHordeHeroHandler(GameObject go)
    {
        if (0 == ChaID.sData.qwHordeID91)
        {
            string lang = mb.GetLangByTag("you have no alliance");
            M3UIAck.GO_ack(lang);
            return;
        }
        M3HordeShop ui = M3UI2DParent.GetOrCreateFrame<M3HordeShop>();
        if (null == ui) return;
        M3GameTe.TouchProtect(true);
        ui.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        ui.AddOnSlideTo(M3UI_GotoForceCloseGUI, true);
        ui.ToBuild_hero();
        float DEPTH = M3UI2DParent.GetNearDEPTH<M3ObtainIntro>(M3UI2DParent.DEPTH_TOP3);
        ui.ToSlide(DEPTH);
    }
    /// <summary>
    /// Splits the localized source text on '|' and gives one piece to each row in turn. For
    /// example, "shop:Store|Boss drop" fills row 0 as a clickable shop link and row 1 as plain
    /// text, and rows 2 to 14 are hidden.
    /// </summary>
    static void SetSrcDesc(ref GameObject[] sSrcDesc, string szStr) {
        string[] names = szStr.Split('|');
        int i = 0;
        if (names.Length < 1) {
            GameObject o = sSrcDesc[i];
            M3CC_LABEL.SetButtonIcon(sSrcDesc[i], true);
            CheckGotoLabel(ref o, szStr);
            i++;
        }
        else {
            // Any pieces beyond the 15 pooled rows are dropped.
            int id = Mathf.Min(k_src_maxnum, names.Length);

            for (i = 0; i < id; i++) {
                GameObject o = sSrcDesc[i];
                M3CC_LABEL.SetButtonIcon(o, true);
                CheckGotoLabel(ref o, names[i]);
            }
        }
        // Hides every row that was not filled, so rows left over from an earlier build do not
        // remain visible.
        for (; i < k_src_maxnum; i++) {
            GameObject o = sSrcDesc[i];
            M3CC_LABEL.SetButtonIcon(o, false);
        }
    }
    /// <summary>
    /// The title is built by formatting a localized template with the item's localized name. If the
    /// item id is unknown, the Intro group is hidden instead.
    /// </summary>
    void ToBuild_prop(int propId) {
        if (mb.item_app_map.ContainsKey(propId)) {
            M3CC_LABEL.SetButtonIcon(Intro, true);
            mb_item_app sp = mb.item_app_map[propId];
            
            string lang = mb.GetLangByTag("a_item_src_NNN");
            string prop = mb.GetLangByTag(sp.szName);
            sTitle.text = string.Format(lang, prop);
            string srcStr = mb.GetLangByTag(sp.szSrcDesc);

            SetSrcDesc(ref mTabSrc, srcStr);
            // Layout must run after the rows change, because it measures the visible rows.
            ToSetBounds4Intro();
        }
        else {
            M3CC_LABEL.SetButtonIcon(Intro, false);
        }
    }
    void ToBuild_hero(int nHeroID) {
        if (mb_explore_sp.explore_hero_app_map.ContainsKey(nHeroID)) {
            mb_explore_hero_app sp = mb_explore_sp.explore_hero_app_map[nHeroID];

            string lang = mb.GetLangByTag("a_item_src_NNN");
            string prop = mb.GetLangByTag(sp.szName);
            sTitle.text = string.Format(lang, prop);
            string srcStr = mb.GetLangByTag(sp.szSrcDesc);

            SetSrcDesc(ref mTabSrc, srcStr);
            ToSetBounds4Intro();
        }
        else {
            M3CC_LABEL.SetButtonIcon(Intro, false);
        }
    }
    static bool CheckIsBaseRes(int resId) {
        // Accepts ids 1 to 5 only, which keeps the sNames lookup in ToBuild_baseres within the
        // array.
        return !(resId < 1 || resId > 5);
    }
    void ToBuild_baseres(int resId) {
        M3CC_LABEL.SetButtonIcon(Intro, true);

        string lang = mb.GetLangByTag("a_item_src_NNN");
        string res = mb.GetLangByTag(sNames[resId]);
        sTitle.text = string.Format(lang, res);

        // All base resources share one localized source text, and only the title differs.
        string srcStr = mb.GetLangByTag("resource_how_to_get");
        SetSrcDesc(ref mTabSrc, srcStr);
        ToSetBounds4Intro();
    }
    public void M3UI_DOUpdateFader() {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
    public void M3UI_DOUpdateScaler() {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    /// <summary>
    /// Touch protection is released first when the popup finishes opening, then the fader and
    /// scaler are updated. Content is built before Popup so that the layout is in place when the
    /// popup appears.
    /// </summary>
    public static void M3UI_ToBuild_prop(int propId, float DEPTH) {
        M3ObtainIntro ui = M3UI2DParent.GetOrCreateFrame<M3ObtainIntro>();
        if (null == ui) return;
        M3GameTe.TouchProtect(true);
        ui.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
        ui.ToBuild_prop(propId);
        ui.Popup(DEPTH);
    }
    /// <summary>
    /// Sizes the frame to fit the rows. For example, if TabSrc is at y -40 and the scaled row
    /// bounds are 100 tall, then posi.y is -40 - 22 - 100 = -162. The top border is then scaled to
    /// 162 in y, and Intro is moved up by 81 so that it stays centred.
    /// </summary>
    void ToSetBounds4Intro() {
        Transform t = TabSrc.transform;
        // 3. get bounds, and position
        Vector3 posi = t.localPosition;
        Bounds bd = NGUIMath.CalculateRelativeWidgetBounds(t);
        Vector3 locs = t.localScale;
        // The bounds are relative to TabSrc itself, so they are multiplied by its own scale to get
        // parent-space size.
        bd.min = Vector3.Scale(bd.min, locs);
        bd.max = Vector3.Scale(bd.max, locs);
        posi += new Vector3(0.0f, -(18.0f + 4.0f) - bd.size.y, 0.0f);

        float fl1 = Mathf.Abs(posi.y);

        t = borderTop.transform;
        Vector3 locs1 = t.localScale;
        locs1.y = fl1;
        t.localScale = locs1;

        t = Intro.transform;
        Vector3 posi1 = Vector3.zero;
        posi1.y = fl1 * 0.5f;
        t.localPosition = posi1;
    }
    void M3UI_onCloseGUI(GameObject go) {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);

        // Both callbacks are registered before the scale out starts, so once the animation ends,
        // touch protection is released and then the panel is dismissed.
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(DismissPanel, true);
        
        FrameOnDismissed();

        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
        
    }
    public static void M3UI_ToBuild_res(int resId, float DEPTH) {
        // An invalid id returns before any frame is created, so touch protection is never turned
        // on for it.
        if (!CheckIsBaseRes(resId)) return;
        M3ObtainIntro ui = M3UI2DParent.GetOrCreateFrame<M3ObtainIntro>();
        if (null == ui) return;
        M3GameTe.TouchProtect(true);
        ui.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
        ui.ToBuild_baseres(resId);
        ui.Popup(DEPTH);
    }
    public static void M3UI_ToBuild_hero(int nHeroID, float DEPTH) {
        M3ObtainIntro ui = M3UI2DParent.GetOrCreateFrame<M3ObtainIntro>();
        if (null == ui) return;
        M3GameTe.TouchProtect(true);
        ui.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateFader, true);
        ui.AddOnFinished(ui.M3UI_DOUpdateScaler, true);
        ui.ToBuild_hero(nHeroID);
        ui.Popup(DEPTH);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
