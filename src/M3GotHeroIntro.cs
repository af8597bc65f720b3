/*
 * Popup that shows a source tag and one hero icon. g_rept creates or reuses the frame and locks
 * touch input. It then queues unlocking, fade-in and scale-in for when the popup finishes, builds
 * the content and pops the frame at top depth. The caller's callback runs on dismissal, and
 * closing plays scale-out and fade-out before dismissing.
 */
using UnityEngine;


public class M3GotHeroIntro : M3UI2DFrame
{
	private UILabel namedLabel; 
	public	GameObject Intro;
	public GameObject borderTop;

	public GameObject TbGots;
	public GameObject prefab;
	
	public GameObject GE;
	public GameObject MaskGE;
	public GameObject TeCol;
	
	M3HeroIcon	mHeroIcon;
	
	IconAtlasList	STabAtlas;
	TabScaler		SScaler = new TabScaler();
	
		
	void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// The atlas is created before the hero icon because InitTabGotHero binds STabAtlas to that
	/// icon.
	/// </summary>
	void Init()
	{
		SFader_s.Init(MaskGE);
		SScaler.Init(GE);
		InitTabBiaoTi();
		InitTabAtlas();
		InitTabGotHero();
		
		UIEventListener.Get(TeCol).onClick = M3UI_onCloseGUI;

	}
	
	void InitTabBiaoTi()
	{
		namedLabel = M3CC_LABEL.FindCall_labelX(Intro, "namedLabel");
	    M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_DESC_LOC);
	}
	
	void InitTabGotHero()
	{
		GameObject go = NGUITools.AddChild(TbGots, prefab);
		Transform Ts = go.transform;
		Ts.localPosition = new Vector3(120, 0, 0);
		mHeroIcon = go.GetComponent<M3HeroIcon>();
		mHeroIcon.BindAtlas(STabAtlas);
		mHeroIcon.Init();
	}
	
	public void InitTabAtlas()
	{
		GameObject eb = M3CC_LABEL.LoadUI("Icon/HeadstyleAtlas");
		if (eb == null) { return; }
		GameObject AtlasFATHER = NGUITools.AddChild(GE.gameObject, eb);
		AtlasFATHER.name = "IconAtlas";
		STabAtlas = AtlasFATHER.GetComponent<IconAtlasList>();
	}
	
	void Build(string szTag, int heroID)
	{
		namedLabel.text = szTag;
		
		mHeroIcon.HeroID = heroID;
		
		mHeroIcon.ToBuild();
		
		ToSetBoundsBorder();

	}
	
	/// <summary>
	/// Stretches borderTop to the height of TbGots' content and centers Intro on it. Example: with
	/// TbGots at y = 0 and a scaled content height of 100, the 20-unit allowance gives y = -80.
	/// borderTop's y scale then becomes 80, and Intro sits at y = 40.
	/// </summary>
	void ToSetBoundsBorder()
	{
		Transform Ts = TbGots.transform;
		Vector3 xx = Ts.localPosition;
		Bounds xBounds = NGUIMath.CalculateRelativeWidgetBounds(Ts);
		Vector3 scale2TS = Ts.localScale;
		xBounds.min = Vector3.Scale(xBounds.min, scale2TS);
		xBounds.max = Vector3.Scale(xBounds.max, scale2TS);
		xx += new Vector3(0, - xBounds.size.y + 20, 0);
		
		float fabsy = Mathf.Abs(xx.y);
		
		Transform TS3 = borderTop.transform;
		Vector3 scale3 = TS3.localScale;
		scale3.y = fabsy;
		TS3.localScale = scale3;
		
		TS3 = Intro.transform;
		Vector3 pos3 = Vector3.zero;
		pos3.y = fabsy * 0.5f;
		TS3.localPosition = pos3;
	}
	
	void M3UI_onCloseGUI(GameObject go)
	{

        M3CC_LABEL.PlayCloseSound();

		// Input stays locked until the scale-out finishes; the same completion unlocks input and
		// dismisses the panel.
		M3GameTe.TouchProtect(true);
		SScaler.SetOnFinished(M3GameTe.TouchProtect_dis, true);
		SScaler.AddOnFinished(DismissPanel, true);
		FrameOnDismissed();
		
		M3CC_LABEL.ForceScaleOut(SScaler);
		M3CC_LABEL.ForceFadeOut(ref SFader_s);
		
	}
	
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	
	public void M3UI_DOUpdateScaler()
	{
		M3CC_LABEL.ForceScaleTo(SScaler);
	}
	
	public static void g_rept(string szFrom, int heroID, EventDelegate.Callback pt)
	{
		M3GotHeroIntro dialog = M3UI2DParent.GetOrCreateFrame<M3GotHeroIntro>();
		if (dialog == null) { return; }
		
		M3GameTe.TouchProtect(true);
		dialog.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		dialog.AddOnFinished(dialog.M3UI_DOUpdateFader, true);
		dialog.AddOnFinished(dialog.M3UI_DOUpdateScaler, true);
		dialog.AddOnDismissed(pt, true);
		dialog.Build(szFrom, heroID);
		dialog.Popup(M3UI2DParent.DEPTH_TOP5);
	}
}
