/*
 * Status strip showing the character's name, level, experience bar, honor and maximum power, plus
 * an info button that opens M3PowerIntro. Init finds the widgets by path under StickLeft and this
 * object, and must run before ToBuild. Maximum power is computed by CAST_onStatusMaxForces, which
 * ToBuild_maxAP also uses to refresh only that value.
 */
using UnityEngine;

public class M3StatusExp : MonoBehaviour
{
	public GameObject StickLeft;
	public GameObject infoButton;

	UILabel namedLabel;

	UILabel biaoTiHonner;
	UILabel honnerNum;

	UILabel biaoTiAP;
	UILabel AP;
	
	UILabel chaLevel;
	
	UISlider exp;
	UILabel expNum;
	
	GameObject rowBorder;

	public void Init()
	{	
		InitTabBiaoTi();
	}
	
	void InitTabBiaoTi()
	{	
		rowBorder = M3CC_LABEL.FindCall_objX(this.gameObject, "bg");

		biaoTiHonner = M3CC_LABEL.FindCall_labelX(StickLeft, "el-honor/honner");
		biaoTiHonner.text = mb.GetLangByTag("player_info_honor");
		honnerNum = M3CC_LABEL.FindCall_labelX(StickLeft, "el-honor/Label");

		biaoTiAP = M3CC_LABEL.FindCall_labelX(StickLeft, "el-AP/AP");
		biaoTiAP.text = mb.GetLangByTag("player_message_info_power");
		AP = M3CC_LABEL.FindCall_labelX(StickLeft, "el-AP/Label");
		
		chaLevel = M3CC_LABEL.FindCall_labelX(StickLeft, "el-exp/chaLevel");
		expNum = M3CC_LABEL.FindCall_labelX(StickLeft, "el-exp/expNum");
		
		namedLabel = M3CC_LABEL.FindCall_labelX(this.gameObject, "StickNas/chaNamed");
		
		GameObject eNE = M3CC_LABEL.FindCall_objX(StickLeft, "el-exp/Slider");
		exp = eNE.GetComponent<UISlider>();
		
		UIEventListener.Get(infoButton).onClick = M3UI_onInfoHandler;
	}

	public void ToBuild()
	{
		namedLabel.text = ChaID.szCharName;
		string amend = mb.GetLangByTag("fightLevel");
		chaLevel.text = string.Format(amend, ChaID.sData.byLevel3);
		
		honnerNum.text = GCBetter.X_IntToString((int)ChaID.sData.nPVP7);
		
		int lvl = ChaID.sData.byLevel3;
		if (mb.level_map.ContainsKey(lvl)) {
			mb_lvl level = mb.level_map[lvl];
			
			// Experience as a fraction of the current level's requirement: 450 of 1000 gives 0.45,
			// shown as "45%".
			float per = ((float)ChaID.sData.nExp4)/level.nExp;
			exp.sliderValue = per;
			
			expNum.text = GCBetter.X_IntToString( Mathf.FloorToInt(per*100) ) + "%";
		}
		else {
			// A level with no level_map row is treated as full.
			exp.sliderValue = 1.0f;	
			expNum.text = "Full";
		}
		
		int ap = CAST_onStatusMaxForces();
		AP.text = string.Format("{0}", ap);		
	}

	/// <summary>
	/// Power is gathered through static M3CC_MAX_AP state. The ship statistics and commands are
	/// refreshed first, then six picks are made: each adds the chosen card's AP and records its
	/// ship ID and count as used before the next pick.
	/// </summary>
	public static int CAST_onStatusMaxForces()	
	{
		M3CC_MAX_AP.StatsShip();
		M3CC_SHIP_AP.RefreshCmd();
		int ap = 0;
		for (int i = 0; i < 6; ++i) {
			MaxAPSCard ss = M3CC_MAX_AP.COMBAT_GetMaxAP();
			ap += ss.nAP;
			M3CC_MAX_AP.MaxAP_SetUsedShipMore(ss.nShipID, ss.num);
		}
		// Clears the picking state before returning, so the next call starts from fresh data.
		M3CC_MAX_AP.MaxAP_clear();

		return ap;
	}
	
	public void ToBuild_maxAP()
	{
		int ap = CAST_onStatusMaxForces();
		AP.text = string.Format("{0}", ap);
	}
	
	void M3UI_onInfoHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		var frame = M3UI2DParent.GetOrCreateFrame<M3PowerIntro>();
		if (frame == null) {
			return;
		}

		// Touches are blocked before the popup opens. When it finishes, touches are released
		// first, then the fade and scale openings run.
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler, true);
		
		float z = M3UI2DParent.GetNearDEPTH<M3UIPlayer>(M3UI2DParent.DEPTH_TOP3);
		frame.Popup(z);
	}
		
	public void SetOnSticker(float s1)
	{
		Transform rowTrans = rowBorder.transform;
		Vector3 rowScale = rowTrans.localScale;

		int xxxx1 = Mathf.FloorToInt(162f * s1);
		rowScale.x = (xxxx1 & ~0x1);	// even.
		rowTrans.localScale = rowScale;
		
		TabSticker[] list = GetComponentsInChildren<TabSticker>();
		for (int i = 0, imax = list.Length; i < imax; ++i) {
			list[i].DoSticker();
		}
	}
}
