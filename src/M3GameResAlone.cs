/*
 * Builds and drives several city-screen UI pieces. BerthList lays out berth prefabs for land
 * ships, aircraft and mechs under three parent objects and registers each berth in
 * M3Cityland.STabBerthes by ship id. M3Shipberth fills one berth from ship data: count label,
 * background sized to the text, and sprite or animation. M3TabUpgrade fills the building upgrade
 * panel from the building's current level and the next level's costs. M3ToolButton maps a tool
 * index to an icon and a static handler; the speed-up handler leaves its results in static fields
 * that the confirm callback reads later.
 */
using System;
using UnityEngine;
using ArabicSupport;

[Serializable]
public class BerthList
{
    /// <summary>
    /// Maximum number of berths stacked at one slot position in sDP.
    /// </summary>
    private const int sDSP_n = 3;
    public GameObject TeTab;
    public GameObject TeAirport;
    public GameObject TeMech;
    public GameObject prefab;

    /// <summary>
    /// Base local positions indexed by slot. Index 0 is unused, 1..7 are land slots, 8..10 aircraft
    /// slots and 11..13 mech slots. The mech entries carry their own z offsets because mechs are
    /// never stacked.
    /// </summary>
    private static Vector3[] sDP = new Vector3[]
    {
        Vector3.zero,
        new Vector3(-137f, 205f, 0f),
        new Vector3(-56f, 157f, 0f),
        new Vector3(25f, 109f, 0f),
        new Vector3(-184f, 178f, 0f),
        new Vector3(-103f, 130f, 0f),
        new Vector3(-22f, 82f, 0f),
        new Vector3(-67f, 57f, 0f),
        new Vector3(-198f, 65f, 0f),
        new Vector3(-252f, 32f, 0f),
        new Vector3(-328f, 27f, 0f),
        new Vector3(108f, 65f, -0.08f),
        new Vector3(136f, 52f, -0.12f),
        new Vector3(165f, 40f, -0.16f),
    };
    /// <summary>
    /// Per-berth step offsets within a slot; land uses index 1 and aircraft index 2. Each step also
    /// lowers z by 0.01, so later berths in a slot sit in front.
    /// </summary>
    private static Vector3[] sDSP = new Vector3[]
    {
        Vector3.zero,
        new Vector3(27f, -10f, -0.01f),
        new Vector3(-34f, 30f, -0.01f),
        new Vector3(34f, -30f, -0.01f),
    };
    public void Init()
    {
        // Emptied first so that berths from an earlier Init are not left in the table next to the
        // new ones.
        M3Cityland.STabBerthes.Clear();
        int iShipNum = M3CC_SHIP_LIST.IDs_land.Count;
        int iCount = 0;
        int iSpe = 0;
        // Seven land slots of up to three berths each, so at most 21 land ships are placed. With 8
        // ships: slot 1 takes 0..2, slot 2 takes 3..5, slot 3 gets n=min(9,8)=8 and takes 6..7,
        // and slots 4..7 skip the loop because iCount already equals n.
        for (int i = 1; i < 8; i++)
        {
            int n = Mathf.Min(iCount + sDSP_n, iShipNum);
            iSpe = 0;
            //Load
            while (iCount != n)
            {
                GameObject goInst = NGUITools.AddChild(TeTab, prefab);
                // The index restarts at 0 for each group, so aircraft and mech berths reuse the
                // same names as land berths.
                goInst.name = "M3Berth-" + GCBetter.X_IntToString(iCount);
                Transform trans = goInst.transform;
                // Worked example: slot 1 with iSpe 0,1,2 gives (-137,205,0), (-110,195,-0.01) and
                // (-83,185,-0.02).
                trans.localPosition = sDP[i] + (float)iSpe * sDSP[1];
                M3Shipberth sba = GCBetter.X_GetComponent<M3Shipberth>(goInst);
                // AutoSID must be set before ToBuild, which looks the ship up by this id.
                sba.AutoSID = (int)M3CC_SHIP_LIST.IDs_land[iCount];
                sba.ToBuild();
                SetBerthTeHandler(sba.TeCol.gameObject);

                // Keyed by ship id, so the three id lists are expected not to share ids.
                M3Cityland.STabBerthes.Add(sba.AutoSID, sba);
                iCount++;
                iSpe++;
            }
        }

        iShipNum = M3CC_SHIP_LIST.IDs_aircraft.Count;
        iCount = 0;
        // Three aircraft slots give at most 9 aircraft, each stacked up and to the left along
        // sDSP[2].
        for (int i = 8; i < 11; i++)
        {
            int n = Mathf.Min(iCount + sDSP_n, iShipNum);
            iSpe = 0;
            while (iCount != n)
            {
                GameObject goInst = NGUITools.AddChild(TeAirport, prefab);
                goInst.name = "M3Berth-" + GCBetter.X_IntToString(iCount);
                Transform trans = goInst.transform;
                trans.localPosition = sDP[i] + (float)iSpe * sDSP[2];

                M3Shipberth sba = GCBetter.X_GetComponent<M3Shipberth>(goInst);
                sba.AutoSID = (int)M3CC_SHIP_LIST.IDs_aircraft[iCount];
                sba.ToBuild();
                SetBerthTeHandler(sba.TeCol.gameObject);

                M3Cityland.STabBerthes.Add(sba.AutoSID, sba);
                iCount++;
                iSpe++;
            }
        }
        iShipNum = M3CC_SHIP_LIST.IDs_mech.Count;
        iCount = 0;
        // iCount is 0 here, so iMax is 11 + min(3, mech count). This places at most three mechs,
        // one per slot 11..13, with no stacking offset.
        int iMax = 11 + Mathf.Min(iCount + sDSP_n, iShipNum);
        //Load
        for (int i = 11; i < iMax; i++)
        {
            GameObject goInst = NGUITools.AddChild(TeMech, prefab);
            goInst.name = "M3Berth-" + GCBetter.X_IntToString(iCount);
            Transform trans = goInst.transform;
            trans.localPosition = sDP[i];
            M3Shipberth sba = goInst.GetComponent<M3Shipberth>();
            sba.AutoSID = (int)M3CC_SHIP_LIST.IDs_mech[iCount];
            sba.ToBuild();
            SetBerthTeHandler(sba.TeCol.gameObject);

            M3Cityland.STabBerthes.Add(sba.AutoSID, sba);
            iCount++;
        }
    }

    /// <summary>
    /// Assigns the shared berth click handler and replaces any onClick already set on the object.
    /// </summary>
    public void SetBerthTeHandler(GameObject o)
    {
        UIEventListener.Get(o).onClick = M3Cityland.MCL_onShipBerthHandler;
    }
}
public class M3Shipberth : MonoBehaviour
{
    //Data
    public int AutoSID;
    //UI
    public tk2dSpriteCollectionData AS_mechatlas;
    public GameObject GE;
    public tk2dTextMesh shipCountLabel;
    public tk2dSprite img;
    /// <summary>
    /// Set only when the ship's subtype is the animated one; it stays null otherwise, which is why
    /// ToIdle checks it.
    /// </summary>
    private tk2dSpriteAnimator animator;
    public BoxCollider TeCol;
    public tk2dSpriteAnimation AS_airp;
    public tk2dSlicedSprite berthSS;

    private void Awake()
    {
        // Default sprite scale; ToBuild may change it later depending on the appearance id.
        M3CC_LABEL.SetTk2DSpriteScale(img, M3CC_LABEL.TK2D_BERTH_001);
    }
    /// <summary>
    /// Configures the berth for AutoSID. It hides the berth when the ship is unknown or its count
    /// is 0, and otherwise sizes the label background and picks the ship image.
    /// </summary>
    public void ToBuild()
    {
        if (ShipData.s_ShipMap.ContainsKey(AutoSID))
        {
            Ship ship = ShipData.s_ShipMap[AutoSID];
            bool b = false;
            // _name is only used to measure the background; the label itself shows the exact
            // count. Traces: 5 gives "05", 11 gives "10", 123 stays "123", 1234 gives "123", and
            // 12345 gives "1234".
            string _name = string.Format("{0}", ship.wNum2);
            if (ship.wNum2 < 10)
            {
                _name = string.Format("{0:D2}", ship.wNum2);
                b = true;
            }
            if (ship.wNum2 == 11)
            {
                _name = "10";
                b = true;
            }
            if (ship.wNum2 == 111)
            {
                _name = "110";
                b = true;
            }
            if (ship.wNum2 == 1111)
            {
                _name = "1110";
                b = true;
            }
            if (ship.wNum2 == 11111)
            {
                _name = "11110";
                b = true;
            }
            // Outside the listed cases, 4- and 5-digit counts drop their last character before
            // measuring. Shorter strings are measured as they are.
            if (!b)
            {
                int nLen = _name.Length;
                if (nLen == 5 || nLen == 4)
                {
                    _name = _name.Substring(0, nLen - 1);
                }
            }
            shipCountLabel.text = string.Format("{0}", ship.wNum2);
            // The berth is shown only when at least one ship is present.
            M3Shipberth.SetShipBerthCtrl(this, ship.wNum2 > 0);
            var bs = shipCountLabel.GetEstimatedMeshBoundsForString(_name);
            Vector2 v2 = bs.size;
            // Converts the label's local bounds into the sliced sprite's units. For example, label
            // scale 0.5 and sprite scale 1 give bgScale 2, so a 20-wide text becomes a 40-wide
            // background.
            float bgScale = berthSS.scale.x / shipCountLabel.scale.x;
            float xWidth = Mathf.Floor(v2.x * bgScale);
            float xHeight = Mathf.Floor(v2.y * bgScale);
            berthSS.dimensions = new Vector2(xWidth, xHeight);
            int useMech = 0;
            if(mb.ship_app_map.ContainsKey(AutoSID))
            {
                mb_ship_app shipApp = mb.ship_app_map[AutoSID];
                //Animation
                if (mb.ship_map.ContainsKey(AutoSID))
                {
                    mb_ship sc = mb.ship_map[AutoSID];
                    // The animated subtype plays an animation clip named szBaseAddr, and the mech
                    // subtype takes a sprite of that name from the mech atlas.
                    if (sc.nSubtype == (int)M3CC_SHIP_TYPE.eSHIP_TYPE_up)
                    {
                        animator = tk2dSpriteAnimator.AddComponent(img.gameObject, AS_airp, 0);
                        animator.Play(shipApp.szBaseAddr);
                    }
                    else if (sc.nSubtype == (int)M3CC_SHIP_TYPE.eSHIP_TYPE_mech)
                    {
                        img.SetSprite(AS_mechatlas, shipApp.szBaseAddr);
                        useMech = 1;
                    }
                }
                //Image
                if (animator == null && useMech == 0)
                {
                    img.spriteId = img.GetSpriteIdByName(shipApp.szBaseAddr);
                }
                // This single appearance id gets the TK2D_BERTH_002 scale; every other id is reset
                // to the Awake default.
                if (shipApp.nID == 10037)
                {
                    M3CC_LABEL.SetTk2DSpriteScale(img, M3CC_LABEL.TK2D_BERTH_002);
                }
                else
                {
                    M3CC_LABEL.SetTk2DSpriteScale(img, M3CC_LABEL.TK2D_BERTH_001);
                }
            }
        }
        else
        {
            M3Shipberth.SetShipBerthCtrl(this, false);
        }
    }
    /// <summary>
    /// Shows or hides the whole berth object.
    /// </summary>
    public static void SetShipBerthCtrl(M3Shipberth s, bool inst)
    {
        M3CC_LABEL.SetButtonIcon(s.gameObject, inst);
    }
    /// <summary>
    /// The flag is inverted: inst true turns off the image, the GE object and any animator effect,
    /// and false turns them back on.
    /// </summary>
    public void ToIdle(bool inst)
    {
        M3CC_LABEL.SetTk2DSpriteInst(img, !inst);
        M3CC_LABEL.SetButtonIcon(GE, !inst);
        if (animator != null)
        {
            M3CC_LABEL.SetAnimatorFX(animator, !inst);
        }
    }
}
public class M3TabUpgrade : MonoBehaviour
{
    /// <summary>
    /// Number of demand slots. Slot 0 holds a building requirement, and the cos array uses indices
    /// 1..5 for the five resource prices.
    /// </summary>
    private const int DemandMaxNum = 6;
    //UI
    private IconAtlasList STabAtlas;
    public GameObject GoTitle;
    public DemandList TeList;
    public M3UpgradeTe teUpgrade;
    private UILabel CreateLabel;
    private UILabel UpgradeLabel;
    private UILabel CancelLabel;
    private UILabel FiniteLabel;
    private UILabel BreakoutLabel;
    private UILabel FreeLabel;
    private UILabel DescLabel;
    private UILabel TimeLabel;
    private UISprite IconSprite;
    public UILabel MaxLevel;
    private UILabel mNamedLabel;
    public GameObject Timeicon;
    public GameObject Intro;
    public UILabel biaoTi;
    public UIToggledObjects tabCheck2;
    public UIToggledObjects tabCheck3;
    private TabFader SFader = new TabFader();

    /// <summary>
    /// The static refresh methods below act on this instance and do nothing while it is null.
    /// </summary>
    public static M3TabUpgrade current = null;
    /// <summary>
    /// TeList and teUpgrade are initialised first because InitTabBiaoTi reads the button objects on
    /// teUpgrade.
    /// </summary>
    public void Init()
    {
        TeList.Init(DemandMaxNum);
        teUpgrade.Init();

        InitTabBiaoTi();
        InitTabGoTitle();
        InitTabIconAtlas();
        SFader.Init(gameObject);
    }
    /// <summary>
    /// Leaves STabAtlas unset and returns when the icon atlas prefab cannot be loaded.
    /// </summary>
    private void InitTabIconAtlas()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("Icon/BldgIconAtlas");
        if (prefab == null) { return; }
        GameObject iconAla = NGUITools.AddChild(gameObject, prefab);
        STabAtlas = iconAla.GetComponent<IconAtlasList>();
    }
    private void InitTabBiaoTi()
    {
        CreateLabel = M3CC_LABEL.FindCall_labelX(teUpgrade.opCreate, "Label");
        CreateLabel.text = mb.GetLangByTag("build");
        UpgradeLabel = M3CC_LABEL.FindCall_labelX(teUpgrade.opUpgrade, "Label");
        UpgradeLabel.text = mb.GetLangByTag("upgradeBuild");
        FiniteLabel = M3CC_LABEL.FindCall_labelX(teUpgrade.opFinite, "Label");
        FiniteLabel.text = mb.GetLangByTag("accelerateBuild");
        CancelLabel = M3CC_LABEL.FindCall_labelX(teUpgrade.opCancel, "Label");
        CancelLabel.text = mb.GetLangByTag("cancelBuild");
        BreakoutLabel = M3CC_LABEL.FindCall_labelX(teUpgrade.opBreakout, "Label");
        BreakoutLabel.text = mb.GetLangByTag("removeBuild");
        FreeLabel = M3CC_LABEL.FindCall_labelX(teUpgrade.opFree, "Label");
        FreeLabel.text = mb.GetLangByTag("accelerateFree");
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        M3CC_LABEL.SetTeLabelScale(CreateLabel, M3CC_LABEL.FONT_BUTTON);
        M3CC_LABEL.SetTeLabelScale(UpgradeLabel, M3CC_LABEL.FONT_BUTTON);
        M3CC_LABEL.SetTeLabelScale(FiniteLabel, M3CC_LABEL.FONT_BUTTON);
        M3CC_LABEL.SetTeLabelScale(CancelLabel, M3CC_LABEL.FONT_BUTTON);
        M3CC_LABEL.SetTeLabelScale(BreakoutLabel, M3CC_LABEL.FONT_BUTTON);
        M3CC_LABEL.SetTeLabelScale(FreeLabel, M3CC_LABEL.FONT_BUTTON);
    }
    private void InitTabGoTitle()
    {
        TimeLabel = M3CC_LABEL.FindCall_labelX(Timeicon, "Label");
        mNamedLabel = M3CC_LABEL.FindCall_labelX(GoTitle, "named");
        DescLabel = M3CC_LABEL.FindCall_labelX(GoTitle, "desc");
        IconSprite = M3CC_LABEL.FindCall_imgX(GoTitle, "sIcon");
        M3CC_LABEL.SetTeLabelScale(DescLabel, M3CC_LABEL.FONT_DESC_002);
        M3CC_LABEL.SetTeLabelScale(mNamedLabel, M3CC_LABEL.FONT_HEAD_003);
    }
    /// <summary>
    /// Stores the building and site ids on teUpgrade before refreshing; the static refreshers later
    /// read them back from there.
    /// </summary>
    public void Build(int gID, int sID)
    {
        teUpgrade.SiteID = sID;
        teUpgrade.gID = gID;
        teUpgrade.BuildTe();
        UpdateTE_set(gID, sID);
        UpdateBiaoTi_set(gID, sID);
    }
    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }
    /// <summary>
    /// Fills a localized format string. Resource buildings get the rate multiplied by 60 as {0} and
    /// the capacity as {1}; for example, growVal 5 becomes 300. The warehouse gets only the
    /// capacity as {0}, and every other id returns s1 unchanged.
    /// </summary>
    public static string g_Format(string s1, int gID, int growVal, int nCapa)
    {
        switch (gID)
        {
            case (int)M3CC_NGUI_INFO_ID.eIT_METAL:
            case (int)M3CC_NGUI_INFO_ID.eIT_OIL:
            case (int)M3CC_NGUI_INFO_ID.eIT_SILICON:
            case (int)M3CC_NGUI_INFO_ID.eIT_URANIUM:
            case (int)M3CC_NGUI_INFO_ID.eIT_GOLD:
            case (int)M3CC_NGUI_INFO_ID.eIT_URANIUM_BASE:
                {
                    string s2 = Currency.getCurrencyFormat(growVal * 60);
                    string s3 = Currency.getCurrencyFormat(nCapa);
                    return string.Format(s1, s2, s3); 
                }
            case (int)M3CC_NGUI_INFO_ID.eIT_WAREHOUSE:
                {
                    string s3 = Currency.getCurrencyFormat(nCapa);
                    return string.Format(s1, s3); 
                }
            case (int)M3CC_NGUI_INFO_ID.eIT_STAR_FIGHTER_LAB:
                break;
        }
        return s1;
    }
    public void UpdateBiaoTi_set(int gID, int sID)
    {
        // PosAndIDToU16 packs two ints into one lookup key: here the building id and site, and
        // elsewhere the building id and a level.
        int key_this = mb.PosAndIDToU16(gID, sID);
        int level = 0;
        // Used as the displayed name as it stands, without translation, when the building id has
        // no app entry.
        string name = "resourceBuild5";
        if (mb.build_app_map.ContainsKey(gID))
        {
            mb_build_app mb1 = mb.build_app_map[gID];
            name = mb.GetLangByTag(mb1.szName);
        }
        var e8 = BuildData.s_BuildingMap;
        if (e8.ContainsKey(key_this))
        {
            Build d2 = e8[key_this];
            level = d2.byLevel3;
        }
        // Both extra tabs are enabled only once the building exists at level 1 or higher.
        M3CC_LABEL.SetCheckBoxInst(tabCheck2, level > 0);
        M3CC_LABEL.SetCheckBoxInst(tabCheck3, level > 0);
        string s1 = mb.GetLangByTag("buildNameAndLevel");
        biaoTi.text = string.Format(s1, name, level);
    }
    /// <summary>
    /// Fills the name, icon, description, time and cost slots. Current-level stats come from the
    /// current level, and upgrade costs come from the next level.
    /// </summary>
    private void UpdateTE_set(int gID, int sID)
    {
        // Passed through as the rank argument of the building-requirement slot.
        int rank = 7;
        int key_this = mb.PosAndIDToU16(gID, sID);
        int level = 0;
        // Next level: 1 for an unbuilt building, otherwise the built level + 1.
        int level_n = level + 1;
        var e15 = BuildData.s_BuildingMap;
        if (e15.ContainsKey(key_this))
        {
            Build d2 = e15[key_this];
            level = d2.byLevel3;
            level_n = d2.byLevel3 + 1;
        }
        M3CC_LABEL.SetCheckBoxInst(tabCheck2, level > 0);
        M3CC_LABEL.SetCheckBoxInst(tabCheck3, level > 0);
        string descS1 = " ";
        if (mb.build_app_map.ContainsKey(gID))
        {
            mb_build_app mb1 = mb.build_app_map[gID];
            descS1 = mb.GetLangByTag(mb1.szDesc);
            string name = mb.GetLangByTag(mb1.szName);
            mNamedLabel.text = string.Format("[77D966]{0}[-]", name);
            STabAtlas.SetSprite(IconSprite, mb1.szIconAddr);
        }
        else
        {
            mNamedLabel.text = string.Empty;
        }
        // Max(1, level) makes an unbuilt building show its level 1 stats; level 0 and level 1 both
        // read the level 1 key.
        int key_cur = mb.PosAndIDToU16(gID, Mathf.Max(1, level));
        int c_cur = 0;
        if (mb.res_map.ContainsKey(key_cur))
        {
            mb_res rs = mb.res_map[key_cur];
            c_cur = (int)rs.nVal;
        }
        int sp1 = 10;
        if (gID == (int)M3CC_NGUI_INFO_ID.eIT_STAR_FIGHTER_LAB)
        {
            mb_deck sc1;
            // The star fighter lab description is looked up by the raw level, so an unbuilt lab
            // uses the level 0 deck entry. A missing entry clears the text.
            if (mb_deck_sp.deck_map.TryGetValue(level, out sc1))
            {
                sp1 = (int)sc1.deckVal;
                DescLabel.text = string.Format(descS1, sp1);
            }
            else
            {
                DescLabel.text = string.Empty;
            }
        }
        else if (mb.build_map.ContainsKey(key_cur))
        {
            mb_build mb_Build_upgradeInfo = mb.build_map[key_cur];
            DescLabel.text = g_Format(descS1, gID, c_cur, (int)mb_Build_upgradeInfo.nCapacity);
        }
        else 
        {
            DescLabel.text = string.Empty;
        }
        int[] cos = new int[DemandMaxNum];
        key_this = mb.PosAndIDToU16(gID, level_n);
        // A missing next-level entry means the building is at its maximum level, so the cost and
        // time area is swapped for the max-level label.
        if (mb.build_map.ContainsKey(key_this))
        {
            ToMaxLevel_build(false);
            mb_build mb_Build_upgradeInfo = mb.build_map[key_this];
            int iSecs = M3CC_UNLOCKED.ACCEL_UpgradeTime((int)mb_Build_upgradeInfo.nTime);
            TimeLabel.text = StringTime.getStringFromSecs(iSecs);
            int nId = 0;
            
            M3DemandAni[] teS;
            teS = TeList.GetTab();
            // Building id 7 reads its requirement from build_core_map by next level, and a slot is
            // used only when that entry names a building. Every other building always puts a
            // building requirement in slot 0.
            if (mb_Build_upgradeInfo.nID == 7)
            {
                mb_build_core d3;
                d3 = new mb_build_core();
                mb_build_sp.build_core_map.TryGetValue(level_n, out d3);
                if (d3.nBuildID > 0)
                {
                    teS[nId].ToBuild_build_core(d3.nBuildID, d3.nBuildLv);
                    nId++;
                }
            }
            else
            {
                teS[nId].ToBuild_build(level_n, rank, 1);
                nId++;
            }
            cos[1] = (int)mb_Build_upgradeInfo.priceMetal;
            cos[2] = (int)mb_Build_upgradeInfo.priceOil;
            cos[3] = (int)mb_Build_upgradeInfo.priceSilicon;
            cos[4] = (int)mb_Build_upgradeInfo.priceUranium;
            cos[5] = (int)mb_Build_upgradeInfo.priceGold;
            // Non-zero prices fill the next free slots in resource order. Example: metal 100 and
            // gold 5 with slot 0 taken put metal in slot 1 and gold in slot 2; slots 3..5 are then
            // hidden by the loop below.
            for (int i = 1; i < DemandMaxNum; i++)
            {
                if (cos[i] > 0)
                {
                    DemandList.SetDemandCtrl(teS[nId], true);
                    teS[nId].ToBuild_gold(i, cos[i], true);
                    nId++;
                }
            }
            for (; nId < DemandMaxNum; nId++)
            {
                DemandList.SetDemandCtrl(teS[nId], false);
            }
        }
        else
        {
            //Max
            ToMaxLevel_build(true);
        }
    }

    /// <summary>
    /// Runs only while the panel is active: resets the cancel state and rebuilds teUpgrade, then
    /// refreshes the panel from its stored ids.
    /// </summary>
    public static void ForceUpgradeTe_now()
    {
        if (current == null) { return; }
        bool real_show = NGUITools.GetActive(current.gameObject);
        if (real_show)
        {
            current.teUpgrade.UpdateTECancel(0);
            current.teUpgrade.BuildTe();
            int gID = current.teUpgrade.gID;
            int sID = current.teUpgrade.SiteID;
            current.UpdateTE_set(gID, sID);
            current.UpdateBiaoTi_set(gID, sID);
        }
    }
    /// <summary>
    /// When checkGoto is set, the upgrade check runs after the cost slots are refreshed and before
    /// the title is updated.
    /// </summary>
    public static void UpgradeSetBiaoTi(bool checkGoto)
    {
        if (current == null) { return; }
        bool real_show = NGUITools.GetActive(current.gameObject);
        if (real_show)
        {
            int gID = current.teUpgrade.gID;
            int sID = current.teUpgrade.SiteID;
            current.UpdateTE_set(gID, sID);
            if (checkGoto)
            {
                current.teUpgrade.CheckCanBeUpgrade();
            }
            current.UpdateBiaoTi_set(gID, sID);
            CheckCanBeHordeHelp (current.teUpgrade);
        }
    }

    /// <summary>
    /// The help button is hidden when the building has no running timed entry. Otherwise it is
    /// shown only if the player belongs to a horde, and then disabled when help was already
    /// requested for this entry. It is hidden when IsSendHordeHelp is true, and enabled in every
    /// other case.
    /// </summary>
    private static void CheckCanBeHordeHelp(M3UpgradeTe post)
    {
        int key_this = mb.PosAndIDToU16(post.gID, post.SiteID);
        var e0 = BuildData.s_BuildingTeMap;
        if (e0.ContainsKey(key_this))
        {
            TEBuild teBuild = e0[key_this];
            bool teHorde = ChaID.sData.qwHordeID91 != 0;
            M3CC_LABEL.SetButtonIcon(post.opHordeHelp, teHorde);
            bool isThisTEReq = HordeHelpData.IsSendHordeHelp();
            
            if(ChaID.sData.qwHordeHelpID106 == teBuild.qwID1)
            {
                M3CC_LABEL.SetImageButtonInst(post.opHordeHelp, false);
            }
            else if(isThisTEReq == true)
            {
                M3CC_LABEL.SetButtonIcon(post.opHordeHelp, false);
            }
            else
            {
                M3CC_LABEL.SetImageButtonInst(post.opHordeHelp, !isThisTEReq);
            }
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(post.opHordeHelp, false);
        }
    }
    /// <summary>
    /// inst true hides the time and intro objects and shows the max-level label; false does the
    /// reverse.
    /// </summary>
    private void ToMaxLevel_build(bool inst)
    {
        MaxLevel.text = mb.GetLangByTag("maxBuildLevel");
        M3CC_LABEL.SetButtonIcon(Timeicon, !inst);
        M3CC_LABEL.SetButtonIcon(MaxLevel.gameObject, inst);
        M3CC_LABEL.SetButtonIcon(Intro, !inst);
    }
    //Static
    public static void CheckBuildUpgradeTECancel()
    {
        // Resets the cancel state on the current panel, and does nothing when there is none.
        M3TabUpgrade tu = M3TabUpgrade.current;
        if (tu == null)
        {
            return;
        }
        tu.teUpgrade.UpdateTECancel(0);
        tu = null;
    }
    /// <summary>
    /// True only when the upgrade button is active and, if it has a UIImageButton, that button is
    /// enabled.
    /// </summary>
    public bool GUIDE_BuildUpgrade_check()
    {
        bool isEnable = NGUITools.GetActive(teUpgrade.opUpgrade);
        UIImageButton pos = teUpgrade.opUpgrade.GetComponent<UIImageButton>();
        if (pos != null)
        {
            isEnable = isEnable && pos.isEnabled;
        }
        return isEnable;
    }
}
public class M3ToolButton : MonoBehaviour
{
    private UISprite mSIcon;
    private Transform mTrans;
    private GameObject mGo;
    //other
    private int mFuncTool;
    private int[] mTwoArgs = new int[2];
    /// <summary>
    /// Parallel to FeaturesFunc: both hold 9 entries indexed by the tool number. Index 0 is a
    /// placeholder paired with the no-op handler, and SetToolIcon hides the button for it.
    /// </summary>
    private static string[] FeaturesIconArray = new string[]
    {
        "Unity Bug",
        "tool_icon_info",
        "tool_icon_upgrade",
        "tool_icon_train",
        "tool_icon_speedup",
        "tool_icon_research",
        "tool_icon_research",
        "tool_icon_upgrade",
        "tool_icon_research",
    };
    private static Action<int, int>[] FeaturesFunc = new Action<int, int>[]
    {
        BaseTool_DOGotoDummy,
        BaseTool_DOGotoInfo,
        BaseTool_DOGotoUpgrade,
        BaseTool_DOGotoTrain,
        BaseTool_DOGotoSpeedUp,
        BaseTool_DOGotoResearch,
        BaseTool_DOGotoWorkshop,
        BaseTool_DOGotoCreate,
        BaseTool_DOGotoStarlab,
    };
    /// <summary>
    /// Shared by all buttons. BaseTool_DOGotoSpeedUp writes these values, and the confirm callback
    /// and the accel-props frame use them afterwards. BuildEndTimeSec keeps its previous value when
    /// no timed entry is found.
    /// </summary>
    private static UInt64 BuildTEID = 0;
    private static int BuildEndTimeSec = 0;
    private static int BuildTimeout = 0;
    private static int BuildNowLevel = 0;
    /// <summary>
    /// Must run before SetToolIcon, which uses mGo and mSIcon.
    /// </summary>
    public void Init()
    {
        mGo = gameObject;
        mTrans = GCBetter.X_GetComponent<Transform>(this);
        mSIcon = M3CC_LABEL.FindCall_img(mTrans, "Sprite");
        M3CC_LABEL.SetTeColDepth(mGo, -3.5f); 

        UIEventListener.Get(mGo).onClick = M3UI_DOGotoFuncTool;
    }
    
    private static void BaseTool_DOGotoDummy(int gID, int sID)
    {
        return;
    }
    
    /// <summary>
    /// Returns without a popup when no base tool exists. Touch protection stays on until the
    /// frame's first finished callback turns it off.
    /// </summary>
    private static void BaseTool_DOGotoInfo(int gID, int SiteID)
    {
        M3BaseTool bt = M3AreaRoot.cityMap.GetBaseTool();
        if (bt == null) { return; }
        bt.Cancel();
        M3BaseIntro fra = M3UI2DParent.GetOrCreateFrame<M3BaseIntro>();
        if (fra == null) { return; }
        M3GameTe.TouchProtect(true);
        fra.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        fra.AddOnFinished(fra.M3UI_DOUpdateFader);
        fra.AddOnFinished(fra.M3UI_DOUpdateScaler);
        fra.Build(gID, SiteID);
        fra.Popup(M3UI2DParent.DEPTH_TOP2);
    }
    
    /// <summary>
    /// Unlike the info handler, this continues even without a base tool. The finished callbacks run
    /// in the order added, and idle mode ends when the frame is dismissed.
    /// </summary>
    public static void BaseTool_DOGotoUpgrade(int gID, int SiteID)
    {
        {
            M3BaseTool bt = M3AreaRoot.cityMap.GetBaseTool();
            if (bt != null)
            {
                bt.Cancel();
            }
        }
        M3BaseUpgrade fra = M3UI2DParent.GetOrCreateFrame<M3BaseUpgrade>();
        if (fra == null) return;
        M3GameTe.TouchProtect(true);
        fra.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        fra.AddOnFinished(fra.M3UI_DOUpdateMaskUI);
        fra.AddOnFinished(fra.M3UI_DOUpdateMoveTo);
        fra.AddOnFinished(M3UIGuide.AckOnGuideSlideToRstEvent);
        fra.AddOnFinished(M3GameTe.DOIdleOn);
        fra.AddOnDismissed(M3GameTe.DOIdleDone);
        fra.BuildUpgrade(gID, SiteID, M3ToolButton.TBS.TB_upgrade);
        fra.Popup(M3UI2DParent.DEPTH_TOP1);
    }
    
    /// <summary>
    /// Same sequence as the upgrade handler, but it opens the frame in create mode.
    /// </summary>
    public static void BaseTool_DOGotoCreate(int gID, int SiteID)
    {
        {
            M3BaseTool bt = M3AreaRoot.cityMap.GetBaseTool();
            if (bt != null)
            {
                bt.Cancel();
            }
        }
        M3BaseUpgrade fra = M3UI2DParent.GetOrCreateFrame<M3BaseUpgrade>();
        if (fra == null) return;
        M3GameTe.TouchProtect(true);

        fra.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        fra.AddOnFinished(fra.M3UI_DOUpdateMaskUI);
        fra.AddOnFinished(fra.M3UI_DOUpdateMoveTo);
        fra.AddOnFinished(M3UIGuide.AckOnGuideSlideToRstEvent);
        fra.AddOnFinished(M3GameTe.DOIdleOn);
        fra.AddOnDismissed(M3GameTe.DOIdleDone);

        fra.BuildUpgrade(gID, SiteID, M3ToolButton.TBS.TB_create);
        fra.Popup(M3UI2DParent.DEPTH_TOP1);
    }
    
    /// <summary>
    /// Opens the factory that matches the building id; any other id does nothing.
    /// </summary>
    private static void BaseTool_DOGotoTrain(int gID, int sID)
    {
        if (gID == (int)M3CC_NGUI_INFO_ID.eIT_SHIP_BLDG)
        {
            M3UIShipFactory.DOGotoBuildShip(sID, M3UI2DParent.DEPTH_TOP2);
        }
        else if (gID == (int)M3CC_NGUI_INFO_ID.eIT_REFORM)
        {
            M3UIRefitFactory.DOGotoRefitShip(M3UI2DParent.DEPTH_TOP2);
        }
        else if (gID == (int)M3CC_NGUI_INFO_ID.eIT_STRENG_LAB)
        {
            M3UIBoostFactory.DOGotoBoostShip(M3UI2DParent.DEPTH_TOP2);
        }
        else if (gID == (int)M3CC_NGUI_INFO_ID.eIT_MECH_CAPTAIN)
        {
            M3UIMechFactory.DOGotoMechFactory(M3UI2DParent.DEPTH_TOP2);
        }
        return;
    }
    
    /// <summary>
    /// Works out the next level's accelerated time and the running timed entry, then picks one of
    /// four paths. Free speed-up opens a confirm, owned accel props open the props frame, too few
    /// gems shows a notice, and otherwise a gem-cost confirm opens.
    /// </summary>
    private static void BaseTool_DOGotoSpeedUp(int gID, int sID)
    {
        M3BaseTool bt = M3AreaRoot.cityMap.GetBaseTool();
        if (bt == null) { return; }
        bt.Cancel();
        int key_this = mb.PosAndIDToU16(gID, sID);
        var e0 = BuildData.s_BuildingMap;
        if (e0.ContainsKey(key_this))
        {
            Build d0 = e0[key_this];
            BuildNowLevel = d0.byLevel3;
        }
        else
        {
            BuildNowLevel = 0;
        }
        // Stays 1 when there is no next-level entry.
        BuildTimeout = 1;
        int key_n = mb.PosAndIDToU16(gID, BuildNowLevel + 1);
        if (mb.build_map.ContainsKey(key_n))
        {
			mb_build mb_Build_upgradeInfo = mb.build_map[key_n];
            BuildTimeout = M3CC_UNLOCKED.ACCEL_UpgradeTime((int)mb_Build_upgradeInfo.nTime);
        }
        BuildTEID = 0;
        var e23 = BuildData.s_BuildingTeMap;
        if (e23.ContainsKey(key_this))
        {
            TEBuild d24 = e23[key_this];
            BuildTEID = d24.qwID1;
            BuildEndTimeSec = d24.nTimeout5;
        }
        int gem = xd_gameware.GetGemsForFinite(BuildEndTimeSec);
        int me_gem = (int)ChaID.sData.nGem13;
        string s3 = mb.GetLangByTag("speedUp");
        string s4 = string.Format(s3, gem);
		// -1 is the free case, where the message shows the VIP free time in minutes; for example,
		// 300 seconds shows 5.
		if (gem == -1) {
			s3 =mb.GetLangByTag("speedUpFree");
			int bsTime = M3CC_vip.vip_SpeedUpFree;
			s4 = string.Format(s3, bsTime/60);
		} else { 
			// When accel props are owned, the props frame takes over and the gem confirm is
			// skipped.
			if (M3CC_ACCEL_PROP.NoEmpty())
			{
				M3AccelProps.AutoBuildTEID = BuildTEID;
				M3AccelProps.BuildTimeout = BuildTimeout;
				M3AccelProps.ACCEL_PROP_Frame_X1(M3UI2DParent.DEPTH_TOP3);
				return;
			}
			if (me_gem < gem)
			{
				s4 = mb.GetLangByTag("pleaseBuyGem");
				M3UIAck.GO_ack(s4);
				return;
			}
		}
        M3UIConfirm fre = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (fre == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        fre.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        fre.AddOnFinished(fre.M3UI_DOUpdateFader);
        fre.AddOnFinished(fre.M3UI_DOUpdateScaler);
        fre.M3UC_SetChoice(1);
        fre.Build(s4, M3UI_DOFiniteCallback);
        fre.Popup(M3UI2DParent.DEPTH_TOP3);
        return;
    }
    /// <summary>
    /// Clears the result callback, then requests completion for the entry stored by the last
    /// speed-up.
    /// </summary>
    private static void M3UI_DOFiniteCallback()
    {
        UpgradeData.onAckTEBuildFiniteRst = null;
        UpgradeData.ReqTEBuildFinite(BuildTEID);
    }
    private static void BaseTool_DOGotoResearch(int gID, int sID)
    {
        M3UITechCenter.DOGotoResearch(M3UI2DParent.DEPTH_TOP2);
    }
    private static void BaseTool_DOGotoWorkshop(int gID, int sID)
    {
        M3UIWorkshop.DOGotoWorkshop(M3UI2DParent.DEPTH_TOP2);
    }
    private static void BaseTool_DOGotoStarlab(int gID, int sID)
    {
        M3UIStarlab.DOGotoStarlab(M3UI2DParent.DEPTH_TOP2);
    }
    /// <summary>
    /// Runs the handler for the tool set by SetToolIcon with the stored building and site ids.
    /// </summary>
    public void M3UI_DOGotoFuncTool(GameObject go)
    {
        FeaturesFunc[mFuncTool](mTwoArgs[0], mTwoArgs[1]);
    }
    /// <summary>
    /// Mode passed to the upgrade frame: create for the create tool, upgrade for the upgrade tool.
    /// </summary>
    public enum TBS : int 
    { 
        TB_0 = 0,
        TB_create = 1,
        TB_upgrade = 2, 
    };
    /// <summary>
    /// iTool must be between 0 and 8 to index both tables; 0 hides the button.
    /// </summary>
    public void SetToolIcon(int iTool, int gID, int sID)
    {
        mFuncTool = iTool;
        mTwoArgs[0] = gID;
        mTwoArgs[1] = sID;
        M3CC_LABEL.SetButtonIcon(mGo, iTool > 0);
        mSIcon.spriteName = FeaturesIconArray[iTool];
    }
}
