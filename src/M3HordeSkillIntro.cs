//[Skill Intro]
using UnityEngine;

public class M3HordeSkillIntro : M3UI2DFrame
{
	public UILabel namedLabel;
	public UILabel desc1;
	public UILabel descLabel;
	public UILabel desc2;
	public UILabel desc3;
	public GameObject TeCol;
	public GameObject GE;
	public GameObject MaskGE;
	private TabScaler SScaler = new TabScaler();
	private void Awake()
	{
		Init();
	}
	private void Init()
	{
		// Fader and scaler are bound to their targets before any show or close animation uses
		// them.
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);
		InitTabBiaoTi();
		// Only the TeCol object closes the panel; no other close input is wired here.
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}
	private void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(desc2, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(desc3, M3CC_LABEL.FONT_DESC_002);
	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		// Touches are blocked for the whole close animation. TouchProtect_dis is registered with
		// Set and DismissPanel with Add, so the panel is removed after input is restored.
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		// Scale-out and fade-out start together, and the dismiss callback hangs on the scaler
		// only.
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	public void ToBuild_horde()
	{
		// Describes the alliance itself as a skill: its current level fills the name line, and the
		// next level's horde_map entry gives the cost.
		int _curLevel = ChaID.sData.byHordeLevel92;
		string _stringo = mb.GetLangByTag("allianceSkillName");
		string _buster = mb.GetLangByTag(HordeAnnounce.szName);
		// The localized pattern is wrapped in an NGUI colour tag; supportEncoding is switched on
		// so the tag is rendered as colour and not shown as text.
		string _stringa = "[77D966]" + _stringo + "[-]";
		namedLabel.supportEncoding = true;
		// The localized pattern receives the alliance name as {0} and the current level as {1}.
		namedLabel.text = string.Format(_stringa, _buster, _curLevel);
		desc1.text = mb.GetLangByTag("allianceTipDes1");
		descLabel.text = mb.GetLangByTag("allianceTipDes2");
		int _nLevel = _curLevel+1; 
		// Example: at level 4, key 5 is looked up; if it exists, desc2 shows its exp, otherwise
		// the level is treated as the last one and a colour-tagged message is shown instead.
		if(mb_horde_sp.horde_map.ContainsKey(_nLevel))
		{
			_stringo = mb.GetLangByTag("allianceSkillNeedPoint");
			mb_horde _addtost = mb_horde_sp.horde_map[_nLevel];
			desc2.text = string.Format(_stringo, _addtost.exp);
		}
		else
		{
			_stringo = mb.GetLangByTag("allianceTipDes4");
			desc2.text = string.Format("[FF0000]{0}[-]", _stringo);
		}
		// desc3 is always hidden in this alliance-level variant.
		M3CC_LABEL.SetTeLabelInst(desc3, false);
	}
	/// <summary>
	/// Fills the same labels for one alliance skill, identified by wID at the given level.
	/// </summary>
	public void ToBuild(int wID, int level)
	{
		string _stringo = mb.GetLangByTag("allianceSkillName");
		// With no display entry for wID, namedLabel and desc1 keep whatever text they last had.
		if(mb_horde_sp.horde_skill_app_map.ContainsKey(wID))
		{
			mb_horde_skill_app _skillApp = mb_horde_sp.horde_skill_app_map[wID];
			desc1.text = mb.GetLangByTag(_skillApp.szDesc);
			string _stringa = "[77D966]" + _stringo + "[-]";
			namedLabel.supportEncoding = true;
			string _skillName = mb.GetLangByTag(_skillApp.szName);
			namedLabel.text = string.Format(_stringa, _skillName, level);
		}
		descLabel.text = mb.GetLangByTag("allianceTipDes2");
		int _nextLevel = level+1;
		// The next-level data is keyed by the combined ID and level value from LvAndIDToInt32, not
		// by level alone.
		int _nextKey = mb.LvAndIDToInt32(wID, _nextLevel);
		// A next-level entry means the skill can still grow: its nPoints cost is shown and desc3
		// is made visible. Without one, desc2 shows the max-level text and desc3 is hidden.
		if(mb_horde_sp.horde_skill_map.ContainsKey(_nextKey))
		{
			mb_horde_skill _nextSkill = mb_horde_sp.horde_skill_map[_nextKey];
			_stringo = mb.GetLangByTag("allianceSkillNeedPoint");
			desc2.text = string.Format(_stringo, _nextSkill.nPoints);
			desc3.text = mb.GetLangByTag("allianceSkillDes");
			M3CC_LABEL.SetTeLabelInst(desc3, true);
		}
		else
		{
			desc2.text = mb.GetLangByTag("allianceSkillLevelMax");
			M3CC_LABEL.SetTeLabelInst(desc3, false);
		}
	}
}
