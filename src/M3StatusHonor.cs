/*
 * Shows the honor level, a progress bar toward the next level and an info button that opens
 * M3HonorIntro. Init wires the buttons and font scales, and must run before ToBuild. ToBuild
 * switches between a progress view and a red max-level message, depending on whether honor_map has
 * a level after the current one.
 */
using UnityEngine;

public class M3StatusHonor : MonoBehaviour
{
	public UISprite img;
	
	public UILabel biaoTi;
	public UISlider exp;
	public UILabel teExpNum;
	public UILabel biaoTiMax;
	
	public GameObject UpButton;
	
	public GameObject infoButton;

	public void Init()
	{
		UIEventListener.Get(UpButton).onClick = M3UI_onUpButtonHandler;
		UIEventListener.Get(infoButton).onClick = M3UI_onInfoHandler;

		M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_003);
		M3CC_LABEL.SetTeLabelScale(teExpNum, M3CC_LABEL.FONT_MEMO_007);
		M3CC_LABEL.SetTeLabelScale(biaoTiMax, M3CC_LABEL.FONT_DESC_003);
	}
		
	public void ToBuild()
	{
		string str = mb.GetLangByTag("honorLevel");
		biaoTi.text = string.Format(str, ChaID.sData.byHonorLevel10);
		
		int JJDlevel = ChaID.sData.byHonorLevel10;
		
		// The level after the current one decides whether progress is shown at all.
		int pow = 1 + JJDlevel;
		
		if (mb.honor_map.ContainsKey(pow)) {
			mb_honor info = mb.honor_map[JJDlevel];
			// Progress is current honor over the entry's nHonor: 300 of 1200 fills a quarter and
			// reads "300/1200".
			exp.sliderValue = (float)ChaID.sData.wHonor11/(float)info.nHonor;
			teExpNum.text = string.Format("{0}/{1}", ChaID.sData.wHonor11, info.nHonor);
			
			M3CC_LABEL.SetButtonIcon(exp.gameObject, true);
			M3CC_LABEL.SetImageButtonInst(UpButton, true);
			M3CC_LABEL.SetTeLabelInst(biaoTiMax, false);
		}
		else {
			M3CC_LABEL.SetTeLabelInst(biaoTiMax, true);
			string str1 = mb.GetLangByTag("reputation_scene_max_level");
			// Encoding is enabled so the NGUI color tags render as red rather than as literal
			// text.
			biaoTiMax.supportEncoding = true;
			biaoTiMax.text = string.Format("[FF0000]{0}[-]", str1);
			
			M3CC_LABEL.SetImageButtonInst(UpButton, false);
			M3CC_LABEL.SetButtonIcon(exp.gameObject, false);
		}
	}
	
	void M3UI_onUpButtonHandler(GameObject go)
	{
		// The up button only plays the button sound.
		M3CC_LABEL.PlayButtonSound();
	}
	
	void M3UI_onInfoHandler(GameObject go)
	{
		M3CC_LABEL.PlayButtonSound();
		
		var frame = M3UI2DParent.GetOrCreateFrame<M3HonorIntro>();
		if (frame == null) {
			return;
		}
		
		// Touches are blocked until the popup's first finish callback releases them, and the fade
		// and scale openings run after that.
		M3GameTe.TouchProtect(true);
		frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);
		frame.AddOnFinished(frame.M3UI_DOUpdateScaler, true);

		float z = M3UI2DParent.GetNearDEPTH<M3UIPlayer>(M3UI2DParent.DEPTH_TOP3);
		frame.Popup(z);
	}
}
