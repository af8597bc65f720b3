/*
 * Runs the prison tab page: a scroll view of pooled jail items sized to HeroSData.s_HeroJailSList,
 * all sharing one icon atlas, plus a localized description label. Init sets up the fader, then the
 * scroll view and pool, then the atlas, the items and the label. The atlas must come before the
 * items, which bind it. Build resizes the pool when the jail count changes; otherwise it rebuilds
 * the items in place while the page is active.
 */
using UnityEngine;

public class M3TabJail : MonoBehaviour {
    public GameObject TabJailDesc;
    public M3SV_cr TeSV;
    private M3UIRollObjects mTab;
    private IconAtlasList STabAtlas;
    private TabFader SFader = new TabFader();


public void Init()
{
    SFader.Init (gameObject);

    TeSV.Init( 68 );
    mTab = TeSV.root.GetComponent<M3UIRollObjects>();
    mTab.Init();
    
    InitTabAtlas();
    InitTabItem();
    InitTabJailDesc();
}

private void InitTabJailDesc()
{
    UILabel zh32 = M3CC_LABEL.FindCall_labelX(TabJailDesc, "Label");
    zh32.text = mb.GetLangByTag("jail_null");
    M3CC_LABEL.SetTeLabelScale(zh32, M3CC_LABEL.FONT_HEAD_001);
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

private void InitTabItem()
{
    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        // Every pooled surface must be an M3JailItem for the calls below to run.
        M3JailItem o = tab[i] as M3JailItem;
        o.BindAtlas(STabAtlas);
        o.Init();
    }
}

public void Build()
{
    int Ln = HeroSData.s_HeroJailSList.Count;
    // For example, 3 jailed heroes against a capacity of 0 resets the scroll position and resizes
    // the pool to 3.
    if (Ln != mTab.Capa) {
        mTab.ResetPosition();
        mTab.SetCapacity( Ln );
    } else if (NGUITools.GetActive(gameObject)) {
        ToBuild_pub();
    }
    
    // The flag is true only when the jail list is empty.
    M3CC_LABEL.SetButtonIcon(TabJailDesc, Ln < 1);
}

public void LightFader()
{
    M3CC_LABEL.FadeTo(ref SFader);
}

private void ToBuild_pub()
{
    ScrollSurface[] tab = mTab.GetTab();
    int Ln = tab.Length;
    for (int i = 0 ; i < Ln ; i++ ) {
        M3JailItem o = tab[i] as M3JailItem;
        o.ToBuild_now();
    }
}
}
