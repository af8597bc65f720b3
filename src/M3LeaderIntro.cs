/*
 * Popup describing the next commander level: the troop count, success rate and fortune, plus the
 * player level and item needed to reach it. Build fills the labels from the player data in
 * ChaID.sData and from the tables in mb, then lays out the border to fit the text. Setup runs in
 * Awake, and closing works like the other intro popups.
 */
using UnityEngine;

public class M3LeaderIntro : M3UI2DFrame
{
	public UILabel descLabel;
	public UILabel desc1;
	public UILabel nextLabel;
	public UILabel probLabel;
	public UILabel luckLabel;
	public UILabel luckDescLabel;
	public UILabel biaoTiDemand;

	public UILabel dem1;
	public UILabel dem2;

	public GameObject TeCol;
	
	public Transform Prob;
	public GameObject Intro;
	public GameObject borderTop;

	public GameObject GE;
	public GameObject MaskGE;

	TabScaler SScaler = new TabScaler();

	void Awake()
	{
		Init();
	}

	void Init()
	{	
		InitTabBiaoTi();
		
		SScaler.Init(GE);
		SFader_s.Init(MaskGE);
		
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}

	void InitTabBiaoTi()
	{
		M3CC_LABEL.SetTeLabelScale(descLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(nextLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(probLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(luckLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(luckDescLabel, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(biaoTiDemand, M3CC_LABEL.FONT_DESC_002);

		M3CC_LABEL.SetTeLabelScale(dem1, M3CC_LABEL.FONT_DESC_002);
		M3CC_LABEL.SetTeLabelScale(dem2, M3CC_LABEL.FONT_DESC_002);
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();

		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	
	public void Build()
	{
		descLabel.text = mb.GetLangByTag("tip_leaderInfo");
		desc1.text = mb.GetLangByTag("tip_leaderPropInfo");
		
		// The cmd_map row for the level after the current one supplies every figure shown; if
		// there is no such row, the else branch treats the level as capped and hides the
		// requirement labels.
		int nextLevel = ChaID.sData.byCmd9+1;
		if (mb.cmd_map.ContainsKey(nextLevel) == true) {
			
			string str = mb.GetLangByTag("tip_nextLevel");
			mb_cmd cmd = mb.cmd_map[nextLevel];
			
			nextLabel.text = string.Format(str, nextLevel, cmd.nArmy);
			
			str = mb.GetLangByTag("tip_succeedRate");
			probLabel.text = string.Format(str, cmd.nSucc);
			
			str = mb.GetLangByTag("fortune");
			float denominator101 = xd_gameware.GetCmndef(69, 500f);
			int num101 = ChaID.sData.wFortune101;

			
			// The number of whole multiples of the denominator held, rounded down: for example,
			// 1250 fortune over a denominator of 400 gives 3.125, shown as 3.
			int times = Mathf.FloorToInt(num101/denominator101);
			luckLabel.text = string.Format(str, num101, times); 

			
			str = mb.GetLangByTag("fortune_des");
			luckDescLabel.text = string.Format(str, denominator101);

			biaoTiDemand.text = mb.GetLangByTag("tip_levelUpRequire");

			str = mb.GetLangByTag("tip_levelRequire");
			// Marked red with NGUI color tags when the required level is above the player's
			// current level.
			if (cmd.nLevel > ChaID.sData.byLevel3) {
				str = "[FF0000]" + str + "[-]";
			}
			dem1.text = string.Format(str, cmd.nLevel);
			
			// Shown again here, because an earlier Build may have hidden dem2 in one of the
			// branches below.
			M3CC_LABEL.SetTeLabelInst(dem2, true);

			str = mb.GetLangByTag("tip_propRequire");

			int UID = M3CC_UID.ITEM_LEADERBOOK;
			if (PropData.s_ItemMap.ContainsKey(UID) == true) {
				Item item = PropData.s_ItemMap[UID];

				// The item line turns red when the player holds fewer than one of the item; the
				// count held is passed as the third format value.
				if (item.wNum2 < 1) {
					str = "[FF0000]" + str + "[-]";
				}

				// team leader character booklet
				mb_item_app item_app = mb.item_app_map[UID];
				string name = mb.GetLangByTag(item_app.szName);
				dem2.text = string.Format(str, name, 1, item.wNum2);
			}
			else if (mb.item_app_map.ContainsKey(UID) == true) {
				// not have
				str = "[FF0000]" + str + "[-]";

				// team leader character booklet
				mb_item_app item_app = mb.item_app_map[UID];
				// The item is not in the player's inventory, so the line is always red and the
				// count held is shown as 0.
				string name = mb.GetLangByTag(item_app.szName);
				dem2.text = string.Format(str, name, 1, 0);
			}
			else {
				// With no item_app entry there is no name to show, so the line is hidden.
				M3CC_LABEL.SetTeLabelInst(dem2, false); 				
			}			
		}
		else {
			
			nextLabel.text = mb.GetLangByTag("commanderLevel is limit");

			M3CC_LABEL.SetTeLabelInst(probLabel, false);
			M3CC_LABEL.SetTeLabelInst(biaoTiDemand, false);
			M3CC_LABEL.SetTeLabelInst(dem1, false);
			M3CC_LABEL.SetTeLabelInst(dem2, false);
			M3CC_LABEL.SetTeLabelInst(luckLabel, false);
			M3CC_LABEL.SetTeLabelInst(luckDescLabel, false);
		}

		// Runs after all texts are set, because the layout measures the current widget bounds
		// under Prob.
		ToBuild_setborder();
	}
	
	void ToBuild_setborder()	
	{
		Transform trans = descLabel.transform;
		Vector3 pos = trans.localPosition;
		
		// The bounds are relative to Prob itself, so min and max are scaled by Prob.localScale to
		// get the size as its parent sees it.
		Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(Prob);
		Vector3 scaler = Prob.localScale;
		bound.min = Vector3.Scale(bound.min, scaler);
		bound.max = Vector3.Scale(bound.max, scaler);
		
		// Moves down by the measured height plus a 30 margin: descLabel at y 100 with a content
		// height of 200 gives y -130, so dy is 130, the border is stretched to 130 and Intro is
		// centered at 65.
		pos += new Vector3(0f, -bound.size.y - 30f, 0f);
		float dy = Mathf.Abs(pos.y);
		
		Transform trans2 = borderTop.transform;
		Vector3 scale2 = trans2.localScale;
		scale2.y = dy;
		trans2.localScale = scale2;
		
		trans2 = Intro.transform;
		Vector3 pos12 = Vector3.zero;
		pos12.y = dy*0.5f;
		trans2.localPosition = pos12;
	}
	
	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{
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
