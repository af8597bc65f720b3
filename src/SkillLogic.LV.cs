/*
 * Drives the skill-info popup. It styles its labels on wake and fills them from the skill state
 * and tables when Build is called. On a close click it plays a scale-out and fade-out before
 * dismissing itself. Build first hides the four content labels, then shows the name, description,
 * rank requirement and medal cost only when the matching table rows exist.
 */
using UnityEngine;
public class M3SkillIntro : M3UI2DFrame 
{
    public UILabel biaoTiDemand;
    public UILabel NamedLabel;
    public UILabel OfficerLabel;
    public UILabel MedalLabel;
    public UILabel DescLabel;
    public GameObject TeCol;

	public GameObject GE;
	public GameObject MaskGE;
	private TabScaler SScaler = new TabScaler();

	void Awake()
	{
		Init();
	}
    void Init()
    {
        UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
        M3CC_LABEL.SetTeLabelScale(biaoTiDemand, M3CC_LABEL.FONT_MEMO_004);
        M3CC_LABEL.SetTeLabelScale(OfficerLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(DescLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(MedalLabel, M3CC_LABEL.FONT_MEMO_004);
		M3CC_LABEL.SetTeLabelScale(NamedLabel, M3CC_LABEL.FONT_HEAD_003);
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
	}
    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayCloseSound();
        M3GameTe.TouchProtect(true);//开启两个第一次从背景按下的时候，背景计时器挂死
        // Touch protection is switched off again only by the scaler's finish callback, which also
        // dismisses the panel, so both wait for the scale-out to end.
        SScaler.SetOnFinished(M3GameTe.TouchProtect_dis,true);
		SScaler.AddOnFinished(DismissPanel, true);//DismissPanel为UI2DFrame的函式
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    /// <summary>
    /// 强制不匹配，即强制清一下东西。
    /// </summary>
    void ForceNoMatch()
    {
		M3CC_LABEL.SetTeLabelInst(MedalLabel, false);
		M3CC_LABEL.SetTeLabelInst(OfficerLabel, false);
		M3CC_LABEL.SetTeLabelInst(DescLabel, false);
		M3CC_LABEL.SetTeLabelInst(NamedLabel, false);
    }
    /// <summary>
    /// 构建技能介绍及升级需求
    /// </summary>
    /// <param name="nSkID">技能ID</param>
    public void Build(int nSkID)
    {
        // Hiding first keeps text from an earlier Build off screen when a lookup below fails.
        ForceNoMatch();
        int nV = 1;        
        int nV2 = 1;
        // A skill the player lacks keeps both levels at 1, so its level-1 requirement is shown.
        if (SkillData.s_SkillMap.ContainsKey(nSkID))
        {
            SkillSCard pSkillsNow = SkillData.s_SkillMap[nSkID];
            nV = pSkillsNow.nLevel;
            nV2 = pSkillsNow.nLevel+1;
        }
        string sTip = mb.GetLangByTag("tip_skillName");
        if (mb.skill_app_map.ContainsKey(nSkID))
        {
            mb_skill_app pApp = mb.skill_app_map[nSkID];
            string sName = mb.GetLangByTag(pApp.szName);

			string sTipGreen = "[77D966]" + sTip + "[-]";
			NamedLabel.supportEncoding = true;
			NamedLabel.text = string.Format(sTipGreen, sName, nV);
			M3CC_LABEL.SetTeLabelInst(NamedLabel, true);
            DescLabel.text = mb.GetLangByTag(pApp.szDesc);
			M3CC_LABEL.SetTeLabelInst(DescLabel, true);
        }
        
        biaoTiDemand.text = mb.GetLangByTag("tip_levelUpRequire");
        int nLv = ChaID.sData.byLevel3;
        // The requirement row is keyed by skill ID and next level. Example: a skill at level 3
        // looks up level 4, and a player rank of 3 then shows the requirement in red.
        int skID = mb.PosAndIDToU16(nSkID, nV2);
        if (mb.skill_map.ContainsKey(skID))
        {
            mb_skill pLvUp = mb.skill_map[skID];
            sTip =  mb.GetLangByTag("tip_levelRequire");
            if (nLv < nV2)
            {
                sTip = "[FF0000]" + sTip + "[-]";
            }
            OfficerLabel.text = string.Format(sTip, nV2);
			M3CC_LABEL.SetTeLabelInst(OfficerLabel, true);
			sTip = mb.GetLangByTag("tip_propConsumeNum");
			MedalLabel.text = string.Format(sTip, pLvUp.priceMadal);
			M3CC_LABEL.SetTeLabelInst(MedalLabel, true);
        }
        else
        {
        	// No row for the next level is treated as the top level, so only this title replaces
        	// the requirement heading.
        	biaoTiDemand.text = mb.GetLangByTag ("lab_skill_max_level");
        }
    }
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
}
