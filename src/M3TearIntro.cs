/*
 * Popup that shows a block of text inside a border sized to fit it. Build takes the localized name
 * of index entry 21, fills in the daily and weekly reset values and passes the text to ToBuild.
 * ToBuild turns each '|' into a line break and resizes the border. M3UI_GotoIntro_px opens the
 * frame with any text, and tapping TeCol scales and fades it out before dismissing it.
 */
using UnityEngine;
using System;

public class M3TearIntro : M3UI2DFrame {
	// unity script member reference
	public UILabel desc1;
	public GameObject Intro;
	public GameObject borderTop;
	public GameObject GE;
	public GameObject MaskGE;
	public GameObject TeCol;
	private TabScaler SScaler = new TabScaler();
	private Vector3 BasePos = Vector3.zero;
	// Unity framework
	void Awake() {
		Init ();
	}
	// member function
	private void Init() {
		SFader_s.Init (MaskGE);
		SScaler.Init(GE);
		InitTabBiaoTi();
		UIEventListener.Get (TeCol).onClick = M3UI_onCloseGUI;
	}
	private void InitTabBiaoTi() {
		M3CC_LABEL.SetTeLabelScale(desc1, M3CC_LABEL.FONT_DESC_002);
	}
	private void M3UI_onCloseGUI(GameObject go) {
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(this.DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	public void Build() {
		int m_weektiptail = 21;
		if (mb_gamelvl_sp.gamelvl_index_map.ContainsKey(m_weektiptail)) {
			mb_gamelvl_index _one_week_tip = mb_gamelvl_sp.gamelvl_index_map[m_weektiptail];
			string lan_info = mb.GetLangByTag(_one_week_tip.szName);
			if (m_weektiptail == 21) {
				int wday = 0;
				int wweek = 0;
				// Both values are filled by reference and become placeholders {0} and {1} of the
				// localized text.
				xd_gameware.GetDailyResetTick(ref wday, ref wweek);
				lan_info = string.Format(lan_info, wday, wweek);
			}
			this.ToBuild(lan_info);
		}
	}
	public void ToBuild(string szStr) {
		// Each '|' becomes a line break, so "a|b|c" shows as three lines; text without '|' is kept
		// unchanged.
		string[] T = szStr.Split('|');
		if (T.Length < 1) {
			desc1.text = szStr;
		}
		else {
			string val = T[0];
			int n = T.Length;
			for (int i = 1; i < n; i++) {
				val += "\n";
				val += T[i];
			}
			desc1.text = val;
		}
		ToSetBoundsBorder();
	}
	private void ToSetBoundsBorder() {
		Transform tf = desc1.transform;
		Vector3 pos = tf.localPosition;
		Bounds boderSize = NGUIMath.CalculateRelativeWidgetBounds(tf);
		Vector3 scale = tf.localScale;
		boderSize.min = Vector3.Scale(boderSize.min, scale);
		boderSize.max = Vector3.Scale(boderSize.max, scale);
		// Border height is desc1's offset plus its scaled text height plus a 50 margin. For
		// example, a label at y -40 with 100-high text gives 190, and the header is then raised by
		// 95.
		pos += new Vector3(0.0f, -boderSize.size.y - 50.0f, 0.0f);
		float SizeY = Mathf.Abs(pos.y);
		Transform tfBorder = borderTop.transform;
		Vector3 scaleBorder = tfBorder.localScale;
		scaleBorder.y = SizeY;
		tfBorder.localScale = scaleBorder;
		tfBorder = this.Intro.transform;
		Vector3 posIntro = Vector3.zero;
		posIntro.y = SizeY * 0.5f;
		tfBorder.localPosition = posIntro;
	}
	public void M3UI_DOUpdateFader() {
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler() {
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	public static void M3UI_GotoIntro_px(string szPrompt, float DEPTH) {
		M3TearIntro ui_comm = M3UI2DParent.GetOrCreateFrame<M3TearIntro>();
		if (ui_comm == null) {
			return;
		}
		M3GameTe.TouchProtect(true);
		// Touch is blocked while the popup opens, and the callbacks are registered before ToBuild
		// and Popup.
		ui_comm.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		ui_comm.AddOnFinished(ui_comm.M3UI_DOUpdateFader, true);
		ui_comm.AddOnFinished(ui_comm.M3UI_DOUpdateScaler, true);
		ui_comm.ToBuild(szPrompt);
		ui_comm.Popup(DEPTH);
	}
}
