/*
 * A help popup that shows the description text for a build type id from 1 to 4. The static
 * M3UI_ToBuild_build is the entry point: it rejects other ids, gets or creates the frame and
 * blocks touch. It then queues touch release and the fade and scale updates for when the popup
 * finishes, fills the text, and pops the frame up at the given depth. Filling the text joins the
 * '|'-separated parts of a language entry with line breaks, then resizes the border and recentres
 * the intro from the label's measured height.
 */
using UnityEngine;

///=============================================================
/// M3HordeBuildHelp
/// horde build help
///=============================================================
[AddComponentMenu("NGUI/WELRALIO/BackPack(BP)/M3HordeBuildHelp")]
public class M3HordeBuildHelp : M3UI2DFrame
{
	public GameObject Intro;
	public GameObject borderTop;
	private UILabel mTabDesc;
	public GameObject GotBorder;
	public GameObject MaskGE;
	public GameObject TeCol;
	private TabScaler SScaler = new TabScaler();
	/// <summary>
	/// Indexed by build id; slot 0 is empty so that ids 1 to 4 map straight to their entries, and
	/// CheckIsHordeBuild keeps every other id out.
	/// </summary>
	static string[] SrcNNN = new string[]
	{
		string.Empty,
		"hordebuild_fortress_info",		//DI 1 fortress
		"hordebuild_tower_info",		//DI 2 tower
		"hordebuild_storage_info",		//DI 3 storage
		"hordebuild_mineral_info",		//DI 4 mineral
	};
	void Awake()
	{
		Init();
	}
	void Init()
	{
		SFader_s.Init(MaskGE);
		SScaler.Init(GotBorder);
		InitTabBiaoTi();
	}

	void InitTabBiaoTi()
	{
		mTabDesc = M3CC_LABEL.FindCall_labelX(Intro, "TabDesc");
		M3CC_LABEL.SetTeLabelScale(mTabDesc, M3CC_LABEL.FONT_DESC_002);
		mTabDesc.text = string.Empty;
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;
	}

	static void M3UI_HordeBuildCloseGUI()
	{
		M3HordeBuildHelp s = M3UI2DParent.Find<M3HordeBuildHelp>();
		// Does nothing when no frame exists or when the frame sits in the background.
		if (null == s || s.DepthInBackground)
		{
			return;
		}
		s.M3UI_onCloseGUI(s.TeCol);
	}

	static bool CheckIsHordeBuild(int resId)
	{
		return resId == 1
			|| resId == 2
			|| resId == 3
			|| resId == 4;
	}

	void ToBuild_SrcNNN(int resId)
	{
		M3CC_LABEL.SetButtonIcon(Intro, true);
		string TextChange = mb.GetLangByTag(SrcNNN[resId]);
		// Each '|' becomes a line break; for example, three parts a|b|c are shown as three lines.
		string[] RowChange = TextChange.Split('|');
		if (RowChange.Length < 1)
		{
			mTabDesc.text = TextChange;
		}
		else
		{
			string ReturnChange = RowChange[0];
			int ReturnRow = RowChange.Length;
			for (int i = 1; i < ReturnRow; ++i)
			{
				ReturnChange += "\n";
				ReturnChange += RowChange[i];
			}
			mTabDesc.text = ReturnChange;
		}
		ToSetBounds4Intro();
	}

	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}

	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}

	void ToSetBounds4Intro()
	{
		Transform tran = mTabDesc.transform;
		Vector3 localPos = tran.localPosition;
		Bounds btBnds = NGUIMath.CalculateRelativeWidgetBounds(tran);
		Vector3 localScl = tran.localScale;
		// The bounds are scaled by the label's own local scale so that the height is in the
		// parent's units.
		btBnds.min = Vector3.Scale(btBnds.min, localScl);
		btBnds.max = Vector3.Scale(btBnds.max, localScl);
		// The result is the label's y minus its scaled height and a 22-unit margin. Its absolute
		// value becomes the border's y scale, and half of it becomes the intro's y. For example, a
		// label at y 0 with height 100 gives -122, so the border gets scale 122 and the intro sits
		// at y 61.
		localPos += new Vector3(0.0f, -btBnds.size.y - 22.0f, 0.0f);
		float s1 = Mathf.Abs(localPos.y);
		tran = borderTop.transform;
		Vector3 locl2 = tran.localScale;
		locl2.y = s1;
		tran.localScale = locl2;
		tran = Intro.transform;
		Vector3 v = Vector3.zero;
		v.y = s1 * 0.5f;
		tran.localPosition = v;
	}

	void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		FrameOnDismissed();
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
	}

	public static void M3UI_ToBuild_build(int gID, float DEPTH)
	{
		if (!CheckIsHordeBuild(gID))
		{
			return;
		}
		M3HordeBuildHelp t = M3UI2DParent.GetOrCreateFrame<M3HordeBuildHelp>();
		if (null == t)
		{
			return;
		}
		M3GameTe.TouchProtect(true);
		// Touch release, the fader update and the scaler update are queued in this order to run
		// when the popup finishes.
		t.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
		t.AddOnFinished(t.M3UI_DOUpdateFader, true);
		t.AddOnFinished(t.M3UI_DOUpdateScaler, true);
		// The text and layout are filled before Popup, so the frame opens at its final size.
		t.ToBuild_SrcNNN(gID);
		t.Popup(DEPTH);
	}
}
