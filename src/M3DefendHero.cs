/*
 * Shows the hero assigned to a formation, with portrait, name, busy state and up to six equipped
 * item icons. Clicking the box opens the hero picker when no hero is set; when one is set, the
 * click clears it. The static sSelectState decides whether the defend, combat or arena hero id is
 * reset. ToBuild first resets everything to the empty placeholder through ForceNoMatch, then fills
 * in what the hero tables contain. hasShipSettings records which of the two click behaviours
 * applies.
 */
using UnityEngine;

public class M3DefendHero : MonoBehaviour
{
    public UILabel heroNamedBase;
    public GameObject boxCol;
    public UISprite heroIcon;
    public UISprite XIcon;
    public GameObject imgBorder;
    public GameObject proGE;
    /// <summary>
    /// Index 0 is never initialised or used. Skill icons occupy indices 1 to 6.
    /// </summary>
    public M3DeviceAni[] proSkill = new M3DeviceAni[7];
    public UISprite BusyIcon;
    public UILabel emptyOnTip;
    private IconAtlasList mAtlas;

    /// <summary>
    /// True only after ToBuild finds the hero in HeroSData.s_HeroDevSMap, and switches the click
    /// from opening the picker to clearing the hero.
    /// </summary>
    private bool hasShipSettings = false;
    private int mHeroID = 0;
    public int HeroID
    {
        get { return mHeroID; }
        set { mHeroID = value; }
    }
    /// <summary>
    /// Separate from M3DefendItem.sSelectState, which DragDropCf reads. 1 is defend, 2 combat and 3
    /// arena.
    /// </summary>
    public static int sSelectState = 0;
    public void Init()
    {
        InitTabAtlas();
        UIEventListener.Get(boxCol).onClick = M3UI_onHeroDefendHandler;
        M3CC_LABEL.SetTeLabelScale(heroNamedBase, M3CC_LABEL.FONT_FLEET_LOC);
        M3CC_LABEL.SetTeLabelScale(emptyOnTip, M3CC_LABEL.FONT_DESC_002);
        emptyOnTip.text = mb.GetLangByTag("please_select_hero");

        int nSize = proSkill.Length;
        for (int i = 1; i < nSize; i++)
        {
            proSkill[i].Init();
        }
    }

    static int sSaurusVal = 0;
    /// <summary>
    /// The cross icon appears only for a hero found in the device map and only when state is 1.
    /// </summary>
    public void M3UI_DOSetXIcon_ByArena(int state)
    {
        if (HeroSData.s_HeroDevSMap.ContainsKey(mHeroID))
        {
            M3CC_LABEL.SetTeIconInst(XIcon, state == 1);
            return;
        }
        M3CC_LABEL.SetTeIconInst(XIcon, false);
    }
    void InitTabAtlas()
    {
        // If the prefab fails to load, no atlas child is created and mAtlas is not set.
        GameObject pfb = M3CC_LABEL.LoadUI("Icon/HeroIconAtlas");
        if (pfb == null)
        {
            return;
        }
        GameObject child = NGUITools.AddChild(gameObject, pfb) as GameObject;
        child.name = "IconAtlas";
        mAtlas = child.GetComponent<IconAtlasList>();
    }
    /// <summary>
    /// Returns the view to the empty state: placeholder portrait, prompt text, and no cross, skill
    /// or busy icons.
    /// </summary>
    void ForceNoMatch()
    {
        M3CC_LABEL.SetTeIconInst(heroIcon, true);
        mAtlas.SetSprite(heroIcon, "head_sketch");
        M3CC_LABEL.SetTeLabelInst(heroNamedBase, false);
        M3CC_LABEL.SetTeLabelInst(emptyOnTip, true);

        M3CC_LABEL.SetTeIconInst(XIcon, false);
        M3CC_LABEL.SetButtonIcon(proGE, false);
        M3CC_LABEL.SetTeIconInst(BusyIcon, false);
        hasShipSettings = false;
    }

    private void M3UI_onHeroDefendHandler(GameObject go)
    {
        if (!hasShipSettings)
        {
            M3UIPickHero uIHero = M3UI2DParent.CreateDialogFrame<M3UIPickHero>();
            if (uIHero == null)
            {
                return;
            }
            uIHero.AddOnFinished(GuideDevice.AckOnGuideDeviceRstEvent, true);
            uIHero.Build();
            // The picker is shown at a depth relative to M3UIDefended's top layer, so it appears
            // above the formation screen.
            float defep = M3UI2DParent.GetNearDEPTH<M3UIDefended>(M3UI2DParent.DEPTH_TOP4);
            uIHero.Popup(defep);
            return;
        }
        switch (sSelectState)
        {
            case 1: M3CC_SHIP_DEFIND.s_DefendHeroID = 0; M3UIDefended.CheckDefendHeroClear(); break;
            case 2: M3CC_SHIP_DEFIND.s_CombatHeroID = 0; M3UIDefended.CheckDefendHeroClear(); break;
            case 3: M3CC_ARENA.s_MirrorHeroID = 0; M3UIArena.CheckArenaHeroClear(); break;
        }
        mHeroID = 0;
        ForceNoMatch();
    }

    public void ToBuild()
    {
        // Resetting first means a hero missing from either table leaves that part showing the
        // empty state.
        ForceNoMatch();
        if (mb_explore_sp.explore_hero_app_map.ContainsKey(mHeroID))
        {
            mb_explore_hero_app hardSp = mb_explore_sp.explore_hero_app_map[mHeroID];
            mAtlas.SetSprite(heroIcon, hardSp.szIconAddr);
            M3CC_LABEL.SetTeIconInst(heroIcon, true);
            heroNamedBase.text = mb.GetLangByTag(hardSp.szName);
            M3CC_LABEL.SetTeLabelInst(heroNamedBase, true);
            M3CC_LABEL.SetTeLabelInst(emptyOnTip, false);
        }

        if (HeroSData.s_HeroDevSMap.ContainsKey(mHeroID))
        {
            M3CC_LABEL.SetButtonIcon(proGE, true);
            HeroDevSCard devSCard = HeroSData.s_HeroDevSMap[mHeroID];
            bool isValid = (devSCard.byStatus2 == 0);
            M3CC_LABEL.SetTeIconInst(BusyIcon, !isValid);

            M3HeroItem.SetHeroStatusIcon(BusyIcon, devSCard);

            // Valid items are packed into consecutive icon slots from 1 onward. For example, if
            // only pro[2] and pro[5] hold known item ids, icons 1 and 2 are shown and icons 3 to 6
            // are hidden.
            int actSKnum = 1;
            for (int i = 1; i < 7; i++)
            {
                int skillID = (int)devSCard.pro[i].nItemID3;
                if (mb.item_app_map.ContainsKey(skillID))
                {
                    M3CC_LABEL.SetButtonIcon(proSkill[actSKnum].gameObject, true);
                    proSkill[actSKnum].ToBuild_proIcon_x1(skillID);
                    ++actSKnum;
                }
            }

            int nSize = proSkill.Length;
            for (; actSKnum < nSize; actSKnum++)
            {
                M3CC_LABEL.SetButtonIcon(proSkill[actSKnum].gameObject, false);
            }
            // With seti false, a hero found in the device map always gets the cross icon and
            // switches the click to clearing.
            bool seti = false;
            M3CC_LABEL.SetTeIconInst(XIcon, !seti);
            hasShipSettings = !seti;
        }
    }

    /// <summary>
    /// Acts as a click on the box, so it opens the picker only when no hero is set; otherwise it
    /// clears the current hero.
    /// </summary>
    public void GUIDE_OpenPickGUI()
    {
        M3UI_onHeroDefendHandler(boxCol);
    }
}
