/*
 * Shows a popup that lists per-resource gains and losses under a title. g_robs_x2 gets or creates
 * the frame, turns on touch protection, queues callbacks that lift it and run the fade and scale
 * tweens once the popup finishes, fills the rows, and then pops up at the given depth. Awake sets
 * up the mask fader, the border scaler, the title label, an icon atlas, and eight rows stacked 32
 * units apart, each bound to that atlas. After filling, the border height and title position are
 * fitted to the rows' bounds. Clicking TeCol scales and fades the popup out and dismisses it when
 * the scaler finishes.
 */
using UnityEngine;

/*
* Construction Grab  UI logical
 */

public class M3GrabIntro : M3UI2DFrame
{
    const int k_grabxx_num = 8;    //gem,metal,oil,silicon,uranium,money,honor,HonorCoin
    public GameObject TbGrabs;
    IconAtlasList STabAtlas;

    public GameObject Intro;
    public GameObject borderTop;
    UILabel namedLabel;
    public GameObject GrabBorder;
    public GameObject MaskGE;
    public GameObject TeCol;

    /// <summary>
    /// Row components filled by InitTabReward. Slots stay null if the row prefab fails to load.
    /// </summary>
    M3GrabItem[] STab = new M3GrabItem[k_grabxx_num];
    TabScaler SScaler = new TabScaler();

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        SFader_s.Init(MaskGE);
        SScaler.Init(GrabBorder);
        // The atlas is created before the rows because each row binds STabAtlas when it is made.
        // In the other order every row would get null.
        InitTabBiaoTi();
        InitTabAtlas();
        InitTabReward();

        UIEventListener.Get(TeCol).onClick = this.M3UI_onCloseGUI;
    }

    private void InitTabBiaoTi()
    {
        namedLabel = M3CC_LABEL.FindCall_labelX(Intro, "namedLabel");
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC);
    }

    void InitTabAtlas()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("Icon/BoonIconAtlas");
        // If the atlas prefab fails to load, STabAtlas stays null and the rows are bound to null.
        if (prefab == null)
            return;

        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = "IconAtlas";
        STabAtlas = go.GetComponent<IconAtlasList>();
    }

    void InitTabReward()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("preload/ItemGrabAni");
        if (prefab == null)
            return;

        // Rows step down by 32 units each, so row 3 sits at y = -96.
        float dy = -32;
        for (int i = 0; i < k_grabxx_num; i++)
        {
            GameObject go = NGUITools.AddChild(TbGrabs, prefab);
            // D2 pads the index, so row 3 is named "Grabxx-03".
            go.name = "Grabxx-" + i.ToString("D2");
            Transform t = go.transform;
            t.localPosition = new Vector3(0, i * dy, 0);

            M3GrabItem gi = go.GetComponent<M3GrabItem>();
            gi.BindAtlas(STabAtlas);
            gi.Init();
            STab[i] = gi;
        }
    }

    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();

        M3GameTe.TouchProtect(true);

        // SetOnFinished replaces any earlier scaler callbacks, and AddOnFinished then appends
        // DismissPanel, so touch protection is lifted before the panel is dismissed.
        SScaler.SetOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        SScaler.AddOnFinished(new EventDelegate.Callback(DismissPanel), true);

        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }

    #region ui tween callback list

    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }

    #endregion

    /// <summary>
    /// Index 0 of IDs_mine is skipped; row i shows value i + 1, and rows with no value are hidden.
    /// Values past the kinds that M3GrabItem names are not shown.
    /// </summary>
    void ToBuild_robxx_x2(string szTag, ref int[] IDs_mine)
    {
        namedLabel.text = szTag;

        int i = 0;
        // ne caps j. With IDs_mine of length 8 and six icon names, ne = 6, so j runs 1 to 5, rows
        // 0 to 4 are filled, and rows 5 to 7 are hidden by the loop below.
        int ne = Mathf.Min(IDs_mine.Length, M3GrabItem.IconNamed.Length);
        // An empty array skips filling, and every row is hidden.
        if (IDs_mine.Length > 0)
        {
            int j = 1;
            for (; i < k_grabxx_num && j < ne; i++, j++)
            {
                M3GrabItem ci = STab[i];
                M3GrabItem.SetGrabTeCtrl(ci, true);
                ci.ToBuild_fight_te(j, ref IDs_mine);
            }
        }
        // i continues from where filling stopped, so only the unused rows are switched off.
        for (; i < k_grabxx_num; i++)
        {
            M3GrabItem.SetGrabTeCtrl(STab[i], false);
        }

        ToSetBoundsBorder();
    }

    #region 组件设定
    void ToSetBoundsBorder()
    {
        Transform rot = TbGrabs.transform;
        Vector3 stubHere = rot.localPosition;
        Bounds bndStatic = NGUIMath.CalculateRelativeWidgetBounds(rot);
        Vector3 scaleStatic = rot.localScale;
        // The bounds are scaled by TbGrabs' local scale before they are used.
        bndStatic.min = Vector3.Scale(bndStatic.min, scaleStatic);
        bndStatic.max = Vector3.Scale(bndStatic.max, scaleStatic);

        // Example: TbGrabs at y = -40 with rows 160 tall gives lb = -190 and stubHere.y = -230, so
        // d = 230. The border's y scale becomes 230 and the title moves to y = 135.
        float lb = 0 - bndStatic.size.y - 30;
        stubHere = stubHere + new Vector3(0, lb, 0);

        float d = Mathf.Abs(stubHere.y);

        // border_top
        rot = borderTop.transform;
        Vector3 vc = rot.localScale;
        vc.y = d;
        rot.localScale = vc;

        // biao-ti
        rot = Intro.transform;
        Vector3 vz = Vector3.zero;
        vz.y = d * 0.5f + 20;
        rot.localPosition = vz;
    }

    #endregion

    #region static interface
    //******************************************************************
    //     ****** static method ******
    //

    public static void g_robs_x2(string sFrom, ref int[] IDs_mine, float DEPTH)
    {
        M3GrabIntro ui = M3UI2DParent.GetOrCreateFrame<M3GrabIntro>();
        if (ui == null)
        {
            return;
        }

        M3GameTe.TouchProtect(true);
        ui.AddOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        ui.AddOnFinished(new EventDelegate.Callback(ui.M3UI_DOUpdateFader), true);
        ui.AddOnFinished(new EventDelegate.Callback(ui.M3UI_DOUpdateScaler), true);
        ui.ToBuild_robxx_x2(sFrom, ref IDs_mine);
        // The rows are filled before Popup, so the border is already fitted when the popup
        // appears.
        ui.Popup(DEPTH);
    }
    //     ****** static method ******
    //
    //******************************************************************
    #endregion
}
