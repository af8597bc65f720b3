/*
 * One row of a device description: a dot sprite chosen by level plus a text label, both found
 * under Intro. Init must run first, since every other method writes through mIcon and mDevDesc;
 * the Hero_ToBuild_* methods set the sprite and hand the label and value to the matching
 * M3TraitAni formatter.
 */
using UnityEngine;

public class M3DevDesc : MonoBehaviour {

	public GameObject Intro;

	// impl
	UILabel mDevDesc;
	UISprite mIcon;

	Transform mTrans;

	#region Engineer

	/// <summary>
	/// Indexed by dots, so valid values are 0 to 3; 0 selects the same sprite Init sets.
	/// </summary>
	static string[] StrDots =
	{
		"IconDis",
		"dev_1",
		"dev_2",
		"dev_4",
	};

	public void Init(){

		mTrans = transform;

		mDevDesc = M3CC_LABEL.FindCall_labelX(Intro, "Label");
		mDevDesc.text = string.Empty;

		M3CC_LABEL.SetTeLabelScale(mDevDesc, M3CC_LABEL.FONT_HEAD_003);

		mIcon = M3CC_LABEL.FindCall_imgX(Intro, "dots");
		mIcon.spriteName = "IconDis";
	}

	public void ToBuild_DevDesc(int dots, string d1){

		mIcon.spriteName = StrDots[dots];
		mDevDesc.text = d1;
		
	}

	public void SetDevPos(Vector3 p){
		mTrans.localPosition = p;
	}

	public void Hero_ToBuild_dodge(int dots, int nDevSVal){
		mIcon.spriteName = StrDots[dots];
		M3TraitAni.Hero_ToBuild_dodge(mDevDesc, nDevSVal);
	}

	public void Hero_ToBuild_hit(int dots, int nDevSVal){
		mIcon.spriteName = StrDots[dots];
		M3TraitAni.Hero_ToBuild_hit(mDevDesc, nDevSVal);

	}

	public void Hero_ToBuild_crit(int dots, int nDevSVal){
		mIcon.spriteName = StrDots[dots];
		M3TraitAni.Hero_ToBuild_crit(mDevDesc, nDevSVal);
	}

	public void Hero_ToBuild_resist(int dots, int nDevSVal){
		mIcon.spriteName = StrDots[dots];
		M3TraitAni.Hero_ToBuild_resist(mDevDesc, nDevSVal);
	}

	public void Hero_ToBuild_AP(int dots, int nDevSVal){
		mIcon.spriteName = StrDots[dots];
		M3TraitAni.Hero_ToBuild_AP(mDevDesc, nDevSVal);
	}

	public void Hero_ToBuild_HP(int dots, int nDevSVal){
		mIcon.spriteName = StrDots[dots];
		M3TraitAni.Hero_ToBuild_HP(mDevDesc, nDevSVal);
	}
	#endregion
}
