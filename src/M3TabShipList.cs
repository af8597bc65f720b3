/*
 * Three Unity UI components, plus one serializable list helper, fill and drive ship-related
 * panels. M3TabShipList runs a scroll view of M3ShipItem slots. Its Init copies the made and boost
 * lists and sets up the scroll view and items. Build, ToBuild_RefitTe and ToBuild_BoostTe either
 * resize the scroll to a list's count or rebuild the existing slots. Its slide-in and slide-out
 * methods block touch while moving, then switch item colliders and dragging. ShipTeList creates a
 * fixed column of seven prefab children, and M3TabShipTe sorts ShipData entries into them, hiding
 * the unused slots. M3TraitAni writes one stat's icon, name text, value text and background; its
 * ToBuild methods need BindAtlas and Init to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class M3TabShipList : MonoBehaviour
{
    /// <summary>
    /// Scroll view whose root carries the M3UIRollObjects used as mTab; its boxDragInst, when
    /// present, is switched on and off with the item colliders.
    /// </summary>
    public M3SV_cr TeSV;
    /// <summary>
    /// Every loop here casts each GetTab entry to M3ShipItem with `as`, so a slot of any other type
    /// gives null and the next call on it throws.
    /// </summary>
    private M3UIRollObjects mTab;
    /// <summary>
    /// Read once by InitTabItem, so BindMade has to be called before Init for the items to receive
    /// the intended value.
    /// </summary>
    private int STabMade;
    private TabFader SFader = new TabFader();
    private TabSlider SSlider = new TabSlider();

    /// <summary>
    /// Order matters: the ship lists are copied before anything reads them, and TeSV.Init runs
    /// before its root is asked for M3UIRollObjects. mTab.Init also runs before InitTabItem walks
    /// the tab.
    /// </summary>
    public void Init()
    {
        M3CC_SHIP_LIST.CopyMadeToList();
        M3CC_SHIP_LIST.CopyBoostToList();        
        this.SFader.Init(this.gameObject);
        this.SSlider.Init(this.gameObject);
        
        TeSV.Init(0);
        mTab = TeSV.root.GetComponent<M3UIRollObjects>();
        mTab.Init();
        
        InitTabItem();
    }
    
	//------------------------------------------------------------------------------------------
    public void BindMade(int s)
    {
        STabMade = s;
    }    

    /// <summary>
    /// Hands STabMade to each slot and initialises it; runs only from Init, after mTab.Init.
    /// </summary>
    private void InitTabItem()
    {
        ScrollSurface[] items = mTab.GetTab();
        for (int n = items.Length, i = 0; i < n; i++)
        {
            M3ShipItem item = items[i] as M3ShipItem;
            item.BindMade(STabMade);
            item.Init();
        }
    }
    /// <summary>
    /// The count of M3CC_SHIP_LIST.IDs decides the path. If it differs from mTab.Capa, the scroll
    /// is reset and resized, and no per-item rebuild is called here. If it matches and this object
    /// is active, every slot is rebuilt in made mode. Example: IDs has 5 and Capa is 3, so only
    /// SetCapacity(5) runs; the next call with 5 rebuilds. The fade runs on either path.
    /// </summary>
    public void Build(int gID, int sID)
    {
        M3CC_SHIP_ACCEL.Refresh();
        int n = M3CC_SHIP_LIST.IDs.Count;
        if (n != mTab.Capa)
        {//first
            mTab.ResetPosition();
            mTab.SetCapacity( n );
        }
        else if (NGUITools.GetActive(this.gameObject))
        {
            DOBuild_MadeShip_pub();
        }
        M3CC_LABEL.FadeTo(ref this.SFader);
    }
    /// <summary>
    /// Assumes the tab holds at least one slot; an empty tab throws on index 0.
    /// </summary>
    public void GUIDE_DOSelect_1stShip()
    {
        ScrollSurface[] items = mTab.GetTab();
        M3ShipItem item = items[0] as M3ShipItem;
        item.GUIDE_DOSelect();
    }
    /// <summary>
    /// Returns the M3ShipItem in slot 0 of the tab.
    /// </summary>
    public M3ShipItem GetMakeshipItem(int idx)
    {
        ScrollSurface[] items = mTab.GetTab();
        M3ShipItem item = items[0] as M3ShipItem;
        return item;
    }
    //------------------------------------------------------------------------------------------
    public void ToBuild_RefitTe()
    {
        M3CC_SHIP_ACCEL.Refresh();
        int n = M3CC_SHIP_LIST.IDs_lvlup.Count;
        if (n != mTab.Capa)
        {//first
            mTab.ResetPosition();
            mTab.SetCapacity( n );
        }
        else if (NGUITools.GetActive(this.gameObject))
        {
            DOBuild_RefitShip_pub();
        }
    }
    /// <summary>
    /// Resize-or-rebuild keyed on IDs_boost; like ToBuild_RefitTe it does not touch the fader.
    /// </summary>
    public void ToBuild_BoostTe()
    {
        M3CC_SHIP_ACCEL.Refresh();
        int n = M3CC_SHIP_LIST.IDs_boost.Count;
        if (n != mTab.Capa)
        {//first
            mTab.ResetPosition();
            mTab.SetCapacity( n );
        }
        else if (NGUITools.GetActive(this.gameObject))
        {
            DOBuild_BoostShip_pub();
        }
    }
    //------------------------------------------------------------------------------------------
    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref this.SFader);
    }
    //------------------------------------------------------------------------------------------
    private void DOBuild_MadeShip_pub()
    {
        ScrollSurface[] items = mTab.GetTab();
        for (int n = items.Length, i = 0; i < n; i++)
        {
            M3ShipItem item = items[i] as M3ShipItem;
            item.ToBuild_MadeShip_now();
        }
    }
    private void DOBuild_RefitShip_pub()
    {
        ScrollSurface[] items = mTab.GetTab();
        for (int n = items.Length, i = 0; i < n; i++)
        {
            M3ShipItem item = items[i] as M3ShipItem;
            item.ToBuild_RefitShip_now();
        }
    }
    private void DOBuild_BoostShip_pub()
    {
        ScrollSurface[] items = mTab.GetTab();
        for (int n = items.Length, i = 0; i < n; i++)
        {
            M3ShipItem item = items[i] as M3ShipItem;
            item.ToBuild_BoostShip_now();
        }
    }
    //------------------------------------------------------------------------------------------
    public void ToBuild_dis() {
        ScrollSurface[] items = mTab.GetTab();
        for (int n = items.Length, i = 0; i < n; i++)
        {
            M3ShipItem item = items[i] as M3ShipItem;
            item.disCollider(false);
        }
        
        if( TeSV.boxDragInst != null ) {
            TeSV.boxDragInst.enabled = false;
        }
    }
    /// <summary>
    /// Reverse of ToBuild_dis: passes true to each slot's disCollider and turns dragging back on;
    /// it is the finish callback of the slide-in.
    /// </summary>
    public void ToBuild_no_dis() {
        ScrollSurface[] items = mTab.GetTab();
        for (int n = items.Length, i = 0; i < n; i++)
        {
            M3ShipItem item = items[i] as M3ShipItem;
            item.disCollider(true);
        }

        if( TeSV.boxDragInst != null ) {
            TeSV.boxDragInst.enabled = true;
        }        
    }
    
    /// <summary>
    /// Slides the panel by the negative manual width. Touch protection is raised before the slide
    /// starts, then ToBuild_dis is set and TouchProtect_dis is added as finish callbacks. Input
    /// therefore stays blocked until the slide ends.
    /// </summary>
    public void M3UI_DOInfeedOut()
    {
        float fx = M3UI2DParent.MANUAL_WIDTH_n * -1.0f;

        M3GameTe.TouchProtect( true );

        this.SSlider.SetOnFinished( ToBuild_dis, true );
        this.SSlider.AddOnFinished( M3GameTe.TouchProtect_dis, true );
        M3CC_LABEL.SlideInfeedOut( SSlider, fx );

        return;
    }
    /// <summary>
    /// Mirror of the slide-out, with ToBuild_no_dis as the finish callback. Touch protection goes
    /// on first and is dropped by the second callback.
    /// </summary>
    public void M3UI_DOInfeedTo()
    {
        float fx = M3UI2DParent.MANUAL_WIDTH_n * -1.0f;

        M3GameTe.TouchProtect( true );

        this.SSlider.SetOnFinished( ToBuild_no_dis, true );
        this.SSlider.AddOnFinished( M3GameTe.TouchProtect_dis, true );
        M3CC_LABEL.SlideInfeedTo( SSlider, fx );

        return;
    }

    /// <summary>
    /// Instant variant with no animation or touch protection: it zeroes slide2 directly. Colliders
    /// and dragging are restored only when this object is itself active.
    /// </summary>
    public void M3UI_DOInfeedTo_now()
    {
        float fx = M3UI2DParent.MANUAL_WIDTH_n * -1.0f;

        this.SSlider.slide2 = Vector3.zero;

        if (NGUITools.GetActiveSelf (this.gameObject)) {
            ToBuild_no_dis ();
        }
    }
}
/// <summary>
/// Serializable so root and prefab can be set in the Unity inspector as a field of M3TabShipTe.
/// </summary>
[Serializable]
public class ShipTeList
{
    public Transform root = null;
    public GameObject prefab = null;
    
    /// <summary>
    /// Empty until Init runs, so GetTab before Init returns a zero-length array.
    /// </summary>
    private M3ShipTeItem[] tabTeShips = new M3ShipTeItem[0];

    /// <summary>
    /// Only the length of this array is read in the shown code; it fixes the slot count at seven.
    /// </summary>
    public static int[] IDs = new int[]{ 1,2,3,4,5,6,7 };

    public void Init()
    {
        // A negative gap stacks children downward from root; slot 3, for example, sits at y = 3 *
        // -72 = -216.
        float gap = -72.0f;
        int n = ShipTeList.IDs.Length;
        tabTeShips = new M3ShipTeItem[n];
        for (int i = 0; i < n; i++)
        {
            GameObject tip = NGUITools.AddChild(root.gameObject, prefab);
            // D3 pads the index to three digits, giving names from M3ShipTe-000 to M3ShipTe-006.
            tip.name = "M3ShipTe-" + i.ToString("D3");
            Transform t = tip.transform;
            t.localPosition = new Vector3(0.0f, i * gap, 0.0f);

            M3ShipTeItem item = tip.GetComponent<M3ShipTeItem>();
            item.Init();

            tabTeShips[i] = item;
        }
    }

    public M3ShipTeItem[] GetTab()
    {
        return tabTeShips;
    }
}

public class M3TabShipTe : MonoBehaviour
{
    public M3SV_cr TeSV;
    public ShipTeList tabTeRoot;
    private TabFader SFader = new TabFader();

    /// <summary>
    /// The item column is built before the scroll view is initialised with argument 11.
    /// </summary>
    public void Init()
    {
        SFader.Init(this.gameObject);
        tabTeRoot.Init();
        TeSV.Init(11);
    }

    /// <summary>
    /// Shows or hides the slot's GameObject through NGUITools according to b.
    /// </summary>
    public void SetShipTeCtrl(M3ShipTeItem s, bool b )
    {
        if (b == false) {
            NGUITools.SetActive( s.gameObject, false );
        }
        else {
            NGUITools.SetActive( s.gameObject, true );
        }
    }
    
    /// <summary>
    /// All ShipData TE entries are sorted by type and then id. Those whose byPos2 equals sID fill
    /// slots from 0 upward, and each filled slot gets its id and a ToBuild. All remaining slots are
    /// then hidden. gID is not read. Example: 3 matches show slots 0 to 2 and hide 3 to 6. More
    /// than seven matches would index past the seven-slot array and throw.
    /// </summary>
    public void Build(int gID, int sID)
    {
        M3CC_SHIP_ACCEL.Refresh();

        // ShipTE排序
        ArrayList sList = new ArrayList(ShipData.s_ShipTeMap.Values);
        sList.Sort(new UnlockLowToHighComparer());

        M3ShipTeItem[] mList		= tabTeRoot.GetTab();
        int            mListidx		= 0;
        int            sListCount	= sList.Count;

        for(int i = 0; i < sListCount; ++i)
        {
            TEMadeShip	akt	= (TEMadeShip)sList[i];
            if(akt.byPos2 != sID)
            {
                continue;
            }

            // mListidx counts filled slots; after the loop it marks the first slot to hide.
            M3ShipTeItem item = mList[mListidx++];
            SetShipTeCtrl(item, true);

            item.AutoShipTEID = akt.qwID1;
            item.ToBuild();
        }

        // The bound is IDs.Length, the same count ShipTeList.Init used to size the slot array.
        for (int n = ShipTeList.IDs.Length; mListidx < n; ++mListidx)
        {
            M3ShipTeItem item = mList[mListidx];
            SetShipTeCtrl(item, false);
        }
    }
    
    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref this.SFader);
    }

    // 给指引用的。
    public void GUIDE_DOShipTe_1st_accel()
    {
        M3ShipTeItem[] items = tabTeRoot.GetTab();
        M3ShipTeItem item = items[0];

        item.GUIDE_ShipTe_make1st_accel();
        return;
    }

    /// <summary>
    /// Returns slot idx directly; idx must be from 0 to 6.
    /// </summary>
    public M3ShipTeItem GetShipTeItem(int idx)
    {
        M3ShipTeItem[] items = tabTeRoot.GetTab();
        M3ShipTeItem item = items[idx];

        return item;
    }
    
    // -------------------------------
    private class	UnlockLowToHighComparer	: IComparer
    {
        // ------------------------
        #region Interface Method Region
        // ------------------------
        public	int		Compare(object x, object y)
        {
            TEMadeShip	sx	= (TEMadeShip)x;
            TEMadeShip	sy	= (TEMadeShip)y;

            if(sx.byTEType6 == sy.byTEType6)
                return (int)(sx.qwID1 - sy.qwID1);
            else
                return (sx.byTEType6 - sy.byTEType6);
        }
        
        #endregion
    }
}
/// <summary>
/// Each ToBuild method calls mAtlas.SetSprite and most write to labels found in Init, so BindAtlas
/// and Init must both run before any of them.
/// </summary>
public class M3TraitAni : MonoBehaviour
{
    public UISprite TraitIcon;
    public UILabel proNamedLabel = null;
    /// <summary>
    /// Plain inspector value; no shown method reads it.
    /// </summary>
    public int proItemID = 0;

    /// <summary>
    /// Null until BindAtlas; every ToBuild method uses it.
    /// </summary>
    private IconAtlasList mAtlas = null;
    //
    private UISprite proTraitBg = null;
    private UILabel proNumLabel = null;
    //
    private static string[] ProShipImgs = new string[] { "IconDis", //
                                                         "pro_ship_attacktype_1", "pro_ship_attacktype_2", "pro_ship_attacktype_3", //
                                                         "pro_ship_attacktype_4", "pro_ship_attacktype_5", "pro_ship_attacktype_6", //
                                                         "pro_ship_attacktype_7", "pro_ship_attacktype_8", "pro_ship_attacktype_9", //
                                                         "pro_ship_attack", "pro_ship_life", "pro_ship_defense" };

    /// <summary>
    /// Ten entries, so ToBuild_pro, which indexes both this and ProShipImgs, accepts ids 0 to 9.
    /// </summary>
    private static string[] ProNames = new string[] { "...", //
                                                      "pro_ship_attacktype_1", "pro_ship_attacktype_2", "pro_ship_attacktype_3", //
                                                      "pro_ship_attacktype_4", "pro_ship_attacktype_5", "pro_ship_attacktype_6", //
                                                      "pro_ship_attacktype_7", "pro_ship_attacktype_8", "pro_ship_attacktype_9" };

    /// <summary>
    /// Background by stat group: 1 for attack and life, 2 for hit and dodge, 3 for crit and resist.
    /// </summary>
    private static string[] ProBgs = new string[] { "IconDis", "property_bg1", "property_bg2", "property_bg3", };

    public void Init()
    {
        proTraitBg  = M3CC_LABEL.FindCall_imgX(gameObject, "proBg");
        if (proTraitBg != null)
        {
            proTraitBg.spriteName = "IconDis";
        }
        
        proNumLabel = M3CC_LABEL.FindCall_labelX( gameObject, "Label" );
        if (proNumLabel != null)
        {
            proNumLabel.text = string.Empty;
            M3CC_LABEL.SetTeLabelScale( proNumLabel, M3CC_LABEL.FONT_HEAD_005 );
        }
        

        // An inspector-assigned label is kept; the child search runs only when none was set.
        if (proNamedLabel == null)
        {
            proNamedLabel = M3CC_LABEL.FindCall_labelX( gameObject, "namedLabel" );
        }
        M3CC_LABEL.SetTeLabelScale( proNamedLabel, M3CC_LABEL.FONT_HEAD_005 );
    }

    //add more AP%:
    private static int AP_addn(int id)
    {
        // id must be 0 to 8, since both tables have nine entries. Ids 0 and 5 to 7 get nothing
        // from either table. The vip and two buff terms apply to every id. The sum is a whole
        // percentage, which ToBuild_AP scales by 0.01.
        int[] addnAP = new int[]{
                            0,
                            M3CC_SKILL.BUFF_ZL_nAP,
                            M3CC_SKILL.BUFF_QT_nAP,
                            M3CC_SKILL.BUFF_XY_nAP,
                            M3CC_SKILL.BUFF_HM_nAP,
                            0, 0, 0,
                            M3CC_SKILL.BUFF_JJ_nAP,
                           };
        int[] addnTech = new int[]{
                            0,
                            M3CC_TECH.TECH_ZL_nAP,
                            M3CC_TECH.TECH_QT_nAP,
                            M3CC_TECH.TECH_XY_nAP,
                            M3CC_TECH.TECH_HM_nAP,
                            0, 0, 0,
                            M3CC_TECH.TECH_JJ_nAP,
                           };
        int addnVip = M3CC_vip.vip_nAP;

        int addnBUFF2 = M3CC_BUFF_post.BUFF_wDmgPct;
        int addnBUFF3 = M3CC_BUFF_gamelvl.BUFF_wDmg87;
        int reto = addnAP[id] + addnTech[id] + addnBUFF3 + addnVip + addnBUFF2;

        return( reto );
    }

    //add more HP%:
    private static int HP_addn(int id)
    {
        // Same shape as AP_addn for health: nine-entry tables indexed by id 0 to 8, plus vip and
        // two id-independent buffs, summed as a percentage.
        int[] addnHP = new int[]{
                            0,
                            M3CC_SKILL.BUFF_ZL_nHP,
                            M3CC_SKILL.BUFF_QT_nHP,
                            M3CC_SKILL.BUFF_XY_nHP,
                            M3CC_SKILL.BUFF_HM_nHP,
                            0, 0, 0,
                            M3CC_SKILL.BUFF_JJ_nHP,
                            };
        int[] addnTech = new int[]{
                            0,
                            M3CC_TECH.TECH_ZL_nHP,
                            M3CC_TECH.TECH_QT_nHP,
                            M3CC_TECH.TECH_XY_nHP,
                            M3CC_TECH.TECH_HM_nHP,
                            0, 0, 0,
                            M3CC_TECH.TECH_JJ_nHP,
                            };

        int addnVip = M3CC_vip.vip_nHP;
        int addnBUFF2 = M3CC_BUFF_post.BUFF_wHealthPct;
        int addnBUFF3 = M3CC_BUFF_gamelvl.BUFF_wLife86;
        int reto = addnHP[id] + addnTech[id] + addnBUFF3 + addnVip + addnBUFF2;

        return (reto);
    }


    /// <summary>
    /// Maps a single-bit flag to its 1-based bit position. Subtraction binds tighter than the
    /// shift, so val is 1 &lt;&lt; (proType - 1). Example: s = 4 matches at proType 3. A value with
    /// no match among 1 to 8, such as 0 or 256, ends the loop and returns 9.
    /// </summary>
    public static int BeProType(int s)
    {
        int proType = 1;
        for (proType = 1; proType < 9; proType++)
        {
            int val = 1 << proType - 1 ;
            if (val == s)
            {
                return proType;
            }
        }
        return proType;
    }
    //....................................................................................

    public void ToBuild_AP(int nAP, float fV0, int proType)
    {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[10]);

        float addn = AP_addn(proType) * 0.01f;
        float n2 = nAP * addn;
        float v2 = fV0 * (1.0f + addn);

        string trait = mb.GetLangByTag("pro_ship_attack");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("[FF9A00]{0}[-]+[00FF00]{1:0.00}[-]", nAP, n2 + v2);

        proTraitBg.spriteName = ProBgs[1];
    }
    /// <summary>
    /// Writes only the name label and icon; the value label and background keep their previous
    /// content.
    /// </summary>
    public void ToBuild_AP_star(float val)
    {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[10]);
        proNamedLabel.text  = string.Format("[00FF00]+{0}[-]", val);
    }

    /// <summary>
    /// Writes the formatted number into the name label, leaving the value label and background
    /// untouched.
    /// </summary>
    public void ToBuild_AP_proto( int nAP ) {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[10]);
        proNamedLabel.text = GCBetter.X_IntToString( nAP );
    }
    /// <summary>
    /// Shows the name and the plain formatted value, with no bonus part.
    /// </summary>
    public void ToBuild_AP_hero( int nAP ) {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[10]);

        string trait = mb.GetLangByTag("pro_ship_attack");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = GCBetter.X_IntToString( nAP );

        proTraitBg.spriteName = ProBgs[1];
    }

    /// <summary>
    /// Same arithmetic as ToBuild_AP, using HP_addn and the life icon.
    /// </summary>
    public void ToBuild_HP(int nHP, float fV0, int proType)
    {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[11]);

        //Base HP add more:
        float addn = HP_addn(proType) * 0.01f;
        float n2 = nHP * addn;
        float v2 = fV0 * (1.0f + addn);

        string trait = mb.GetLangByTag("pro_ship_life");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("[FF9A00]{0}[-]+[00FF00]{1:0.00}[-]", nHP, n2 + v2);

        proTraitBg.spriteName = ProBgs[1];
    }

    public void ToBuild_HP_proto(int nHP)
    {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[11]);
        proNamedLabel.text = GCBetter.X_IntToString(nHP);
    }
    public void ToBuild_HP_star(float val)
    {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[11]);
        proNamedLabel.text  = string.Format("[00FF00]+{0}[-]", val);
    }
    public void ToBuild_HP_hero(int nHP)
    {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[11]);

        //Base HP:
        string trait = mb.GetLangByTag("pro_ship_life");

        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = GCBetter.X_IntToString(nHP);

        proTraitBg.spriteName = ProBgs[1];
    }

    /// <summary>
    /// id selects both the icon and the language tag, so it must be 0 to 9.
    /// </summary>
    public void ToBuild_pro(int id)
    {
        mAtlas.SetSprite(TraitIcon, ProShipImgs[id]);
        proNamedLabel.text = mb.GetLangByTag( ProNames[id] );
    }
    /// <summary>
    /// The green part is skill buff plus horde buff, independent of hit; both parts are shown as
    /// percentages.
    /// </summary>
    public void ToBuild_hit(int hit)
    {
        mAtlas.SetSprite(TraitIcon, "skill_01");

        int skillhit = M3CC_SKILL.BUFF_hit + M3CC_HORDE_SKILL.BUFF_hit;

        string trait = mb.GetLangByTag("pro_ship_hit");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("[FF9A00]{0}%[-]+[00FF00]{1}%[-]", hit, skillhit);

        proTraitBg.spriteName = ProBgs[2];
    }
    /// <summary>
    /// Shows the raw number with no percent sign or buff term.
    /// </summary>
    public void ToBuild_hit(int hit, int proType)
    {
        mAtlas.SetSprite(TraitIcon, "skill_01");

        string trait = mb.GetLangByTag("pro_ship_hit");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("{0}", hit);

        proTraitBg.spriteName = ProBgs[2];
    }

    /// <summary>
    /// Same layout as ToBuild_hit(int), using the dodge buffs.
    /// </summary>
    public void ToBuild_dodge(int dodge)
    {
        mAtlas.SetSprite(TraitIcon, "skill_02");

        int skilldodge = M3CC_SKILL.BUFF_dodge + M3CC_HORDE_SKILL.BUFF_dodge;

        string trait = mb.GetLangByTag("pro_ship_dodge");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("[FF9A00]{0}%[-]+[00FF00]{1}%[-]", dodge, skilldodge);

        proTraitBg.spriteName = ProBgs[2];
    }
    public void ToBuild_dodge(int dodge, int proType)
    {
        mAtlas.SetSprite(TraitIcon, "skill_02");

        string trait = mb.GetLangByTag("pro_ship_dodge");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("{0}", dodge);

        proTraitBg.spriteName = ProBgs[2];
    }

    /// <summary>
    /// Same layout, using the crit buffs and background 3.
    /// </summary>
    public void ToBuild_crit(int crit)
    {
        mAtlas.SetSprite(TraitIcon, "skill_03");

        int skillcrit = M3CC_SKILL.BUFF_crit + M3CC_HORDE_SKILL.BUFF_crit;

        string trait = mb.GetLangByTag("pro_ship_crit");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("[FF9A00]{0}%[-]+[00FF00]{1}%[-]", crit, skillcrit);

        proTraitBg.spriteName = ProBgs[3];
    }
    public void ToBuild_crit(int crit, int proType)
    {
        mAtlas.SetSprite(TraitIcon, "skill_03");

        string trait = mb.GetLangByTag("pro_ship_crit");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("{0}", crit);

        proTraitBg.spriteName = ProBgs[3];
    }

    /// <summary>
    /// Same layout, using the resist buffs and background 3.
    /// </summary>
    public void ToBuild_resist(int resist)
    {
        mAtlas.SetSprite(TraitIcon, "skill_04");
        int skillresist = M3CC_SKILL.BUFF_resist + M3CC_HORDE_SKILL.BUFF_resist;

        string trait = mb.GetLangByTag("pro_ship_resist");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("[FF9A00]{0}%[-]+[00FF00]{1}%[-]", resist, skillresist);

        proTraitBg.spriteName = ProBgs[3];
    }
    public void ToBuild_resist(int resist, int proType)
    {
        mAtlas.SetSprite(TraitIcon, "skill_04");

        string trait = mb.GetLangByTag("pro_ship_resist");
        proNamedLabel.text  = string.Format("{0} ", trait);
        proNumLabel.text    = string.Format("{0}", resist);

        proTraitBg.spriteName = ProBgs[3];
    }
    //....................................................................................
    public void BindAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
        return;
    }
    //....................................................................................
    public static void Hero_ToBuild_AP(UILabel pro, int nAP) {
        string trait = mb.GetLangByTag("pro_ship_attack_dev");
        pro.text  = string.Format("[00FF00]+{0}% {1}[-]", nAP, trait);
    }
    public static void Hero_ToBuild_HP(UILabel pro, int nHP) {
        string trait = mb.GetLangByTag("pro_ship_life_dev");
        pro.text  = string.Format("[00FF00]+{0}% {1}[-]", nHP, trait);
    }

    public static void Hero_ToBuild_hit(UILabel pro, int hit) {
        string trait = mb.GetLangByTag("pro_ship_hit");
        pro.text  = string.Format("[FFA500]+{0}% {1}[-]", hit, trait);
    }
    public static void Hero_ToBuild_dodge(UILabel pro, int dodge) {
        string trait = mb.GetLangByTag("pro_ship_dodge");
        pro.text  = string.Format("[FFA500]+{0}% {1}[-]", dodge, trait);
    }

    public static void Hero_ToBuild_crit(UILabel pro, int crit) {
        string trait = mb.GetLangByTag("pro_ship_crit");
        pro.text  = string.Format("[FFA500]+{0}% {1}[-]", crit, trait);
    }
    public static void Hero_ToBuild_resist(UILabel pro, int resist) {
        string trait = mb.GetLangByTag("pro_ship_resist");
        pro.text  = string.Format("[FFA500]+{0}% {1}[-]", resist, trait);
    }



}
