/*
 * Popup that explains one chapter buff. A header shows the icon, name and current level, and below
 * it three M3GamelvlBuffDesc panels for the 16, 32 and 48 star tiers are stacked with separators,
 * inside a border stretched to fit. Awake prepares the scaler, fader, header widgets and panels;
 * ToBuild fills and lays them out. Tapping TeCol scales and fades the popup out before dismissing
 * it, and M3Storyline chains the M3UI_DOUpdate methods as finish callbacks when opening it.
 */
using UnityEngine;

public class M3GamelvlBuffIntro : M3UI2DFrame {
	private UILabel namedLabel;
	private UILabel descLevel;
	private UISprite BuffIcon;
	private UISprite Split1;
	private UISprite Split2;
	private UISprite Split3;
	public GameObject RootDes;
	public GameObject Intro;
	public GameObject borderTop;
	public GameObject BuffIntro;
	public GameObject MaskGE;
	public GameObject TeCol;
	/// <summary>
	/// One panel per star tier; entries stay null if the preloaded prefab fails to load.
	/// </summary>
	private M3GamelvlBuffDesc[] BuffDes = new M3GamelvlBuffDesc[3];
	private TabScaler SScaler = new TabScaler();
	private Vector3 BasePos = Vector3.zero;
	// Unity framework
	void Awake() {
		Init ();
	}
	// member function
	private void Init() {
		SScaler.Init(BuffIntro);
		SFader_s.Init (MaskGE);
		InitTabBiaoTi();
		InitBuffDescList();
		UIEventListener.Get (TeCol).onClick = M3UI_onCloseGUI;
	}
	private void InitTabBiaoTi() {
		namedLabel = (UILabel)M3CC_LABEL.FindCall_labelX(Intro, "namedLabel");
		descLevel = (UILabel)M3CC_LABEL.FindCall_labelX(Intro, "desc1");
		BuffIcon = (UISprite)M3CC_LABEL.FindCall_imgX(Intro, "BuffIcon");
		Split1 = (UISprite)M3CC_LABEL.FindCall_imgX(Intro, "sSplit");
		Split2 = (UISprite)M3CC_LABEL.FindCall_imgX(RootDes, "sSplit1");
		Split3 = (UISprite)M3CC_LABEL.FindCall_imgX(RootDes, "sSplit2");
	}
	private void InitBuffDescList() {
		GameObject prefab = M3CC_LABEL.LoadUI("preload/M3GamelvlBuffDesc");
		if (prefab == null) {
			return;
		}
		for (int i = 0; i < 3; i++) {
			GameObject ins = NGUITools.AddChild(RootDes, prefab);
			ins.name = "GamelvlBuffDesc" + i.ToString("D2");
			M3GamelvlBuffDesc Cur = ins.GetComponent<M3GamelvlBuffDesc>();
			Cur.Init();
			BuffDes[i] = Cur;
		}
		// The panel root's starting offset, added in ToBuild when computing the total height.
		BasePos = RootDes.transform.localPosition;
	}
	public void ToBuild(int Buff, int nowLevel) {
		int key = mb.PosAndIDToU16(Buff, 16);
		if (mb_gamelvl_sp.gamelvl_buff_map.ContainsKey(key)) {
			mb_gamelvl_buff Cur = mb_gamelvl_sp.gamelvl_buff_map[key];
			BuffIcon.spriteName = Cur.szIconAddr;
			namedLabel.text = mb.GetLangByTag(Cur.szName);
			string szPromit = mb.GetLangByTag("alliance_info_level");
			descLevel.text = string.Format(szPromit, nowLevel);
		}
		// There is a separator after each panel except the last, which has a null entry.
		Transform[] SList = new Transform[3] {
			Split2.transform,
			Split3.transform, 
			null,
		};
		Vector3 nextResPos = new Vector3(0.0f, -10.0f, 0.0f);
		for (int i = 0; i < 3; i++) {
			M3GamelvlBuffDesc Cur = BuffDes[i];
			// Panel i shows tier i+1, that is 16, 32 and 48 stars.
			int nStars = (i+1) * 16;
			Cur.ToBuild(Buff, nStars, nowLevel);
			Transform tfCur = Cur.transform;
			tfCur.localPosition = nextResPos;
			Vector3 size = Cur.GetSize();
			// The cursor moves down by the panel height plus a 10 gap. For example, a 60-high
			// first panel starting at -10 puts the separator at -80 and the next panel at -90.
			nextResPos += new Vector3(0.0f, -size.y - 10.0f, 0.0f);
			Transform Sp = SList[i];
			if (Sp != null) {
				Sp.localPosition = nextResPos;
				nextResPos += new Vector3(0.0f, -10.0f, 0.0f);
			}
		}
		nextResPos += new Vector3(0.0f, -10.0f, 0.0f);
		// Total height is the distance from the frame origin to the cursor after a final 10 gap.
		// The border is stretched to it and the header is raised by half of it.
		float SizeY = Mathf.Abs((BasePos+nextResPos).y);
		Transform tfBorder = borderTop.transform;
		Vector3 scaleBorder = tfBorder.localScale;
		scaleBorder.y = SizeY;
		tfBorder.localScale = scaleBorder;
		tfBorder = this.Intro.transform;
		Vector3 posIntro = Vector3.zero;
		posIntro.y = SizeY * 0.5f;
		tfBorder.localPosition = posIntro;
	}
	private void M3UI_onCloseGUI(GameObject go) {
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		// Touch input stays blocked until the scale-out finishes; then touch is restored and the
		// panel is dismissed.
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(this.DismissPanel, true);
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}
	public void M3UI_DOUpdateFader() {
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	public void M3UI_DOUpdateScaler() {
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
}
