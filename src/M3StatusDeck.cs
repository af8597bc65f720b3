/*
 * Shows the player's deck amount as a slider and a text with a countdown, and opens a description
 * popup from the info button. Init looks up the child widgets by path and must run before ToBuild
 * or SetOnSticker. ToBuild reads the current and maximum values from ChaID.sData and the end time
 * from M3GameTe.DeckEndTimeSecs.
 */
using UnityEngine;

public class M3StatusDeck : MonoBehaviour
{
	public GameObject proDeck;

	UISlider deckHP;
	UILabel deckNum;

	GameObject rowBorder;
	GameObject infoBtn;

	public void Init()
	{	
		InitTabBiaoTi();
	}
	
	void InitTabBiaoTi()
	{
		rowBorder = M3CC_LABEL.FindCall_objX(this.gameObject, "Icon/deck");

		GameObject proDeckC = M3CC_LABEL.FindCall_objX(proDeck, "Slider");
		deckHP = proDeckC.GetComponent<UISlider>();
		deckNum = M3CC_LABEL.FindCall_labelX(proDeckC, "Label");

		infoBtn = M3CC_LABEL.FindCall_objX(proDeck, "infoButton");
		UIEventListener.Get(infoBtn).onClick = M3UI_onInfoButtonGUI;
	}
	
	public void ToBuild()
	{
		int now = xd_gameware.GetCurTime();
		int ori = ChaID.sData.wDeckRT120;
		int max = ChaID.sData.wDeck119;
		// Fill ratio of current over maximum: 3 of 10 gives 0.3.
		float f = System.Convert.ToSingle(ori)/System.Convert.ToSingle(max);
		deckHP.sliderValue = f;

		// Remaining seconds are clamped at zero once the end time has passed.
		int dec = Mathf.Max(0, M3GameTe.DeckEndTimeSecs - now);
		string str = StringTime.getStringFromSecs(dec);

		// When the deck is full, no countdown is shown.
		if (ori >= max) {
			deckNum.text = string.Format("{0}/{1}", ori, max);
		}
		else {
			string amend = "{0}/{1}({2})";
			// Shown red with NGUI color tags when the deck is empty, for example "0/10(time)".
			if (ori == 0) {
				amend = "[FF0000]{0}/{1}({2})[-]";
			}
			
			deckNum.text = string.Format(amend, ori, max, str);
		}
	}

	void M3UI_onInfoButtonGUI(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();

		int BUILDID = 14;
		
		const int POS = 1;
		// Building ID and position are combined into the key used by BuildData.s_BuildingMap.
		int d0 = mb.PosAndIDToU16(BUILDID, POS);

		// Stays 0 when no such building exists, and that level is then looked up in deck_map.
		int level = 0;
		var BMap = BuildData.s_BuildingMap;
		if (BMap.ContainsKey(d0) == true) {
			Build bd = BMap[d0];
			level = bd.byLevel3;
		} 
		
		var InfoMap = mb.build_app_map;
		if (InfoMap.ContainsKey(BUILDID) == true) {
			mb_build_app info = InfoMap[BUILDID];		
			string str = mb.GetLangByTag(info.szDesc);

			float frontDepth = M3UI2DParent.GetNearDEPTH<M3UIPlayer>(M3UI2DParent.DEPTH_TOP2);

			// The popup opens only when both the building description and the deck entry for this
			// level exist; otherwise the tap only plays the sound.
			if (mb_deck_sp.deck_map.ContainsKey(level) == true) {
				mb_deck deck = mb_deck_sp.deck_map[level];

				string content = string.Format(str, deck.deckVal);
				
				M3TearIntro.M3UI_GotoIntro_px(content, frontDepth);
			}
		}
	}
	
	public void SetOnSticker(float s1)
	{
		Transform rowTrans = rowBorder.transform;
		Vector3 rowScale = rowTrans.localScale;

		int xxxx1 = Mathf.FloorToInt(162f * s1);
		rowScale.x = (xxxx1 & ~0x1);
		rowTrans.localScale = rowScale;
		
		TabSticker[] list = GetComponentsInChildren<TabSticker>();
		for (int i = 0, imax = list.Length; i < imax; ++i) {
			list[i].DoSticker();
		}
	}
}
