/*
 * Storyline screen with a map of chapter nodes placed from a position table and a row of seven
 * buff icons whose atlas shows whether each buff is unlocked by stars earned. Awake builds the
 * icons and nodes. Build binds nodes to chapter ids, records them in a static id-to-node map and
 * refreshes the icons. The static GUIDE_ helpers and UpdateChaptStar_now reach the open frame
 * through M3UI2DParent.Find and do nothing, or return an empty array, when it is not open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Creates one M3Chapter per entry of the position table under root. The shared gray material is
/// loaded here and cleared in M3Storyline.OnDestroy.
/// </summary>
[Serializable]
public class ChapterList {
	public Transform root;
	public GameObject prefab;
	public static Material grayMaterial;
	private M3Chapter[] STab = new M3Chapter[0];
	/// <summary>
	/// Built-in node positions, kept when the asset is missing or has another count; the last four
	/// entries are the same point.
	/// </summary>
	private static Vector3[] SDefinitions = new Vector3[16] {
		new Vector3(70.0f, 110.0f, 0.0f),
		new Vector3(140.0f, 10.0f, 0.0f),
		new Vector3(80.0f, -100.0f, 0.0f),
		new Vector3(195.0f, -185.0f, 0.0f), 
		new Vector3(315.0f, -164.0f, 0.0f), 
		new Vector3(304.0f, -54.0f, 0.0f), 
		new Vector3(368.0f, 60.0f, 0.0f), 
		new Vector3(525.0f, 120.0f, 0.0f), 
		new Vector3(568.0f, -22.0f, 0.0f), 
		new Vector3(657.0f, -140.0f, 0.0f), 
		new Vector3(882.0f, -110.0f, 0.0f), 
		new Vector3(774.0f, 27.0f, 0.0f), 
		new Vector3(900.0f, 168.0f, 0.0f), 
		new Vector3(900.0f, 168.0f, 0.0f), 
		new Vector3(900.0f, 168.0f, 0.0f), 
		new Vector3(900.0f, 168.0f, 0.0f), 
	};
	/// <summary>
	/// Editor path of the asset that InitFromAsset loads through Resources by its path relative to
	/// the Resources folder.
	/// </summary>
	public static string AssetbundlePath {
		get {
			return "Assets/Resources/mb/-pve-story-position.asset";
		}
	}
	private static bool InitFromAsset() {
		string path = "mb/-pve-story-position";
		PositionHolder ph = Resources.Load<PositionHolder>(path);
		if (ph == null) {
			return false;
		}
		int len = ph.content.Length;
		// The asset's positions replace the table only when they have the same count (16);
		// otherwise the built-in table stays and false is returned.
		bool ret = (SDefinitions.Length == len);
		if (ret) {
			// copy data
			SDefinitions = ph.content;
		}
		Resources.UnloadAsset(ph);
		return ret;
	}
	public void Init() {
		grayMaterial = (Material)Resources.Load("Mats&Textures/storyGray material");
		// The result is ignored because either table gives the same number of nodes.
		InitFromAsset();
		int len = SDefinitions.Length;
		STab = new M3Chapter[len];
		for (int i = 0; i < len; i++) {
			GameObject ins = NGUITools.AddChild(this.root.gameObject, prefab);
			ins.name = "M3Chapter-" + i.ToString("D3");
			Transform tf = ins.transform;
			tf.localPosition = SDefinitions[i];
			M3Chapter Cur = ins.GetComponent<M3Chapter>();
			Cur.Init();
			STab[i] = Cur;
		}
	}
	public M3Chapter[] GetTab() {
		return STab;
	}
}

public class M3Storyline : M3UI2DFrame {
	public GameObject closeButton;
	public GameObject BuffRoot;
	public ChapterList TeSects;
	public UIAtlas BuffIcon1;
	public UIAtlas BuffIconDis;
	/// <summary>
	/// One sprite per buff icon, in the order of M3CC_BUFF_gamelvl.BuffIDs.
	/// </summary>
	private UISprite[] STabBuffIcon = new UISprite[7];
	/// <summary>
	/// Chapter id to M3Chapter node. Build fills it, UpdateChaptStar_now reads it, and OnDestroy
	/// clears it.
	/// </summary>
	private static Hashtable s_TeSectMap = new Hashtable();
	/// <summary>
	/// Fallback sprite names for icons whose buff has no 16-star table entry.
	/// </summary>
	private static string[] StrBufSprite = new string[7] {
		"Checkpoint_buff_metal_up",
		"Checkpoint_buff_oil_up",
		"Checkpoint_buff_silicon_up",
		"Checkpoint_buff_uranium_up",
		"Checkpoint_buff_gold_up",
		"Checkpoint_buff_damage_plus",
		"Checkpoint_buff_damage_reduce",
	};
	public static bool hadFirstUpdateStar = false;
	// Unity framework
	void Awake() {
		Init();
	}
	private void Init() {
		InitTabBuffIcon();
		TeSects.Init();
		SFader_s.InitTk2dSprite(this.gameObject);
		InitGUIButton();
	}
	void OnDestroy() {
		// Static state outlives the frame, so the map and the shared material are released here.
		s_TeSectMap.Clear();
		ChapterList.grayMaterial = null;
	}
	private void InitGUIButton() {
		UIEventListener.Get(closeButton).onClick = M3UI_onCloseHandler;
	}
	public static void GUIDE_GotoStoryClose() {
		M3Storyline Frame = M3UI2DParent.Find<M3Storyline>();
		if (Frame == null) {
			return;
		}
		Frame.M3UI_onCloseHandler(Frame.closeButton);
	}
	private void InitTabBuffIcon() {
		float dx = 41.0f;
		GameObject prefab = M3CC_LABEL.LoadUI("preload/IconBUFF");
		// Icons are placed 41 units apart. Each one gets a BuffIconID holding its buff id so the
		// click handler knows which buff to show.
		for (int i = 0; i < 7; i++) {
			GameObject ins = NGUITools.AddChild(this.BuffRoot, prefab);
			ins.name = "Buff-" + i.ToString("D2");
			Transform tfCur = ins.transform;
			tfCur.localPosition = new Vector3(i * dx, 0.0f, 0.0f);
			UISprite SI = ins.GetComponentInChildren<UISprite>();
			STabBuffIcon[i] = SI;
			BuffIconID Cur = ins.AddComponent<BuffIconID>();
			Cur.id = M3CC_BUFF_gamelvl.BuffIDs[i];
			UIEventListener.Get(ins).onClick = M3UI_onClickBUFF;
		}
	}
	private void M3UI_onClickBUFF(GameObject go) {
		M3CC_LABEL.PlayButtonSound();
		M3GamelvlBuffIntro ui_comm = M3UI2DParent.GetOrCreateFrame<M3GamelvlBuffIntro>();
		if (ui_comm == null) {
			return;
		}
		M3GameTe.TouchProtect(true);
		ui_comm.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		ui_comm.AddOnFinished(ui_comm.M3UI_DOUpdateFader, true);
		ui_comm.AddOnFinished(ui_comm.M3UI_DOUpdateScaler, true);
		BuffIconID SI = go.GetComponent<BuffIconID>();
		// The popup's level is the number of full 16-star tiers; for example, 40 stars gives 2.
		int nStars = StoryData.GetChapterStar_Count(SI.id);
		int level = nStars / 16;
		ui_comm.ToBuild(SI.id, level);
		float depth = M3UI2DParent.GetNearDEPTH<M3Storyline>(M3UI2DParent.DEPTH_TOP3);
		ui_comm.Popup(depth);
	}
	public void Build() {
		// Chapters are paired with nodes in the order the index map yields its values. Only the
		// smaller count is bound, and any extra nodes are left as they are.
		List<mb_gamelvl_index> TeGamelvl = new List<mb_gamelvl_index>(mb_gamelvl_sp.gamelvl_index_map.Values);
		M3Chapter[] TeSect = TeSects.GetTab();
		int nCount = TeSect.Length;
		int m = Mathf.Min(nCount, TeGamelvl.Count);
		s_TeSectMap.Clear();
		for (int i = 0; i < m; i++) {
			M3Chapter Cur = TeSect[i];
			SetChapterImgCtrl(Cur, true);
			mb_gamelvl_index maped = TeGamelvl[i];
			Cur.AutoID = maped.nID;
			Cur.ToBuild();
			// Hashtable.Add throws on a duplicate key, so each nID must be unique.
			s_TeSectMap.Add(maped.nID, Cur);
		}
		M3UI_UpdateBuffState_now();
		M3CC_CHECKPOINT.CHECKPOINT_STShip_Clear();
	}
	public void M3UI_DOUpdateFadeTo() {
		SFader_s.SetOnFinished(M3GameTe.DOIdleOn, true);
		SFader_s.AddOnFinished(GuideGamelvl.AckOnGuideGamelvlEvent, true);
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_UpdateBuffState_now() {
		int nCount = M3CC_BUFF_gamelvl.BuffIDs.Length;
		for (int i = 0; i < nCount; i++) {
			int id = M3CC_BUFF_gamelvl.BuffIDs[i];
			int nStars = StoryData.GetChapterStar_Count(id);
			// Stars are rounded down to a tier: below 16 becomes 0, 16 to 31 becomes 16, 32 to 47
			// becomes 32, and 48 or more is kept as is.
			if (nStars < 16) {
				nStars = 0;
			}
			else if (nStars < 32) {
				nStars = 16;
			}
			else if (nStars < 48) {
				nStars = 32;
			}
			UISprite Cur = STabBuffIcon[i];
			int key = mb.PosAndIDToU16(id, 16);
			// The sprite always comes from the buff's 16-star entry. The enabled atlas is used
			// only if an entry exists for the earned tier; for example, 20 stars checks tier 16,
			// and under 16 checks tier 0.
			if (mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(key)) {
				mb_gamelvl_buff _buff_lvl = mb_gamelvl_sp.gamelvl_buff_map[key];
				int maped_key = mb.PosAndIDToU16(id, nStars);
				bool ret = mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(maped_key);
				if (ret) {
					Cur.atlas = BuffIcon1;
					Cur.spriteName = _buff_lvl.szIconAddr;
				}
				else {
					Cur.atlas = BuffIconDis;
					Cur.spriteName = _buff_lvl.szIconAddr;
				}
			}
			else {
				// If the buff has no 16-star entry, the icon gets the disabled atlas and the
				// fallback sprite name.
				Cur.atlas = BuffIconDis;
				Cur.spriteName = StrBufSprite[i];
			}
		}
	}
	public void SetChapterImgCtrl(M3Chapter s, bool b) {
		NGUITools.SetActive(s.gameObject, b);
	}
	private void M3UI_onCloseHandler(GameObject go) {
		M3CC_LABEL.PlayCloseSound();
		M3CC_CHECKPOINT.CHECKPOINT_STShip_Clear();
		M3GameTe.DOIdleDone();
		M3GameTe.TouchProtect(true);
		// Touch stays blocked during the fade-out. When it ends, touch is restored, the frame is
		// dismissed and the guide step is saved, in that order.
		SFader_s.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SFader_s.AddOnFinished(this.DismissPanel, true);
		SFader_s.AddOnFinished(SaveGuideOnFadeOut, true);
		this.FrameOnDismissed();
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}	
	private static void SaveGuideOnFadeOut() {
		int guide_type = 1160 + 1;
		M3TaskGoto.SaveNewbieGuide(guide_type);
		M3GiftShake.StatsUpdateTaskGoto();
	}
	public static void GUIDE_GotoClick_1stStage() {
		M3Storyline Frame = M3UI2DParent.Find<M3Storyline>();
		if (Frame == null) {
			return;
		}	
		M3Chapter[] TeSect = Frame.TeSects.GetTab();
		M3Chapter Cur = TeSect[0];
		Cur.GUIDE_DOGotoChapter();
	}
	/// <summary>
	/// Returns the first chapter node's position within its parents, rounded up and offset by xRel
	/// and yRel; for example, x 12.3 with xRel 5 gives 18.
	/// </summary>
	public static int[] GUIDE_GotoStoryline_1st(int xRel, int yRel) {
		M3Storyline Frame = M3UI2DParent.Find<M3Storyline>();
		if (Frame == null) {
			return new int[0];
		}
		M3Chapter[] TeSect = Frame.TeSects.GetTab();
		M3Chapter Cur = TeSect[0];
		Vector3 POS = GuideData.LocalInParents(Cur.gameObject);
		int[] P = new int[2];
		P[0] = xRel + Mathf.CeilToInt(POS.x);
		P[1] = yRel + Mathf.CeilToInt(POS.y);
		return P;
	}
	public static int[] GUIDE_GotoStorylineCloseBtn(int xRel, int yRel) {
		M3Storyline Frame = M3UI2DParent.Find<M3Storyline>();
		if (Frame == null) {
			return new int[0];
		}
		Vector3 POS = GuideData.LocalInParents(Frame.closeButton);
		int[] P = new int[2];
		P[0] = xRel + Mathf.CeilToInt(POS.x);
		P[1] = yRel + Mathf.CeilToInt(POS.y);
		return P;
	}
	/// <summary>
	/// Same as above for the first buff icon, with no offset.
	/// </summary>
	public static int[] GUIDE_GotoBuffID_1st() {
		M3Storyline Frame = M3UI2DParent.Find<M3Storyline>();
		if (Frame == null) {
			return new int[0];
		}
		UISprite Cur = Frame.STabBuffIcon[0];
		Vector3 POS = GuideData.LocalInParents(Cur.gameObject);
		
		int[] P = new int[2];
		P[0] = Mathf.CeilToInt(POS.x);
		P[1] = Mathf.CeilToInt(POS.y);
		return P;
	}
	/// <summary>
	/// Tags each buff icon object with its buff id for M3UI_onClickBUFF.
	/// </summary>
	[Serializable]
	class BuffIconID : MonoBehaviour {
		public int id;
	}
	/// <summary>
	/// Refreshes the star count of node gID and rebuilds the node with the next id; ids missing
	/// from the map are skipped.
	/// </summary>
	public static void UpdateChaptStar_now(int gID) {
		M3Storyline Frame = M3UI2DParent.Find<M3Storyline>();
		if (Frame == null) {
			return;
		}
		int nextID = gID + 1;
		if (s_TeSectMap.ContainsKey(gID)) {
			M3Chapter CurID = (M3Chapter)s_TeSectMap[gID];
			CurID.ToSetStarNum_now();
		}
		if (s_TeSectMap.ContainsKey(nextID)) {
			M3Chapter NexID = (M3Chapter)s_TeSectMap[nextID];
			NexID.ToBuild();
		}
	}
	public static void ReConnUpdateState() {
		hadFirstUpdateStar = false;
	}
}
