/*
 * Runs the hero tab page: a scroll view of pooled hero items that share one icon atlas, a few
 * localized labels, and a button that opens the lotto frame. Init must run first and sets things
 * up in order: the fader and slider, then the scroll view and its item pool, then the atlas before
 * the items that bind it. Build keeps the pool's capacity in step with the hero list. The ToBuild_
 * methods walk every pooled item. The infeed methods slide the page out or in and toggle the item
 * colliders and the drag box to match.
 */
using UnityEngine;

public class M3TabHero : MonoBehaviour {
    public GameObject heroGotHero;
    public GameObject heroCaptive;
    private UILabel heroGotBtnLabel;
    private UILabel heroGotPrompt;
    private UILabel heroCaptiveDesc;
    public M3SV_cr TeSV;
    private M3UIRollObjects mTab;
    private IconAtlasList STabAtlas;
    private TabFader SFader = new TabFader();
    private TabSlider SSlider = new TabSlider();


public void Init()
{
    SFader.Init (gameObject);
    SSlider.Init(gameObject);

    TeSV.Init( 44 );
    // The pool is taken from the scroll view's root, so TeSV.Init must come first.
    mTab = TeSV.root.GetComponent<M3UIRollObjects>();
    mTab.Init();
    
    InitTabBiaoTi();
    // The atlas must load before InitTabItem, which binds STabAtlas to every item. If the prefab
    // fails to load, the items are bound to a null atlas.
    InitTabAtlas();
    InitTabItem();
    InitGUIButtons();
}

private void InitTabAtlas()
{
    GameObject obj0 = M3CC_LABEL.LoadUI( "Icon/HeroIconAtlas" );
    if (obj0 == null) {
        return;
    }
    GameObject go0 = NGUITools.AddChild( gameObject, obj0 );
    STabAtlas = go0.GetComponent<IconAtlasList>();
}


private void InitGUIButtons()
{
    UIEventListener.Get(heroGotHero).onClick = M3UI_onGotHeroHandler;
}
    
private void InitTabBiaoTi()
{
    heroGotBtnLabel = M3CC_LABEL.FindCall_labelX(heroGotHero, "Label");
    heroGotBtnLabel.text = mb.GetLangByTag("confirm");
    M3CC_LABEL.SetTeLabelScale(heroGotBtnLabel, M3CC_LABEL.FONT_BUTTON);

    heroGotPrompt = M3CC_LABEL.FindCall_labelX(heroGotHero, "explorePrompt");
    heroGotPrompt.text = mb.GetLangByTag("havenocommander");
    M3CC_LABEL.SetTeLabelScale(heroGotPrompt, M3CC_LABEL.FONT_DESC_LOC);

    heroCaptiveDesc = M3CC_LABEL.FindCall_labelX(heroCaptive, "helpDesc");
    // The value read here fills the placeholder in the "hero_tip1" format string.
    int rank1 = (int)xd_gameware.GetCmndef(136,40);
    string heroHelp = mb.GetLangByTag("hero_tip1");
    heroCaptiveDesc.text = string.Format(heroHelp, rank1);
    M3CC_LABEL.SetTeLabelScale(heroCaptiveDesc, M3CC_LABEL.FONT_DESC_LOC);
}
    
private void InitTabItem()
{
    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        // Every pooled surface must be an M3HeroItem for the call below to run.
        M3HeroItem o = tab[i] as M3HeroItem;
        o.BindAtlas(STabAtlas);
        o.Init();
    }
}

private void M3UI_onGotHeroHandler(GameObject go)
{
    M3CC_LABEL.PlayButtonSound();

    M3UILotto frame = M3UI2DParent.GetOrCreateFrame<M3UILotto>();
    if (frame == null) {
        return;
    }
    // When the lotto frame sits in the background, touch protection goes on and the frame slides
    // to the top. After the slide, the queued callbacks run in order: touch protection is
    // released, the idle state is entered, this captain frame is dismissed, the marker is updated
    // and the explore page is built. Idle ends when the frame is dismissed. If the lotto frame is
    // already in front, only the captain frame is dismissed.
    if (frame.DepthInBackground) {
        M3GameTe.TouchProtect(true);

        frame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        frame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        frame.AddOnSlideTo(M3UI_DoDismissCaptain, true);
        frame.AddOnSlideTo(frame.M3UI_DOUpdateMarker, true);
        frame.AddOnSlideTo(frame.ToBuild_explore, true);
        frame.AddOnDismissed(M3GameTe.DOIdleDone, true);

        frame.ToSlide( M3UI2DParent.DEPTH_TOP2 );
    } else {
        M3UI_DoDismissCaptain();
    }
}

private static void M3UI_DoDismissCaptain()
{
    M3UI2DParent.DismissFrame<M3UICaptain>();
}

public void Build()
{
    // Refreshes the hero data first, then compares the hero count with the pool capacity. On a
    // mismatch, the scroll position is reset and the pool is resized. Otherwise the items rebuild
    // in place, but only while the page is active; for example, 5 heroes with capacity 5 on a
    // visible page goes through ToBuild_pub.
    M3CC_HERO.CopyHeroToList();
    int Ln = M3CC_HERO.IDs_hero.Count;
    if (Ln != mTab.Capa) {
        mTab.ResetPosition();
        mTab.SetCapacity( Ln );
    } else if (NGUITools.GetActive(gameObject)) {
        ToBuild_pub();
    }

    // The flag is true only when there are no heroes.
    M3CC_LABEL.SetButtonIcon(heroGotHero, Ln == 0);
}

public void FadeGo()
{
    M3CC_LABEL.FadeTo(ref SFader);
}

private void ToBuild_pub()
{
    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        M3HeroItem o = tab[i] as M3HeroItem;
        o.ToBuild_now();
    }
}

public void ToBuild_dis()
{
    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        M3HeroItem o = tab[i] as M3HeroItem;
        o.disCollider(false);
    }
    if (TeSV.boxDragInst != null) {
        TeSV.boxDragInst.enabled = false;
    }
}

public void ToBuild_no_dis()
{
    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        M3HeroItem o = tab[i] as M3HeroItem;
        o.disCollider(true);
    }
    if (TeSV.boxDragInst != null) {
        TeSV.boxDragInst.enabled = true;
    }
}

public void ToBuild_RefreshSLOT()
{
    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        M3HeroItem o = tab[i] as M3HeroItem;
        o.Hero_RefreshSetupSLOT();
    }
}

public void ToBuild_RefreshSTATUS()
{
    // Defaults to true when there is no drag box. Otherwise the drag box's state is passed on, so
    // item status follows whether the page is slid out (drag disabled) or in.
    bool doToDisable = true;
    if (TeSV.boxDragInst != null) {
        doToDisable = TeSV.boxDragInst.enabled;
    }

    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        M3HeroItem o = tab[i] as M3HeroItem;
        o.Hero_RefreshSTATUS(doToDisable);
    }
}

public void GUIDE_DOSelect_1stHero()
{
    ScrollSurface[] tab = mTab.GetTab();
    // Assumes the pool holds at least one item.
    M3HeroItem o = tab[0] as M3HeroItem;
    o.GUIDE_DOSelect();
}

public Vector3 GUIDE_GotoSelect_1stHero()
{
    ScrollSurface o = mTab.GetTab()[0];
    return GuideData.LocalInParents( o.gameObject );
}

public Vector3 GUIDE_ScaleSelect_1stHero()
{
    ScrollSurface[] tab = mTab.GetTab();
    M3HeroItem o = tab[0] as M3HeroItem;

    GameObject go = o.TeCol;
    return go.transform.localScale;
}

public void M3UI_DOInfeedOut()
{
    float shifting = M3UI2DParent.MANUAL_WIDTH_n * -1.0f;

    M3GameTe.TouchProtect(true);
    // SetOnFinished replaces any earlier callbacks and AddOnFinished appends. After the slide, the
    // items are disabled first and then touch protection is released.
    SSlider.SetOnFinished(ToBuild_dis, true);
    SSlider.AddOnFinished(M3GameTe.TouchProtect_dis, true);
    M3CC_LABEL.SlideInfeedOut(SSlider, shifting);
}

public void M3UI_DOInfeedTo()
{
    float shifting = M3UI2DParent.MANUAL_WIDTH_n * -1.0f;
    // Unlike sliding out, no touch protection is set here. The items are re-enabled once the slide
    // finishes.
    SSlider.SetOnFinished(ToBuild_no_dis, true);
    M3CC_LABEL.SlideInfeedTo(SSlider, shifting);
}

public void M3UI_DOInfeedTo_now()
{
    // Resets the slide target and re-enables the items at once, without animating.
    SSlider.slide2 = Vector3.zero;
    ToBuild_no_dis();
}
}
