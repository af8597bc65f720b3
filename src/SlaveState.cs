/*
 * Holds one slave slot's icon and border sprites and links them to a TiledStorgeSlot through Tile.
 * Call Init and BindSAtlas before SetIcon.
 */
using UnityEngine;

public class SlaveState : MonoBehaviour {

	private TiledStorgeSlot mSlot;
	public TiledStorgeSlot Tile
	{
		get{ return mSlot;}
		set{ mSlot = value;}
	}

	private UISprite slaveIcon;
	private UISprite slaveBorder;

	public void Init() {
		slaveIcon = M3CC_LABEL.FindCall_imgX (gameObject, "SIcon");
		slaveBorder = M3CC_LABEL.FindCall_imgX (gameObject, "border");
	}

	private IconAtlasList mAtlas ;

	public void SetIcon(int SID) {
		// SID is one-based, and the atlas lookup gets SID-1, so SID 1 maps to index 0.
		M3CC_PHOTO.SetKingsPostIcon (slaveIcon , mAtlas , SID-1 );
	}

	public void BindSAtlas(IconAtlasList atlas) {
		mAtlas = atlas;
	}

}
