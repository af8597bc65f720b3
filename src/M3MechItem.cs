/*
 * Shows one mech entry in a scrolling list: its name, owned count, unlock requirement, one-unit
 * build time, and buttons for selecting it and viewing details. Setting gid or calling ResetItem
 * only marks the entry dirty. LateUpdate then rebuilds it at most once per frame by hiding every
 * part, mapping gid to a mech ID, and filling in what the mech tables hold. ToBuild_MadeMech_now
 * runs the same rebuild at once. Selecting the entry hands its mech ID and one-unit build time to
 * the factory screen.
 */
using UnityEngine;

public class M3MechItem : ScrollSurface
{
    private int mAutoItemID;
    /// <summary>
    /// Dirty flag set by gid and ResetItem and cleared in LateUpdate, so several changes within one
    /// frame cause only one rebuild.
    /// </summary>
    private bool hasChanged = false;
    /// <summary>
    /// Per-unit build time from mech_made_map, passed on when the entry is selected. It is updated
    /// only when the mech has such an entry, and otherwise keeps its earlier value.
    /// </summary>
    private int BuildTimePer = 1;

    public GameObject Intro;
    private UILabel mechNameLabel;
    private UILabel mechCountLabel;
    public GameObject TeTimeicon;
    private UILabel TimeCountLabel;
    private UILabel canUnlockLabel;
    public GameObject TeCol;
    public UISprite mechIcon;
    public UISprite Updown;
    public GameObject infoBtn;
    public int AutoMechID;
    public int UnlockGrade;

    public override int gid
    {
        get { return mAutoItemID; }
        set { this.mAutoItemID = value; hasChanged = true; }
    }

    public override void ResetItem()
    {
        hasChanged = true;
    }

    public void Init()
    {
        InitTabBiaoTi();
        ForceNoMatch();
    }

    private void InitTabBiaoTi()
    {
        #region entry

        mechNameLabel = M3CC_LABEL.FindCall_labelX(Intro, "nameLabel");
        mechCountLabel = M3CC_LABEL.FindCall_labelX(Intro, "numLabel");
        canUnlockLabel = M3CC_LABEL.FindCall_labelX(Intro, "canUnlock");
        TimeCountLabel = M3CC_LABEL.FindCall_labelX(TeTimeicon, "ms");

        M3CC_LABEL.SetTeLabelScale(mechNameLabel, M3CC_LABEL.FONT_HEAD_003);
        M3CC_LABEL.SetTeLabelScale(mechCountLabel, M3CC_LABEL.FONT_COUNT_002);
        M3CC_LABEL.SetTeLabelScale(TimeCountLabel, M3CC_LABEL.FONT_COUNT_002);
        M3CC_LABEL.SetTeLabelScale(canUnlockLabel, M3CC_LABEL.FONT_STATUS);

        UIEventListener.Get(TeCol).onClick = MSIF_onSelectHandler;
        UIEventListener.Get(infoBtn).onClick = MSIF_onInfoBtnHandler;

        #endregion
    }

    /// <summary>
    /// With true, the select collider is enabled, and the info button is enabled only for a locked
    /// mech, provided the mech has a limit entry. Without a limit entry, or with false, both are
    /// disabled.
    /// </summary>
    public void disCollider(bool b)
    {
        if (b == true)
        {
            if (mb_mech_sp.mech_limit_map.ContainsKey(AutoMechID))
            {
                int level = MechSData.getMechshopLevel();
                mb_mech_limit mech_ma = mb_mech_sp.mech_limit_map[AutoMechID];
                M3CC_LABEL.SetImageButtonInst(infoBtn, mech_ma.nUnlockGrade > level);
                M3CC_LABEL.SetTeColInst(TeCol, true);
            }
            else
            {
                M3CC_LABEL.SetTeColInst(TeCol, false);
                M3CC_LABEL.SetImageButtonInst(infoBtn, false);
            }
        }
        else
        {
            M3CC_LABEL.SetTeColInst(TeCol, b);
            M3CC_LABEL.SetImageButtonInst(infoBtn, b);
        }
    }

    /// <summary>
    /// Hides every part, so nothing from the previous mech stays visible when the new mech lacks
    /// some data.
    /// </summary>
    private void ForceNoMatch()
    {
        M3MechItem.SetTimeicon(this, false);
        M3CC_LABEL.SetTeLabelInst(mechNameLabel, false);
        M3CC_LABEL.SetTeLabelInst(mechCountLabel, false);
        M3CC_LABEL.SetTeLabelInst(canUnlockLabel, false);
        
        M3CC_LABEL.SetTeIconInst(mechIcon, false);

        M3CC_LABEL.SetImageButtonInst(TeCol, false);
        M3CC_LABEL.SetImageButtonInst(infoBtn, false);
        M3CC_LABEL.SetTeIconInst(Updown, false);
    }

    private void ToBuild_Mech()
    {
        // A mech without a limit entry stays fully hidden, as ForceNoMatch left it.
        if (mb_mech_sp.mech_limit_map.ContainsKey(this.AutoMechID))
        {
            int level = MechSData.getMechshopLevel();
            mb_mech_limit mapc = mb_mech_sp.mech_limit_map[AutoMechID];
            UnlockGrade = mapc.nUnlockGrade;
            if (mb.ship_app_map.ContainsKey(AutoMechID))
            {
                mb_ship_app sapp = mb.ship_app_map[AutoMechID];
                string lang = mb.GetLangByTag(sapp.szName);
                // Encoding support lets the [77D966]...[-] colour markup render in the name.
                mechNameLabel.supportEncoding = true;
                mechNameLabel.text = string.Format("[77D966]{0}[-]", lang);
                M3CC_LABEL.SetTeLabelInst(mechNameLabel, true);

                mechIcon.spriteName = sapp.szIconAddr;
                M3CC_LABEL.SetTeIconInst(mechIcon, true);
            }
            // The owned count defaults to 0 when the mech is not in s_ShipMap.
            int numShip = 0;
            if (ShipData.s_ShipMap.ContainsKey(AutoMechID))
            {
                Ship sh = ShipData.s_ShipMap[AutoMechID];
                numShip = sh.wNum2;
            }

            string innertext = mb.GetLangByTag("currentNum");
            mechCountLabel.text = string.Format("{0}[00FF00]{1}[-]", innertext, numShip);
            M3CC_LABEL.SetTeLabelInst(mechCountLabel, true);
            // For a locked mech, the info button is on, the time icon is hidden and the
            // requirement text is filled with the unlock grade. An unlocked mech gets no info
            // button.
            if (mapc.nUnlockGrade > level)
            {
                M3CC_LABEL.SetImageButtonInst(infoBtn, true);
                M3CC_LABEL.SetImageButtonInst(TeCol, true);
                M3MechItem.SetTimeicon(this, false);
                innertext = mb.GetLangByTag("mechshop_level_require");
                canUnlockLabel.text = string.Format(innertext, mapc.nUnlockGrade);
            }
            else
            {
                M3CC_LABEL.SetImageButtonInst(infoBtn, false);
                M3CC_LABEL.SetImageButtonInst(TeCol, true);
            }
            if (mb_mech_sp.mech_made_map.ContainsKey(AutoMechID))
            {
                mb_mech_made maps = mb_mech_sp.mech_made_map[AutoMechID];
                // The time icon is shown only for an unlocked mech, and the label shows the time
                // for a single unit.
                M3MechItem.SetTimeicon(this, mapc.nUnlockGrade <= level);
                BuildTimePer = maps.nTimeCount;
                int lastTime = M3CC_MECH_ACCEL.ACCEL_MechMadeTime(1, maps.nTimeCount);
                TimeCountLabel.text = StringTime.getStringFromSecs(lastTime);
            }
            M3CC_LABEL.SetTeLabelInst(canUnlockLabel, mapc.nUnlockGrade > level);
            M3CC_LABEL.SetTeIconInst(Updown, true);
        }
    }

    private static void SetTimeicon(M3MechItem s, bool inst)
    {
        M3CC_LABEL.SetButtonIcon(s.TeTimeicon, inst);
    }


    private void MSIF_onSelectHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        M3UIMechFactory m3UIObj = M3UI2DParent.Find<M3UIMechFactory>();
        if (m3UIObj == null || m3UIObj.DepthInBackground == true)
        {
            return;
        }
        m3UIObj.UpdateInfeedTo(AutoMechID, BuildTimePer);
    }

    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;
            ForceNoMatch();
            // AutoMechID is derived here from the list ID on every rebuild.
            AutoMechID = M3CC_MECH_ACCEL.GetID(mAutoItemID);
            ToBuild_Mech();
        }
    }

    public void ToBuild_MadeMech_now()
    {
        ForceNoMatch();
        AutoMechID = M3CC_MECH_ACCEL.GetID(this.mAutoItemID);
        ToBuild_Mech();
    }

    private void MSIF_onInfoBtnHandler(GameObject go)
    {
        // An entry whose ID is 0 opens no intro.
        if (this.AutoMechID == 0)
        {
            return;
        }
        float topDepth = M3UI2DParent.GetNearDEPTH<M3UIMechFactory>(M3UI2DParent.DEPTH_TOP4);
        M3ShipIntro.M3UI_D3X_Intro(AutoMechID, topDepth);
    }
}
