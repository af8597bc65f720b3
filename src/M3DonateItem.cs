/*
 * Renders one alliance donation row in a scrolling list: either the alliance itself, with its
 * level and experience toward the next level, or one alliance skill, with its name, icon, unlock
 * requirement and points toward its next level. Setting gid or calling ResetItem only marks the
 * row dirty. LateUpdate then resolves gid through M3CC_HORDE.GetHordeSkillID into
 * HordeGatherSCard.s_HordeSkillMap and rebuilds the row. BindAtlas and Init must run before any
 * build, because the builders write to the atlas and to labels that Init looks up. The info button
 * opens a skill intro popup for the same resolved skill.
 */
using UnityEngine;

public class M3DonateItem : ScrollSurface
{
    //UI组件
    //贡献标签 贡献标签
    public GameObject DonateIntro;
    public UISprite iconDonate;
    private UILabel namedLabel;
    public UISlider status;
    private UILabel statsLabel;
    private UILabel lockLabel;

    public GameObject UpButton;
    public GameObject infoButton;

    private IconAtlasList mAtlas;

    /// <summary>
    /// The flag is cleared before the lookup, so several gid changes in one frame cost one rebuild.
    /// When the key is missing, the row keeps whatever it showed before.
    /// </summary>
    void LateUpdate()
    {
        if (hasChanged)
        {
            hasChanged = false;
            int sSkillID = mAutoItemID;
						int HordeSkill_key = M3CC_HORDE.GetHordeSkillID(sSkillID);
	
						if (HordeGatherSCard.s_HordeSkillMap.ContainsKey(HordeSkill_key)) {
                HordeSkill skill = HordeGatherSCard.s_HordeSkillMap[HordeSkill_key];              
                ToBuild(ref skill);
            }
        }
    }

		/// <summary>
		/// Runs the same rebuild as LateUpdate at once, for callers that cannot wait a frame; it
		/// leaves hasChanged untouched.
		/// </summary>
		public void ToBuild_now() {
    		int sSkillID = mAutoItemID;
				int HordeSkill_key = M3CC_HORDE.GetHordeSkillID(sSkillID);

				if (HordeGatherSCard.s_HordeSkillMap.ContainsKey(HordeSkill_key)) {
            HordeSkill skill = HordeGatherSCard.s_HordeSkillMap[HordeSkill_key];              
						ToBuild(ref skill);
        }
		}

    public void ToBuild_horde()
    {
            HordeSkill hordeGather = HordeGatherSCard.hordeGather;
            string sndesc = mb.GetLangByTag("allianceName");//allianceName [775930][ffffff]{0}[-]
            //allianceName#[775930]Alliance #{0} [0B0B0B]Lev.{1}[-]
            namedLabel.text = string.Format(sndesc, HordeAnnounce.szName, hordeGather.byLevel2);
            mAtlas.SetSprite(iconDonate, "bldg_lian_meng");

            // Progress is measured against the experience of the next level's entry. For example,
            // nPoint3 120 with exp 480 gives a slider at 0.25 and the text 120/480. No entry for
            // the next level means the alliance is at its top level.
            int NextLvID = hordeGather.byLevel2 + 1;
            if (mb_horde_sp.horde_map.ContainsKey(NextLvID))
            {
                mb_horde sInfo = mb_horde_sp.horde_map[NextLvID];//联盟表
                status.sliderValue = (1.0f * hordeGather.nPoint3) / (1.0f * sInfo.exp);
                statsLabel.text = string.Format("{0}/{1}", hordeGather.nPoint3, sInfo.exp);
                M3CC_LABEL.SetImageButtonInst(UpButton, true);

            }
            else
            {
                status.sliderValue =0;
                statsLabel.text = mb.GetLangByTag("allianceLevelMax");//allianceLevelMax 114 【联盟等级已满】

                M3CC_LABEL.SetImageButtonInst(UpButton, false);
            }
     
    }

    private void ToBuild(ref HordeSkill newSkill)
    {
        int updateSkillID = newSkill.wSkillID1;
				string s = mb.GetLangByTag("allianceSkillName");
				//allianceSkillName [E53605][ffffff]{0}-Lev.{1} [0B0B0B]{2}/{3}[-]

				if (mb_horde_sp.horde_skill_app_map.ContainsKey(updateSkillID))
        {
            mb_horde_skill_app sApp = mb_horde_sp.horde_skill_app_map[updateSkillID];
            string sndesc = mb.GetLangByTag(sApp.szName);

						// The localized template is wrapped in a color tag and filled with the
						// skill name and current level. When the skill has no appearance entry,
						// the name and icon keep their previous values.
						string sName = "[77D966]" + s + "[-]";
						namedLabel.text = string.Format(sName, sndesc, newSkill.byLevel2);
            mAtlas.SetSprite(iconDonate, sApp.szIconAddr);
        }
				
				bool isLocked = false;
        if (mb_horde_sp.horde_skill_limit_map.ContainsKey(updateSkillID))
        {
					
					string s1 = mb.GetLangByTag("allianceSkillNeedallianceLevel");
				

					// This works in two passes. The localized requirement text is first placed
					// inside a red color tag, and then its own placeholder is filled with
					// limitGrade, so a required grade of 5 appears inside the red text.
					s = string.Format("[FF0000]{0}[-]", s1);
					mb_horde_skill_limit sLimit = mb_horde_sp.horde_skill_limit_map[updateSkillID];
          // isLocked is true when the required grade is at or below HordeAnnounce.byLevel. A skill
          // without a limit entry keeps false, which shows lockLabel, hides statsLabel, disables
          // UpButton and zeroes the slider.
          isLocked = (sLimit.limitGrade <= HordeAnnounce.byLevel);
          lockLabel.text = string.Format(s,sLimit.limitGrade);
        }
				//(3) 解锁进度图标：
				M3CC_LABEL.SetTeLabelInst(lockLabel, isLocked == false);
				M3CC_LABEL.SetTeLabelInst(statsLabel, isLocked);
				
        M3CC_LABEL.SetImageButtonInst(UpButton, isLocked);
				if (!isLocked) {
					status.sliderValue = 0;
				}


				if (isLocked)
        {
            // Points for the next level come from horde_skill_map, under a key that combines the
            // skill id with the next level. For example, 50 of 200 points gives a slider of 0.25
            // and the text 50/200. No entry marks the maximum level and disables UpButton.
            int NextLevel = newSkill.byLevel2 + 1;
            int NextKey = mb.LvAndIDToInt32(newSkill.wSkillID1, NextLevel);//wSkillID; 唯一索引
            if (mb_horde_sp.horde_skill_map.ContainsKey(NextKey))
            {
                mb_horde_skill sInfo = mb_horde_sp.horde_skill_map[NextKey];//联盟表
                status.sliderValue = 1.0f * newSkill.nPoint3 / sInfo.nPoints;
                statsLabel.text = string.Format("{0}/{1}", newSkill.nPoint3, sInfo.nPoints);
                M3CC_LABEL.SetImageButtonInst(UpButton, true);

            }
            else
            {
                M3CC_LABEL.SetImageButtonInst(UpButton, false);
                statsLabel.text = mb.GetLangByTag("allianceSkillLevelMax");
            }
        }
    }

    private bool hasChanged = false;
    int mAutoItemID = 0;

    public override int gid
    {
        get
        {
            return mAutoItemID;
        }
        set
        {
            mAutoItemID = value;
            hasChanged = true;
        }
    }

    public override void ResetItem()
    {
        hasChanged = true;
    }

    public void BindAtlas(IconAtlasList atlas)
    {
        mAtlas = atlas;
    }

    // Use this for initialization
    public void Init()
    {
        namedLabel = M3CC_LABEL.FindCall_labelX(DonateIntro, "nameLabel");
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC);

        GameObject oSlider = M3CC_LABEL.FindCall_objX(DonateIntro, "Slider");
        statsLabel = M3CC_LABEL.FindCall_labelX(oSlider, "donated");
        M3CC_LABEL.SetTeLabelScale(statsLabel, M3CC_LABEL.FONT_DESC_LOC);

        lockLabel = M3CC_LABEL.FindCall_labelX(oSlider, "lockLabel");
        M3CC_LABEL.SetTeLabelScale(lockLabel, M3CC_LABEL.FONT_DESC_LOC);

        UIEventListener.Get(infoButton).onClick = M3UI_onInfoButtonHandler;
    }

    void M3UI_onInfoButtonHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        int updateSkillID = M3CC_HORDE.GetHordeSkillID(mAutoItemID);
        if (HordeGatherSCard.s_HordeSkillMap.ContainsKey(updateSkillID))
        {
            HordeSkill newSkill = HordeGatherSCard.s_HordeSkillMap[updateSkillID];

            M3HordeSkillIntro sUI = M3UI2DParent.GetOrCreateFrame<M3HordeSkillIntro>();
            if (sUI == null)
            {
                return;
            }

            // Touch input stays blocked until the popup's finish callbacks run, and those
            // callbacks also start its fade and scale.
            M3GameTe.TouchProtect(true);

            sUI.AddOnFinished(M3GameTe.TouchProtect_dis, true);
            sUI.AddOnFinished(sUI.M3UI_DOUpdateFader, true);
            sUI.AddOnFinished(sUI.M3UI_DOUpdateScaler, true);

            sUI.Popup(M3UI2DParent.DEPTH_TOP4);
            //build
            sUI.ToBuild(newSkill.wSkillID1, newSkill.byLevel2);
        }
    }
}
