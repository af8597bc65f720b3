/*
 * Shows the detail panel for one technology: its icon, name and description, plus the research
 * time and resource costs of the next level, and a button that asks the server to research it.
 * Init must run once first, because it wires both buttons, finds the labels and loads the icon
 * atlas. After that, TechID is set and ToBuild refreshes every widget. The next level is the
 * player's current level plus one, or 1 when the player has none, and it is looked up in
 * mb.tech_map through PosAndIDToU16. When that lookup fails, the cost block is swapped for a
 * max-level message. The three slide methods share one TabSlider, and sliding out deactivates the
 * panel once the animation finishes.
 */
using UnityEngine;

public class M3TechBuiltin : MonoBehaviour 
{
	public DemandList TeList;

	public GameObject IntroGE;
	public GameObject madeButton;
	UILabel techMadeLabel;

	public UISprite IconSprite;
	public UILabel DescLabel;
	public UILabel NamedLabel;	

	public GameObject BackButton;

	public GameObject timeGo;
	UILabel TimeCountLabel;

	public GameObject DownOffset;
	public UILabel MaxLevelReached;

	/// <summary>
	/// Filled by InitTabAtlas with the IconAtlasList on a cloned atlas prefab; it stays unset if
	/// the prefab cannot be loaded.
	/// </summary>
	IconAtlasList	STabAtlas;
	int mTechID;
	public int TechID {
		get { return mTechID; }
		set { mTechID = value; }
	}

	/// <summary>
	/// Shared by M3UI_DOInfeedOut, M3UI_DOInfeedTo and M3UI_DOInfeedOut_now, so the slide position
	/// carries over between them.
	/// </summary>
	TabSlider SSlider = new TabSlider();

	public void Init()
	{
		SSlider.Init(gameObject);

		// Six demand cells are reused for every technology. The first cell is the time row, and
		// the rest are filled in order with nonzero resource costs.
		TeList.Init(6);
		InitTabBiaoTi();
		InitTabAtlas();
		UIEventListener.Get(madeButton).onClick = M3UI_onUpgradeTechHandler;
		UIEventListener.Get(BackButton).onClick = M3UI_onInfeedOutHandler;
	}

	void InitTabBiaoTi()
	{
		techMadeLabel = M3CC_LABEL.FindCall_labelX(madeButton, "Label");
		techMadeLabel.text = mb.GetLangByTag("startResearch");
		M3CC_LABEL.SetTeLabelScale(techMadeLabel, M3CC_LABEL.FONT_BUTTON);

		M3CC_LABEL.SetTeLabelScale(DescLabel, M3CC_LABEL.FONT_DESC_001);
		M3CC_LABEL.SetTeLabelScale(NamedLabel, M3CC_LABEL.FONT_HEAD_003);

		TimeCountLabel = M3CC_LABEL.FindCall_labelX(timeGo, "Label");
		M3CC_LABEL.SetTeLabelScale(TimeCountLabel, M3CC_LABEL.FONT_STATUS);

		M3CC_LABEL.SetTeLabelScale(MaxLevelReached, M3CC_LABEL.FONT_BUTTON);
	}

	void InitTabAtlas()
	{
		GameObject sourceAtlas = M3CC_LABEL.LoadUI("Icon/TechIconAtlas");
		if(null== sourceAtlas) {
			return;
		}
		// The loaded prefab is instantiated under this panel, and the component on the clone is
		// what ToBuild uses to assign IconSprite.
		GameObject SuAtlas = NGUITools.AddChild(gameObject, sourceAtlas);
		STabAtlas = SuAtlas.GetComponent<IconAtlasList>();
	}

	public void ToBuild()
	{
		if(mb.tech_app_map.ContainsKey(mTechID)) {
			mb_tech_app P = mb.tech_app_map[mTechID];
			
			STabAtlas.SetSprite(IconSprite, P.szIconAddr);
			
			DescLabel.text = mb.GetLangByTag(P.szDesc);

			string someD = mb.GetLangByTag(P.szName);
			// NGUI color markup: the name is drawn in green and the color closes at "[-]".
			NamedLabel.text = string.Format("[{0}]{1}[-]", "77D966", someD);

			string FORMAT = mb.GetLangByTag("technology_max_level");
			string reDesc = string.Format(FORMAT, someD);
			MaxLevelReached.text = mb.GetLangByTag(reDesc);	
		}
		else {
			// Without a display record for this tech, IntroGE is hidden and the name, icon and
			// description keep their previous values.
			M3CC_LABEL.SetButtonIcon(IntroGE, false);
		}

		// The panel shows the level about to be researched: a player at level 2 sees level 3, and
		// an unresearched tech shows level 1.
		int exLevel = 1;
		if(TechData.s_TechMap.ContainsKey(mTechID)) {
			TechSCard dT = TechData.s_TechMap[mTechID];
			exLevel = 1 + dT.nLevel;
		}
	
		// Indices 1 to 5 hold the five price fields, and index 0 is never set, so each index also
		// serves as the resource type passed to ToBuild_gold.
		int [] rtGold = new int[6];

		int TIMEOUT_SHOW = 8;

// exLevel为显示正在研究技术的下一级
		int nKey = mb.PosAndIDToU16(mTechID, exLevel);
		if(mb.tech_map.ContainsKey(nKey)) {
			mb_tech W = mb.tech_map[nKey];
			
			int nCell = 0;
			M3DemandAni[] suTab = TeList.GetTab();
			// The first cell is always the time row, so resource costs start at cell 1.
			suTab[nCell].ToBuild_build(exLevel, TIMEOUT_SHOW, 1);
			nCell ++;
			
			/*gold amount*/
			rtGold[1] = W.priceMetal;
			rtGold[2] = W.priceOil;
			rtGold[3] = W.priceSilicon;
			rtGold[4] = W.priceUnranium;
			rtGold[5] = W.priceGold;
			
			// The key is rebuilt from the record's own ID and level; that key is what
			// GetTechDevTime expects.
			int techX16 = mb.PosAndIDToU16(W.nID, W.nLevel);
			int exTime = M3CC_TECH.GetTechDevTime(techX16);
			TimeCountLabel.text = StringTime.getStringFromSecs(exTime);
			
			// Only positive costs get a cell. For metal 500, oil 0 and silicon 200, cell 1 shows
			// metal and cell 2 shows silicon, and the loop below hides cells 3 to 5.
			for(int i = 1; i < 6; i ++) {
				if(0 < rtGold[i]) {
					DemandList.SetDemandCtrl(suTab[nCell], true);
					suTab[nCell].ToBuild_gold(i, rtGold[i], true);
					nCell ++;
				}
			}
			// Hides the unused cells so costs from a previously shown tech do not linger.
			for(; nCell < suTab.Length; nCell ++) {
				DemandList.SetDemandCtrl(suTab[nCell], false);
			}
			M3CC_LABEL.SetButtonIcon(DownOffset, true);
			// The cost block is shown and the max-level message hidden; the else branch does the
			// reverse.
			M3CC_LABEL.SetTeLabelInst(MaxLevelReached, false);
		}
		else {	// When researchment is max level
			M3CC_LABEL.SetButtonIcon(DownOffset, false);
			M3CC_LABEL.SetTeLabelInst(MaxLevelReached, true);
		}

		// Whether the research button is active for exLevel is decided by
		// M3CC_TECH.RetryToUpgrade, and this holds even when the max-level branch ran.
		bool isInstable = M3CC_TECH.RetryToUpgrade(mTechID, exLevel);
		M3CC_LABEL.SetImageButtonInst(madeButton, isInstable);
	}

	void M3UI_onUpgradeTechHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		// A tech already in TechUpMap has research under way, so a prompt is shown and no request
		// is sent.
		if(M3CC_TECH_LIST.TechUpMap.ContainsKey(mTechID)) {
			string szTIPS = mb.GetLangByTag("eventState is wrong");
			M3UIAck.GO_ack(szTIPS, null);
			return;
		}

		int nextLevel = 1;
		if(TechData.s_TechMap.ContainsKey(mTechID)) {
			TechSCard T = TechData.s_TechMap[mTechID];
			nextLevel = 1 + T.nLevel;
		}

		// The callback is registered before the request so that the server's reply reaches this
		// panel.
		TechData.SetAckTechUpgradeRst(M3UI_onAckTechUpgradeRst);
		TechData.ReqAddTech(mTechID, nextLevel);
	}

	void M3UI_onAckTechUpgradeRst()
	{
		M3UITechCenter.UpdateTechTopset();	// TechLv
		M3UITechCenter.UpdateWorkingIcon();
		M3UIMicro.StatsUpdateMicro_now(4);		// Resource
	}

	void M3UI_onInfeedOutHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		M3UITechCenter SUnit = M3UI2DParent.Find<M3UITechCenter>();
		// Clicks are ignored when the tech center is not open or sits behind another frame.
		if(null == SUnit || SUnit.DepthInBackground) {
			return;
		}
		SUnit.UpdateInfeedOut();
	}

	public void SetBuiltinCtrl(bool inst)
	{
	}

	public void ToUpdownFader()
	{}

	public void M3UI_DOInfeedOut()
	{
		float DEFSTENSION_X = M3UI2DParent.MANUAL_WIDTH_n * 1f;

		// Registers InfeedOut_dis to run when the slide finishes, so the panel is deactivated only
		// after it has left the screen.
		SSlider.SetOnFinished(InfeedOut_dis, true);
		M3CC_LABEL.SlideInfeedOut(SSlider, DEFSTENSION_X);
	}

	void InfeedOut_dis() {
		NGUITools.SetActive(gameObject, false);
	}

	public void M3UI_DOInfeedTo()
	{
		// The panel is activated before sliding so the slide-in animation is visible.
		NGUITools.SetActive(gameObject, true);

		float DEFSTENSION_X = M3UI2DParent.MANUAL_WIDTH_n * 1f;
		
		M3CC_LABEL.SlideInfeedTo(SSlider, DEFSTENSION_X);
	}

	public void M3UI_DOInfeedOut_now()
	{
		float DEFSTENSION_X = M3UI2DParent.MANUAL_WIDTH_n * 1f;

		// Places the slider at the off-screen offset with no animation, then hides the panel at
		// once.
		SSlider.slide2 = new Vector3(DEFSTENSION_X, 0.0f, 0.0f);

		NGUITools.SetActive(gameObject, false);
	}
}
