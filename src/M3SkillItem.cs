using UnityEngine;
using DG.Tweening;
/*
 * skillItem for skill
 */
public class M3SkillItem : MonoBehaviour {
    /// <summary>
    /// Item that shows one skill's name, level, bonus and icon, and enables its upgrade button only
    /// when the next level exists, is within the level cap and the medals cover its price.
    /// </summary>
    public GameObject Icon; // to flash
    private UISprite skIcon;
    private UILabel namedLabel;
    private UILabel descLabel;
    public UISprite PropColor;
    private GameObject rowBorder; // sticker width

    public GameObject infoButton;
    public GameObject UpgradeButton;
	
    private int mAutoSkillID; // ID
	// 每个item下的背景色，需要刷新
    private static string[] sPropertyBG = new string[] {
        "property_bg2", //Atk
        "property_bg2", //Atk
        "property_bg2", //Atk
        "property_bg2", //Atk
        "property_bg2", //Atk
        "property_bg1", //AntiAir
        "property_bg1", //AntiAir
        "property_bg1", //AntiAir
        "property_bg1", //AntiAir
        "property_bg3", //Defence
        "property_bg3", //Defence
        "property_bg3", //Defence
        "property_bg3", //Defence
        "property_bg1", //AntiAir
        "property_bg3" //Defence
    };

	// 初始化
    public void Init()
    {
        InitTabBiaoTi();
        // 按钮事件回调
        UIEventListener.Get(UpgradeButton).onClick = M3UI_onUpgradeHandler;
        UIEventListener.Get(infoButton).onClick = M3UI_onInfoHandler;
    }

    // 在合适的地方缓存矩形
    private void InitTabBiaoTi()
    {
        // Child lookups are cached once here, so ToBuild and SetOnSticker assume Init has already
        // run.
        rowBorder = M3CC_LABEL.FindCall_objX(this.gameObject, "frameTop"); // [ok] in tab and row

        // now load ui skins 
        namedLabel = M3CC_LABEL.FindCall_labelX(Icon, "namedLabel"); // [ok] in skinMad
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC); // sett label scale
        descLabel = M3CC_LABEL.FindCall_labelX(Icon, "Label"); // [ok] in skinMad
        M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_MEMO_005); // sett label scale
        skIcon = M3CC_LABEL.FindCall_imgX(Icon, "skIcon"); // [ok] in skinMad
    }

	// 通过技能ID刷新UI
    public void ToBuild(int SKILL_ID)
    {
        // 1. record data
        mAutoSkillID = SKILL_ID;
        // A skill missing from this map is treated as level 0 with a next level of 0.
        var SkillMap = SkillData.s_SkillMap; // current level
        int lv = 0; // what lv now
        int nextLv = 0; // what lv now + 1
        if (SkillMap.ContainsKey(SKILL_ID))
        {
            SkillSCard sk = SkillMap[SKILL_ID];
            lv = sk.nLevel; // cur is level
            nextLv = 1 + lv;
        }
        bool validUpgrade = false; // 是否有效的升级
        //tg skill app
        if (mb.skill_app_map.ContainsKey(SKILL_ID))
        {
            mb_skill_app skApp = mb.skill_app_map[SKILL_ID];
            // build name
            string lv_str = mb.GetLangByTag("tip_skillName"); // name and
            string sk_name = mb.GetLangByTag(skApp.szName); // 取得名字
            namedLabel.supportEncoding = true;
            namedLabel.text = string.Format(lv_str, sk_name, lv); // name + wen

            // build icon
            skIcon.spriteName = skApp.szIconAddr; // icon pic

            // Indexed straight by skill ID, so IDs must stay within 0..14 or this throws
            // IndexOutOfRangeException.
            PropColor.spriteName = sPropertyBG[SKILL_ID]; // bg pic

            // building
            int AttrNumber = 0; // current
            // The skill table is keyed by a combined value built from skill ID and level, so the
            // current and next levels are two separate lookups.
            int currentIndex = mb.PosAndIDToU16(SKILL_ID, lv);
            if (mb.skill_map.ContainsKey(currentIndex))
            {
                mb_skill sk = mb.skill_map[currentIndex];
                AttrNumber = sk.nUpVal; // addup
            }
            string desc_str0 = mb.GetLangByTag( skApp.szDesc1 ); // desc=属性提升
            descLabel.text = string.Format(desc_str0, AttrNumber);

            // foWork next lv, 
            currentIndex = mb.PosAndIDToU16(SKILL_ID, nextLv); // build next
            if (mb.skill_map.ContainsKey(currentIndex))
            {
                mb_skill sk = mb.skill_map[currentIndex];
                // Upgrade needs enough medals for the next level's price; a skill with no
                // next-level row stays disabled.
                validUpgrade = M3CC_SKILL.PROP_MadalNum >= sk.priceMadal;
            }
            int level_max = ChaID.sData.byLevel3; // cur is level
            // The next level must also not exceed the cap read from the character data, e.g. level
            // 9 with a cap of 9 gives next 10 and stays disabled.
            validUpgrade = validUpgrade && (nextLv <= level_max);
        }

        M3CC_LABEL.SetImageButtonInst(UpgradeButton, validUpgrade); // can way 0, or can not

        // join
        var map_sk = M3TabSkill.S_TabSkills_Map;
        // Registers this item under its skill ID so M3TabSkill can rebuild just this item; a
        // reused item simply replaces the previous entry.
        if (map_sk.ContainsKey(SKILL_ID))
        {
            M3TabSkill.S_TabSkills_Map[SKILL_ID] = this;
        }
        else
        {
            M3TabSkill.S_TabSkills_Map.Add(SKILL_ID, this);
        }

    }



    // [说明]
    private void M3UI_onInfoHandler(GameObject go)
    {
        // Play Sound
        M3CC_LABEL.PlayButtonSound();

        // create intro
        M3SkillIntro M3SI = M3UI2DParent.GetOrCreateFrame<M3SkillIntro>(); // pur 3, my child
        // Touch protection is switched on only after a frame exists, so an early return never
        // leaves input blocked.
        if (M3SI == null) { return; } // unvalid parent
        // 同时允许开启2个以上面板时，有链接到 OnFinished() 
        M3GameTe.TouchProtect(true); // touch protect, try off by 0.5
        // The first finished callback turns touch protection off again, so this must be registered
        // before the animation callbacks.
        M3SI.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        // animation, bg scale and fader (0.4)
        M3SI.AddOnFinished(M3SI.M3UI_DOUpdateScaler, true);
        M3SI.AddOnFinished(M3SI.M3UI_DOUpdateFader, true);
        M3SI.Popup(M3UI2DParent.DEPTH_TOP3); // popup
        M3SI.Build(mAutoSkillID); // show this
    }

    // 升级技能
    public void M3UI_onUpgradeHandler(GameObject go)
    {
        // Play Sound
        M3CC_LABEL.PlayButtonSound();

        // build data
        SkillSCard sk = SkillData.s_SkillMap[mAutoSkillID];
        // Assumes the skill is in the map, otherwise the indexer throws; it asks for the current
        // level plus one.
        SkillData.ReqUpgradeSkill(sk.nID, (1 + sk.nLevel) );
    }


    /// <summary>
    /// s1 is the width ratio against a 160-unit base; e.g. 0.53 gives floor(84.8)=84, kept even,
    /// and the colour strip becomes 80.
    /// </summary>
    public void SetOnSticker(float s1)
    {
        // for bg
        Transform TR = rowBorder.transform; // row
        Vector3 sc = TR.localScale;
        int w1 = Mathf.FloorToInt(160 * s1);
        // Clearing bit 0 keeps the width even, e.g. 85 becomes 84.
        sc.x = (w1 & ~1); // got even
        TR.localScale = sc;

        // for border
        TR = PropColor.transform; // row
        sc = TR.localScale;
        sc.x = (w1 & ~1) - 4;
        TR.localScale = sc;

        TabSticker[] allSticker = base.GetComponentsInChildren<TabSticker>();
        foreach (var n in allSticker)
        {
            // Children are repositioned only after the backgrounds are resized, since they stick
            // to the new width.
            n.DoSticker(); // stick x after bg
        }
    }


}
