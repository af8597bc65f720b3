/*
 * Scroll-list row that wraps one M3HeroIcon on the same object. A gid change marks the row dirty,
 * and the next LateUpdate maps the index with M3CC_HERO.GetExploreHeroID and rebuilds the icon.
 * Init must run before BindAtlas, which forwards the atlas to that icon.
 */
using UnityEngine;
using DG.Tweening;


public class M3HeroRow : ScrollSurface
{
	M3HeroIcon heroIcon;		//返回的HeroID可能为0

	int mAutoItemID;
	bool hasChanged;

	public void Init()
	{
		heroIcon = GetComponent<M3HeroIcon>();
		heroIcon.Init();
	}

	public void BindAtlas(IconAtlasList atlas)
	{
		heroIcon.BindAtlas(atlas);
	}

	// implement ScrollSurface interface property
	public override int gid {
		set { mAutoItemID = value; hasChanged = true; }
		get { return mAutoItemID; }
	}
    // call by UIWrapContent
	public override void ResetItem()
	{
		hasChanged = true;
	}

	void LateUpdate()
	{
		if (hasChanged) {
			hasChanged = false;
			ToBuild();
		}
	}

	public void ToBuild()
	{
		int newID = M3CC_HERO.GetExploreHeroID(mAutoItemID);
		heroIcon.HeroID = newID;
		heroIcon.ToBuild();
	}
}
