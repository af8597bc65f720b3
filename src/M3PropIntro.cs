/*
 * Shows a pop-up card describing a prop, a ship or a special resource. Awake sets up the fader and
 * scaler, instantiates the icon atlas prefab as a child, and wires the close collider. Each build
 * method chooses which of namedLabel, propIcon, desc1 and desc2 to show, fills them, and passes
 * the text to ToSetBounds4Intro. That method splits the text into lines on '|', stretches
 * borderTop and repositions Intro to fit. The static first-charge entry points get or create the
 * frame, block touch, queue the fade and scale callbacks, build, then call Popup at the given
 * depth.
 */
using UnityEngine;
using System;
///////////////////////////////////////////////////////////////////////////////

public class M3PropIntro : M3UI2DFrame
{
    //********PUBLIC
    public UILabel namedLabel;
    public UILabel desc1, desc2;
    public UISprite propIcon;
    /// <summary>
    /// Taken from the instantiated atlas prefab in InitTabAtlas; it stays null if the prefab fails
    /// to load, and every builder that sets a sprite reads it.
    /// </summary>
    IconAtlasList STabAtlas;//图标对应
    //********PUBLIC
    public GameObject Intro;
    public GameObject borderTop;
    public GameObject GE;
    public GameObject MaskGE;
    public GameObject TeCol;

    /// <summary>
    /// Drives the scale-in and scale-out of GE; closing waits on its finished callbacks.
    /// </summary>
    TabScaler SScaler = new TabScaler();
    //////////////////////////////////////////////////////////////////////////////
    //! MonoBehaviour
    void Awake()
    {
        Init();
    }
    void Init()
    {
        SFader_s.Init(this.MaskGE);
        SScaler.Init(this.GE);

        InitTabBiaoTi();
        InitTabAtlas();
        UIEventListener.Get(this.TeCol).onClick = this.M3UI_onCloseGUI;
    }
    void InitTabAtlas()
    {
        // If the prefab fails to load, the frame carries on without an atlas.
        GameObject address = M3CC_LABEL.LoadUI("Icon/BoonIconAtlas");
        if (address == null) { return; }
        // The atlas is added as a child, so it shares the frame's lifetime.
        GameObject teRes = NGUITools.AddChild(base.gameObject, address);
        teRes.name = "IconAtlas";
        STabAtlas = teRes.GetComponent<IconAtlasList>();
    }
    void InitTabBiaoTi()
    {
        M3CC_LABEL.SetTeLabelScale(this.namedLabel, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeLabelScale(this.desc1, M3CC_LABEL.FONT_DESC_001);
        M3CC_LABEL.SetTeLabelScale(this.desc2, M3CC_LABEL.FONT_DESC_001);
    }
    //! UI ui_handler
    void M3UI_onCloseGUI(GameObject go)
    {
        // Touch stays blocked during the scale-out; the finished callbacks re-enable touch and
        // then dismiss the panel.
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
        SScaler.AddOnFinished(this.DismissPanel, true);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    //
    public void Build(int propID)
    {
        bool ret = false;
        //! item or ship
        if (mb.item_app_map.ContainsKey(propID))
        {
            M3CC_LABEL.SetTeLabelInst(this.desc1, true);
            mb_item_app item = mb.item_app_map[propID];
            namedLabel.text = mb.GetLangByTag(item.szName);
            //icon : atlas
            this.STabAtlas.SetSprite(this.propIcon, item.szIconAddr);
            //desc
            string tmp = mb.GetLangByTag(item.szDesc);
            ToSetBounds4Intro(this.desc1, tmp);
            ret = true;
        }
        else if (mb.ship_app_map.ContainsKey(propID))
        {
            M3CC_LABEL.SetTeLabelInst(this.desc1, true);
            mb_ship_app item = mb.ship_app_map[propID];
            namedLabel.text = mb.GetLangByTag(item.szName);
            //icon : atlas
            this.STabAtlas.SetSprite(this.propIcon, item.szIconAddr);
            //desc
            string tmp = mb.GetLangByTag(item.szDesc);
            ToSetBounds4Intro(this.desc1, tmp);
            ret = true;
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(this.desc1, ret);
        }
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, ret);
        M3CC_LABEL.SetTeIconInst(this.propIcon, ret);
        M3CC_LABEL.SetTeLabelInst(this.desc1, ret);

        M3CC_LABEL.SetTeLabelInst(this.desc2, false);
    }
    //!SPECIAL UI 系统道具处理
    public void ToBuild_dis()
    {
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, true);
        M3CC_LABEL.SetTeIconInst(this.propIcon, false);
        M3CC_LABEL.SetTeLabelInst(this.desc1, false);
        M3CC_LABEL.SetTeLabelInst(this.desc2, false);
        string tmp = mb.GetLangByTag("fight_content_null");
        ToSetBounds4Intro(this.namedLabel, tmp);
    }
    public void ToBuild_horde_point(int val)
    {
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, true);
        M3CC_LABEL.SetTeIconInst(this.propIcon, false);
        M3CC_LABEL.SetTeLabelInst(this.desc1, false);
        M3CC_LABEL.SetTeLabelInst(this.desc2, false);
        string tmp = mb.GetLangByTag("horde_point_rule");
        string content = string.Format(tmp, val);
        ToSetBounds4Intro(this.namedLabel, content);
    }
    public void ToBuild_horde_cup()
    {
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, true);
        M3CC_LABEL.SetTeIconInst(this.propIcon, true);
        M3CC_LABEL.SetTeLabelInst(this.desc1, true);
        M3CC_LABEL.SetTeLabelInst(this.desc2, false);
        /////
        this.namedLabel.text = mb.GetLangByTag("player_cup");
        this.STabAtlas.SetSprite(this.propIcon, "player_cup");
        string tmp = mb.GetLangByTag("player_cup_rule");
        ToSetBounds4Intro(this.desc1, tmp);
    }
    public void ToBuild_daily_honor()
    {
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, true);
        M3CC_LABEL.SetTeIconInst(this.propIcon, true);
        M3CC_LABEL.SetTeLabelInst(this.desc1, true);
        M3CC_LABEL.SetTeLabelInst(this.desc2, false);
        /////
        this.namedLabel.text = mb.GetLangByTag("honor");
        this.STabAtlas.SetSprite(this.propIcon, "player_shengwang");
        string tmp = mb.GetLangByTag("honor_rule");
        ToSetBounds4Intro(this.desc1, tmp);
    }
    public void ToBuild_VIP_point()
    {
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, false);
        M3CC_LABEL.SetTeIconInst(this.propIcon, true);
        M3CC_LABEL.SetTeLabelInst(this.desc1, true);
        M3CC_LABEL.SetTeLabelInst(this.desc2, false);
        /////
        this.STabAtlas.SetSprite(this.propIcon, "player_vip_point");
        string tmp = mb.GetLangByTag("vip_rule");
        ToSetBounds4Intro(this.desc1, tmp);
    }
    public void ToBuild_daily_gem()
    {
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, true);
        M3CC_LABEL.SetTeIconInst(this.propIcon, true);
        M3CC_LABEL.SetTeLabelInst(this.desc1, true);
        M3CC_LABEL.SetTeLabelInst(this.desc2, false);
        /////
        this.namedLabel.text = mb.GetLangByTag("gem");
        this.STabAtlas.SetSprite(this.propIcon, "resourse_normal_gem");
        string tmp = mb.GetLangByTag("gems_rule");
        ToSetBounds4Intro(this.desc1, tmp);
    }
    //! UI 加成道具
    public void ToBuild_firstcharge_gift(int propID)
    {
        this.desc1.text = mb.GetLangByTag("first_charge_rebate");
        bool ret = false;
        //! item or ship
        if (mb.item_app_map.ContainsKey(propID))
        {
            M3CC_LABEL.SetTeLabelInst(this.desc1, true);
            M3CC_LABEL.SetTeLabelInst(this.desc2, true);
            mb_item_app item = mb.item_app_map[propID];
            namedLabel.text = mb.GetLangByTag(item.szName);
            //icon : atlas
            this.STabAtlas.SetSprite(this.propIcon, item.szIconAddr);
            //desc
            string tmp = mb.GetLangByTag(item.szDesc);
            ToSetBounds4Intro(this.desc2, tmp);
            ret = true;
        }
        else if (mb.ship_app_map.ContainsKey(propID))
        {
            M3CC_LABEL.SetTeLabelInst(this.desc1, true);
            M3CC_LABEL.SetTeLabelInst(this.desc2, true);
            mb_ship_app item = mb.ship_app_map[propID];
            namedLabel.text = mb.GetLangByTag(item.szName);
            //icon : atlas
            this.STabAtlas.SetSprite(this.propIcon, item.szIconAddr);
            //desc
            string tmp = mb.GetLangByTag(item.szDesc);
            ToSetBounds4Intro(this.desc2, tmp);
            ret = true;
        }
        else
        {
            M3CC_LABEL.SetTeLabelInst(this.desc1, ret);
            M3CC_LABEL.SetTeLabelInst(this.desc2, ret);
        }
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, ret);
        M3CC_LABEL.SetTeIconInst(this.propIcon, ret);
    }
    public void ToBuild_firstcharge_gem()
    {
        M3CC_LABEL.SetTeLabelInst(this.namedLabel, true);
        M3CC_LABEL.SetTeIconInst(this.propIcon, true);
        M3CC_LABEL.SetTeLabelInst(this.desc1, true);
        M3CC_LABEL.SetTeLabelInst(this.desc2, true);
        /////
        this.namedLabel.text = mb.GetLangByTag("gem");
        this.STabAtlas.SetSprite(this.propIcon, "double_gems");
        this.desc1.text = mb.GetLangByTag("first_charge_rebate");
        string tmp = mb.GetLangByTag("gems_double");
        ToSetBounds4Intro(this.desc2, tmp);
    }
    //////
    void ToSetBounds4Intro(UILabel descLabel, string szStr)
    {
        //container medal1|medal2|...
        string[] szblist = szStr.Split(new char[] { '|' });
        if (szblist.Length < 1)
        {
            descLabel.text = szStr;
        }
        else
        {
            string temporary = szblist[0];
            for (int i = 1, lenblist = szblist.Length; i < lenblist; ++i)
            {
                temporary += "\n";
                temporary += szblist[i];
            }
            descLabel.text = temporary;
        }
        //
        Transform ts = descLabel.transform;
        Vector3 pos = ts.localPosition;
        Bounds Bm = NGUIMath.CalculateRelativeWidgetBounds(ts);
        Vector3 ls = ts.localScale;
        // NGUIMath.CalculateRelativeWidgetBounds measures in the label's own space; scaling by
        // localScale brings the size into the same units as localPosition.
        Bm.min = Vector3.Scale(Bm.min, ls);
        Bm.max = Vector3.Scale(Bm.max, ls);
        pos += new Vector3(0f, -Bm.size.y - 60, 0f);
        float Len = Mathf.Abs(pos.y);
        ts = borderTop.transform;
        Vector3 scale = ts.localScale;
        scale.y = Len;
        ts.localScale = scale;

        ts = Intro.transform;
        Vector3 v3 = Vector3.zero;
        v3.y = (Len * 0.5f) - 20;
        ts.localPosition = v3;
    }
    //! 渐隐渐出
    public void M3UI_DOUpdateFader()
    {
        // Queued as a finished callback by the static entry points so the fade-in starts when the
        // frame appears.
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    //! STAT
    public static void M3UI_firstcharge_prop(int propID, float DEPTH)
    {
        M3PropIntro s = M3UI2DParent.GetOrCreateFrame<M3PropIntro>();
        if (s == null) { return; }
        //P1
        M3GameTe.TouchProtect(true);
        //P2
        s.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        s.AddOnFinished(s.M3UI_DOUpdateFader, true);
        s.AddOnFinished(s.M3UI_DOUpdateScaler, true);
        s.ToBuild_firstcharge_gift(propID);
        s.Popup(DEPTH);
    }
    //! STAT
    public static void M3UI_firstcharge_gem(float DEPTH)
    {
        M3PropIntro s = M3UI2DParent.GetOrCreateFrame<M3PropIntro>();
        if (s == null) { return; }
        //P1
        M3GameTe.TouchProtect(true);
        //P2
        s.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        s.AddOnFinished(s.M3UI_DOUpdateFader, true);
        s.AddOnFinished(s.M3UI_DOUpdateScaler, true);
        s.ToBuild_firstcharge_gem();
        s.Popup(DEPTH);
    }
}//
