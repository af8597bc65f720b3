/*
 * Draws one scroll-list cell's sprite from its gid. The mode set through SetShapeType picks what
 * is drawn: an atlas sprite name, a tint color, a photo or an officer icon. Setting gid or calling
 * ResetItem only raises a flag, and LateUpdate does the work once, so several changes in one frame
 * cost one rebuild. The mode and atlas must be set before that LateUpdate runs.
 */
using UnityEngine;

public class GrayShapeItem : ScrollSurface {
	public UISprite grayShape;
	bool hasChanged = false;
	int mAutoItemID = 0;
	int mDataType;
	IconAtlasList mAtlas;

	public const int SET_gray = 1; // 灰色底片
	public const int SET_shape = 2; // 形狀
	public const int SET_color = 3; // 顏色
	public const int SET_photo = 4; // 靜態圖
	public const int SET_post = 5; // 官職圖

	public override int gid {
		get { return mAutoItemID; }
		set { mAutoItemID = value; hasChanged = true; }
	}
	public override void ResetItem () { hasChanged = true; }
	public void SetShapeType(int d) { mDataType = d; }
	public void SetSAtlas(IconAtlasList atlas) { mAtlas = atlas; }

	/// <summary>
	/// Turns the zero-based gid into the one-based number used in sprite names and the color table,
	/// so gid 0 gives "001".
	/// </summary>
	static int rid (int idx) { return idx + 1; }

	void LateUpdate() {
		if (hasChanged) {
			hasChanged = false;
			if (mDataType == SET_gray) {
				var addr = string.Format ("signet_gray_{0}", rid (gid).ToString ("D3"));
				mAtlas.SetSprite (grayShape, addr);
			} else if (mDataType == SET_shape) {
				var addr = string.Format ("signet_{0}", rid (gid).ToString ("D3"));
				mAtlas.SetSprite (grayShape, addr);
			} else if (mDataType == SET_color) {
				Color color = HordeSignet.snIconColor [rid (gid)];
				grayShape.color = color;
			} else if (mDataType == SET_photo) {
				ToBuild_photo_now();
			} else if (mDataType == SET_post) {
				ToBuild_officer_now();
			}
		}
	}
	public void ToBuild_photo_now() {
		if (mDataType == SET_photo) {
			int aID = M3CC_PHOTO.GetPhoto (mAutoItemID);
			M3CC_PHOTO.SetPhotoSprite (grayShape, mAtlas, aID);
		}
	}
	public void ToBuild_officer_now() {
		if (mDataType == SET_post) {
			var nPic = KingsData.IDs_officer[mAutoItemID];
			M3CC_PHOTO.SetKingsPostIcon (grayShape, mAtlas, nPic - 1);
		}
	}
}
