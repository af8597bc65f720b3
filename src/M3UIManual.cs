/*
 * Builds the FAQ window. It loads a board, an icon atlas and eight tab items, fills the tabs from
 * faq_map, and shows a tab's text on the right when that tab is toggled. Ids of 100 and above are
 * kept out of the tabs, and entry 100 instead drives an optional forum link. Build shows the
 * window with the first tab selected, and the close button slides the window out and dismisses it.
 */
using UnityEngine;
using System.Collections;

public class M3UIManual : M3UI2DFrame {
	const int k_ID_KINGSWAR = 4;
	public const int k_ID_COMMIT_US = 101;
	public const int k_ID_BBS = 100;
	public const int k_MANUAL_MAX = 8;
	public M3SV_cr LeftSV;
	M3UIScrollObjects LeftScroll;
	public M3SV_cr RightSV;
	M3UIScrollObjects RightScroll;
	public GameObject bbsGE;
	public UILabel biaoTiBBS;
	public UILabel biaoTiDes;
	public GameObject TeCol;                    
	M3ManualItem[] STabManual = new M3ManualItem[k_MANUAL_MAX];
	M3UIBoard boardUI;
	public GameObject GE;
	IconAtlasList STabAtlas;

	void Awake () { Init (); }
	/// <summary>
	/// Order matters here: the board must exist before its title is set, the atlas before the items
	/// are bound to it, and the items before InitTabFAQ fills them.
	/// </summary>
	void Init() {
		InitTabBoard ();
		InitTabAtlas ();
		InitTabBiaoTi ();
		InitManualItem ();

		LeftSV.Init (42);
		LeftScroll = LeftSV.root.GetComponent<M3UIScrollObjects> ();
		LeftScroll.Init ();
		RightSV.Init (43);
		RightScroll = RightSV.root.GetComponent<M3UIScrollObjects> ();
		RightScroll.Init ();
		SSlide_s.Init (GE);
		InitTabFAQ ();
	}
	void InitManualItem() {
		var inst = M3CC_LABEL.LoadUI("preload/ManualItem");
		if (inst == null) { return; }
		var DisX = -52f;
		var gTrans = LeftSV.root.gameObject;
		for (int i=0; i<k_MANUAL_MAX; i++) {
			var gAux = NGUITools.AddChild(gTrans, inst);
			gAux.name = "Manual-" + i.ToString ("D2");
			var gAuxT = gAux.transform;
			// Items are stacked downward 52 units apart, so item 3 sits at y = -156.
			gAuxT.localPosition = new Vector3 (0, i * DisX, 0);
			var gAuxC = gAux.GetComponent<M3ManualItem> ();
			gAuxC.Bind (STabAtlas);
			gAuxC.Init ();
			STabManual [i] = gAuxC;
		}
	}
	void InitTabFAQ() {
		// Collects every FAQ id, then drops those at or above k_ID_BBS. With keys 1, 2, 4, 100 and
		// 101, the tabs get 1, 2 and 4 in the order the map yields its keys.
		var arr_0 = new System.Collections.ArrayList (mb.faq_map.Keys);
		var arr_cs = new System.Collections.ArrayList();
		int	count = arr_0.Count;
		for (int i=0; i<count; i++) {
			int ID_id = (int)arr_0 [i];
			if (ID_id >= k_ID_BBS) { arr_cs.Add (ID_id); }
		}
		M3Debuger.Log ("FAQ Count:{0}", count);
		count = arr_cs.Count;
		for (int i=0; i<count; i++) {
			int ID_id = (int)arr_cs [i];
			if (arr_0.Contains (ID_id)) { arr_0.Remove (ID_id); }
		}
		// Only the first eight remaining ids get a tab. With three ids, items 0 to 2 are built and
		// the second loop hides items 3 to 7.
		int stageMax = Mathf.Min (k_MANUAL_MAX, arr_0.Count);
		int j = 0;
		for (j = 0; j < stageMax; j++) {
			M3ManualItem terMi = STabManual [j];
			terMi.Build ((int)arr_0[j]);
			M3ManualItem.SetManualItem (terMi, true);
		}
		for (; j<k_MANUAL_MAX; j++) {
			M3ManualItem terMi = STabManual [j];
			M3ManualItem.SetManualItem (terMi, false);
		}
		UIEventListener.Get (TeCol).onClick = M3UI_onLinkToBBS;
	}
	void InitTabAtlas() {
		var instAtlas = M3CC_LABEL.LoadUI ("Icon/MicroIconAtlas");
		if (instAtlas == null) { return; }
		var gAtlas = NGUITools.AddChild(gameObject, instAtlas);
		STabAtlas = gAtlas.GetComponent<IconAtlasList> ();
	}
	void InitTabBoard() {
		var inst = M3CC_LABEL.LoadUI("board/M3UIBoard");
		if (inst == null) {	return; }
		var gAux = NGUITools.AddChild(gameObject, inst);
		boardUI = gAux.GetComponent<M3UIBoard>();
		UIEventListener.Get (boardUI.closeButton).onClick = M3UI_onCloseGUI;
	}
	void InitTabBiaoTi() {
		if (boardUI == null) { return; }
		boardUI.biaoTi.text = mb.GetLangByTag ("FAQ");
		M3CC_LABEL.SetTeLabelScale (boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
		M3CC_LABEL.SetTeLabelScale (biaoTiDes, M3CC_LABEL.FONT_FAQ_LOC);
		M3CC_LABEL.SetTeLabelScale (biaoTiBBS, M3CC_LABEL.FONT_FAQ_LOC);

		M3CC_LABEL.SetButtonIcon (bbsGE, false);
	}
	void M3UI_onCloseGUI(GameObject go) {
		M3CC_LABEL.PlayButtonSound ();
        FrameOnDismissed();
		M3GameTe.TouchProtect (true);
		// Touch is blocked while the panel slides out; when the slide ends, the panel is dismissed
		// and the block is lifted.
		SSlide_s.SetOnFinished (DismissPanel, true);
		SSlide_s.AddOnFinished (M3GameTe.TouchProtect_dis, true);
		M3UI2DFrame.FrameSlideOut (SSlide_s);
	}
	public void Build() {
		M3ManualItem terMi = STabManual [0];
		// Activate does nothing unless the first tab is already checked.
		terMi.Activate ();
		if (RightScroll != null) { RightScroll.ResetPosition (false); }

		int nBBSLinkCnd = (int)xd_gameware.GetCmndef (806);
		// The forum line shows only when command value 806 is 1 and faq_map has an entry for
		// k_ID_BBS; in every other case its button is hidden.
		if (nBBSLinkCnd == 1) {
			if (mb.faq_map.ContainsKey (k_ID_BBS)) {
				mb_faq lteb = mb.faq_map [k_ID_BBS];
				var noteH = mb.GetLangByTag ("BBS");
				biaoTiBBS.text = string.Format ("{0} {1}", noteH, lteb.faq);;
				M3CC_LABEL.SetButtonIcon (bbsGE, true);
			} else {
				M3CC_LABEL.SetButtonIcon (bbsGE, false);
			}
		} else {
			M3CC_LABEL.SetButtonIcon (bbsGE, false);
		}
	}
	public void M3UI_GotoKingsWarDes() {
		int itemCount = STabManual.Length;
		for (int i=0; i<itemCount; i++) {
			var terMi = STabManual [i];
			// Checks the first tab that holds FAQ id 4; if no tab has it, nothing changes.
			if (terMi.FAQID == k_ID_KINGSWAR) {
				terMi.SetChecked ();
				break;
			}
		}
	}
	void ToBuildDes(int gID) {
		bool inst = false;
		if (mb.faq_map.ContainsKey (gID)) {
			mb_faq lteb = mb.faq_map [gID];
			LoadDes (lteb.faq);
			inst = true;
		}
		M3CC_LABEL.SetTeLabelInst (biaoTiDes, inst);
	}
	void LoadDes(string des) {
		biaoTiDes.text = string.Empty;
		// Each '|' in the stored text becomes a line break, so "a|b" shows as two lines.
		string[] desList = des.Split ('|');
		if (desList.Length < 1) { return; }

		var venFirst = desList [0];
		for (int i=1, lineCount = desList.Length; i<lineCount; i++) {
			venFirst = venFirst + "\n";
			venFirst = venFirst + desList [i];
		}
		biaoTiDes.text = venFirst;
	}
	void ToSetTop() {
		if (RightScroll == null) { return; }
		RightScroll.ResetPosition (false);
	}
	public static void M3UI_DOToggleDes(int gID) {
		// Called from the tabs' toggle handler. It returns quietly when no manual window is open;
		// otherwise it scrolls the text to the top before replacing it.
		var gObject = M3UI2DParent.Find<M3UIManual> ();
		if (gObject == null) { return; }
		gObject.ToSetTop ();
		gObject.ToBuildDes (gID);
	}
	void M3UI_onLinkToBBS(GameObject go) {
		M3CC_LABEL.PlayButtonSound ();
		if (mb.faq_map.ContainsKey (k_ID_BBS)) {
			mb_faq lteb = mb.faq_map [k_ID_BBS];
			// The szIconAddr field of entry 100 holds the link target here, and it is passed on
			// inside a "url" command string.
			string url = string.Format ("url {0}", lteb.szIconAddr);
			xd_gameware.doStrCmd (url);
		}
	}
}
