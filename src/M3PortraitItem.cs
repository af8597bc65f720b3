/*
 * Lays out three hero icons per list row and fills them from a flat icon list, where row n shows
 * entries 3n, 3n+1 and 3n+2. BindAtlas must be called before Init, because Init hands the stored
 * atlas to each icon it creates. Rebuilds wait for LateUpdate after a gid change, and a stretch
 * callback from StretchedSticker re-spaces the icons to the current width.
 */
using UnityEngine;
using DG.Tweening;

public class M3PortraitItem : ScrollSurface
{
	int mAutoItemID;
	bool hasChanged;
	public Transform moreRoot;

	IconAtlasList STabAtlas;
	StretchedSticker SSticker;
	M3HeroIcon[] STabIcon = new M3HeroIcon[3];

	public override int gid {
		set { mAutoItemID = value; hasChanged = true; }
		get { return mAutoItemID; }
	}

	public void Init()
	{
		GameObject SLAB = M3CC_LABEL.LoadUI("preload/M3HeroStyle");
		if (SLAB == null)
			return;

		// Initial x positions of the three icons, 102 units apart around the centre.
		float[] AP = { -102.0f, 0.0f, 102.0f };
		GameObject thisO = moreRoot.gameObject;
		for (int i = 0; i < 3; i++) {
			GameObject dup = NGUITools.AddChild(thisO, SLAB);
			dup.name = "M3Icon-" + i.ToString("D2");
			Transform tf = dup.transform;
			tf.localPosition = new Vector3(AP[i], 0.0f, 0);
			M3HeroIcon mScript = dup.GetComponent<M3HeroIcon>();
			mScript.BindAtlas(STabAtlas);
			mScript.Init();
			UIEventListener.Get(mScript.TeCol).onClick = M3UI_onHeroIntroHandler;

			STabIcon[i] = mScript;
		}
		SSticker = moreRoot.GetComponent<StretchedSticker>();
		SSticker.SetOnStretched(M3UI_onSticker);
	}

	/// <summary>
	/// Spreads the icons evenly: each icon takes 82 units, and a third of the width left after
	/// three icons is added to the spacing. Example: width 600 gives 600 - 246 = 354, a third is
	/// 118, so the icons sit at -200, 0 and 200.
	/// </summary>
	void M3UI_onSticker()
	{
		const float L_MOVE = 82.0f;
		float mStretchLimit = Mathf.FloorToInt(SSticker.StretchedWidth - L_MOVE * 3);
		float L_GOGO = Mathf.FloorToInt(mStretchLimit / 3);
		float fOffsetX = L_MOVE + L_GOGO;

		float[] ACOEF = { -1.0f, 0.0f, 1.0f };
		int iCount = STabIcon.Length;
		for (int i = 0; i < iCount; ++i) {
			M3HeroIcon mFace = STabIcon[i];

			Transform tf = mFace.transform;
			tf.localPosition = new Vector3(ACOEF[i] * fOffsetX, 0.0f, 0.0f);
		}
	}

	public void BindAtlas(IconAtlasList s)
	{
		STabAtlas = s;
	}

	void ForceNoMatch()
	{
		for (int i = 0; i < 3; i++) {
			M3HeroIcon mFace = STabIcon[i];
			SetHeroIconInst(mFace, false);
		}
	}

	static void SetHeroIconInst(M3HeroIcon s, bool b)
	{
		M3CC_LABEL.SetButtonIcon(s.gameObject, b);
	}

	public void ToBuild()
	{
		// Icon slot i matches entry 3n+i, and entries with ID 0 are skipped; iDisp counts the
		// icons shown, and the trailing loop hides the slots from that count up to 2.
		int iDisp = 0;
		for (int i = 0; i < 3; i++) {
			int newgid = mAutoItemID * 3 + i;
			int newID = M3CC_HERO.GetHeroIcon(newgid);
			if (newID == 0)
				continue;

			M3HeroIcon mFace = STabIcon[i];
			SetHeroIconInst(mFace, true);
			mFace.HeroID = newID;
			mFace.ToBuild();
			mFace.ToCoverColor();
			iDisp ++;
		}
		for (; iDisp < 3; ++iDisp) {
			M3HeroIcon mFace = STabIcon[iDisp];
			SetHeroIconInst(mFace, false);
		}
	}
    // call by UIWrapContent
	public override void ResetItem()
	{
		hasChanged = true;
	}
	void LateUpdate()
	{
		if (hasChanged == false)
			return;
		hasChanged = false;
		ToBuild_now();
	}
	public void ToBuild_now()
	{
		ForceNoMatch();
		ToBuild();
	}

	// 显示队长介绍
	void M3UI_onHeroIntroHandler(GameObject go)
	{
		// The click source is the icon's TeCol object; the intro opens only if that object itself
		// carries an M3HeroIcon.
		M3HeroIcon mFace = go.GetComponent<M3HeroIcon>();
		if (mFace == null)
			return;

		float mParentDEPTH = M3UI2DParent.GetNearDEPTH<M3UICaptain>(M3UI2DParent.DEPTH_TOP3);
		mFace.M3UI_X2_DOIntro(mParentDEPTH, true);
	}
}
