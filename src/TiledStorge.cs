using UnityEngine;

/// <summary>
/// The world map's tiles: a fixed grid of TiledStorgeSlot objects under this panel, laid out as
/// diamonds (rows half a tile high, every other row shifted by half a tile, as M3Blackearth lays
/// its tiles; the middle row holds the origin tile). TiledDraggablePanel moves the content rather than the clipped panel: Drag shifts every
/// slot, a slot pushed off one side of the grid comes back on the other, and each slot shows the
/// map tile at its place. A tile (x, y) is drawn at the origin plus ((x - y) * spBaseX / 2,
/// -(x + y) * spBaseY / 2) from the origin tile, so x grows down-right and y down-left.
/// When a drag ends the tiles around the view are asked of the server; the reply redraws them.
/// </summary>
public class TiledStorge : MonoBehaviour
{
	//! The tile prefab, holding a TiledStorgeSlot.
	public GameObject prefabSlot;
	//! Slots in a row.
	public int rowSize = 6;
	//! Rows of slots; even, so that the grid repeats on whole tiles.
	public int numRows = 22;

	//! Width and height of a tile.
	public static float spBaseX = 160f;
	public static float spBaseY = 80f;
	//! The panel's clip window (centre x, y and size), as TiledDraggablePanel set it.
	public static Vector4 spClipRange = new Vector4(0f, 0f, 388f, 516f);

	//! The slot showing the player's own city, null while it is not in the grid.
	public static TiledStorgeSlot MyLand = null;
	/// <summary>
	/// The server the map shows or is going to: a server id, or TiledConst.Borderlands while the
	/// view is outside the kingdom's map (no server's tiles there).
	/// </summary>
	public static int sGotoGuestServerId = 0;
	//! The tile the focus mark is on, and the mark.
	public static int FocusMarkX = -1;
	public static int FocusMarkY = -1;
	public static Transform Mark = null;

	static TiledStorge sInst = null;

	TiledStorgeSlot[] mSlots = new TiledStorgeSlot[0];
	//! Whether each slot was outside the clip window when it was last drawn.
	bool[] mOutside = new bool[0];
	//! The tile drawn at mOriginPos; kept as the tile at the centre of the view.
	int mOriginX;
	int mOriginY;
	Vector3 mOriginPos = Vector3.zero;
	bool mCheckOnTiledUpdate = false;

	void Awake()
	{
		sInst = this;
		int x = ChaID.sData.wPosX1;
		int y = ChaID.sData.wPosY2;
		if (x == 0 && y == 0)
		{
			x = TiledConst.map_ccp;
			y = TiledConst.map_ccp;
		}
		mOriginX = x;
		mOriginY = y;
		mOriginPos = Vector3.zero;
		InitSlots();
	}

	/// <summary>
	/// Every slot has run its Awake by now, so the first view can be drawn.
	/// </summary>
	void Start()
	{
		ForceSetUpdateAll();
	}

	void OnDestroy()
	{
		if (sInst == this)
		{
			sInst = null;
			MyLand = null;
			Mark = null;
		}
	}

	void LateUpdate()
	{
		if (mCheckOnTiledUpdate)
		{
			mCheckOnTiledUpdate = false;
			ForceSetUpdateAll();
		}
	}

	float GridW { get { return rowSize * spBaseX; } }
	float GridH { get { return numRows * spBaseY * 0.5f; } }

	private void InitSlots()
	{
		if (prefabSlot == null)
		{
			return;
		}
		int num = rowSize * numRows;
		mSlots = new TiledStorgeSlot[num];
		mOutside = new bool[num];
		float halfW = GridW * 0.5f;
		float halfH = GridH * 0.5f;
		for (int i = 0; i < numRows; i++)
		{
			for (int j = 0; j < rowSize; j++)
			{
				GameObject go = NGUITools.AddChild(gameObject, prefabSlot);
				float x = -halfW + j * spBaseX + ((i + numRows / 2) & 1) * (spBaseX * 0.5f);
				float y = halfH - i * (spBaseY * 0.5f);
				go.transform.localPosition = new Vector3(x, y, go.transform.localPosition.z);
				TiledStorgeSlot slot = go.GetComponent<TiledStorgeSlot>();
				slot.SetCScene(this);
				int idx = i * rowSize + j;
				mSlots[idx] = slot;
				SetSlotTile(slot);
				mOutside[idx] = OutsideScreen(slot);
			}
		}
	}

	//---- tiles and places

	/// <summary>
	/// Where tile (x, y) is drawn under this panel.
	/// </summary>
	Vector3 TileToLocal(int x, int y)
	{
		int dx = x - mOriginX;
		int dy = y - mOriginY;
		Vector3 p = mOriginPos;
		p.x += (dx - dy) * spBaseX * 0.5f;
		p.y -= (dx + dy) * spBaseY * 0.5f;
		return p;
	}

	/// <summary>
	/// The tile drawn at p, to the nearest tile.
	/// </summary>
	void LocalToTile(Vector3 p, out int x, out int y)
	{
		float a = (p.x - mOriginPos.x) / (spBaseX * 0.5f);
		float b = -(p.y - mOriginPos.y) / (spBaseY * 0.5f);
		x = mOriginX + Mathf.RoundToInt((a + b) * 0.5f);
		y = mOriginY + Mathf.RoundToInt((b - a) * 0.5f);
	}

	/// <summary>
	/// Where tile (x, y) is drawn under the map, for what is drawn on it (the marching fleets);
	/// with no map the centre of the kingdom is at 0.
	/// </summary>
	public static Vector3 GetTiledPos(int x, int y)
	{
		if (sInst == null)
		{
			Vector3 p = Vector3.zero;
			p.x = ((x - TiledConst.map_ccp) - (y - TiledConst.map_ccp)) * spBaseX * 0.5f;
			p.y = -((x - TiledConst.map_ccp) + (y - TiledConst.map_ccp)) * spBaseY * 0.5f;
			return p;
		}
		return sInst.TileToLocal(x, y);
	}

	/// <summary>
	/// The slot shows the tile drawn at its place, and is named after it ("x,y").
	/// </summary>
	private void SetSlotTile(TiledStorgeSlot slot)
	{
		int x;
		int y;
		LocalToTile(slot.transform.localPosition, out x, out y);
		slot.mapX = x;
		slot.mapY = y;
		slot.name = string.Format("{0},{1}", x, y);
	}

	/// <summary>
	/// The origin is moved to the tile nearest the centre of the view, so the numbers stay small.
	/// </summary>
	private void ReAnchor()
	{
		int x;
		int y;
		LocalToTile(new Vector3(spClipRange.x, spClipRange.y, 0f), out x, out y);
		mOriginPos = TileToLocal(x, y);
		mOriginX = x;
		mOriginY = y;
	}

	//---- dragging (TiledDraggablePanel)

	/// <summary>
	/// Moves the map by rel: the slots and the marching fleets. A slot leaving the grid comes back
	/// on the other side and takes the tile drawn there.
	/// </summary>
	public void Drag(Vector3 rel)
	{
		rel.z = 0f;
		mOriginPos += rel;
		float w = GridW;
		float h = GridH;
		int num = mSlots.Length;
		for (int i = 0; i < num; i++)
		{
			TiledStorgeSlot slot = mSlots[i];
			Transform t = slot.transform;
			Vector3 p = t.localPosition + rel;
			p.x = Mathf.Repeat(p.x + w * 0.5f, w) - w * 0.5f;
			p.y = h * 0.5f - Mathf.Repeat(h * 0.5f - p.y, h);
			t.localPosition = p;
			SetSlotTile(slot);
		}
		ReAnchor();
		TiledMarchData.UpdateSetMarch(rel);
	}

	public void BeginDrag()
	{
	}

	/// <summary>
	/// The slots are drawn again where they changed tile or came into or out of view.
	/// </summary>
	public void MoveDrag(Vector4 clipRange)
	{
		spClipRange = clipRange;
		int num = mSlots.Length;
		for (int i = 0; i < num; i++)
		{
			TiledStorgeSlot slot = mSlots[i];
			bool outside = OutsideScreen(slot);
			if (outside != mOutside[i])
			{
				mOutside[i] = outside;
				slot.PreForceSetUpdate();
			}
			slot.ForceSetUpdate();
		}
		StatsUpdateFadeFocus();
	}

	/// <summary>
	/// The drag is over: the tiles around the view are asked for.
	/// </summary>
	public void EndDrag()
	{
		CheckBorderlandsOnCenter();
		ReqVision();
		DragOnMilePointer();
	}

	/// <summary>
	/// Points the search bar's arrow at the player's city from the tile in the middle of the view.
	/// </summary>
	public void DragOnMilePointer()
	{
		TiledConst.MyLandDist = TileToLocal(ChaID.sData.wPosX1, ChaID.sData.wPosY2);
		M3UISearch.UpdateMilePointer(mOriginX, mOriginY);
	}

	/// <summary>
	/// How far the map must move for tile (X, Y) to be in the middle of the view.
	/// </summary>
	public Vector3 RestrictVisibleLocation(int X, int Y)
	{
		Vector3 p = TileToLocal(X, Y);
		return new Vector3(spClipRange.x - p.x, spClipRange.y - p.y, 0f);
	}

	/// <summary>
	/// After a jump or a change on the map: the whole view is drawn again, the fleets put back,
	/// and the tiles around the view asked for.
	/// </summary>
	public void ToUnpack1()
	{
		CheckBorderlandsOnCenter();
		ForceSetUpdateAll();
		TiledMarchData.UpdateStatsTroops_now();
		ReqVision();
	}

	/// <summary>
	/// The whole view is drawn again on the next frame.
	/// </summary>
	public void SetCheckOnTiledUpdate()
	{
		mCheckOnTiledUpdate = true;
	}

	/// <summary>
	/// A slot is off screen when it lies wholly outside the clip window.
	/// </summary>
	public bool OutsideScreen(TiledStorgeSlot slot)
	{
		Vector3 p = slot.transform.localPosition;
		Vector4 c = spClipRange;
		return Mathf.Abs(p.x - c.x) > (c.z + spBaseX) * 0.5f
			|| Mathf.Abs(p.y - c.y) > (c.w + spBaseY) * 0.5f;
	}

	/// <summary>
	/// Outside the kingdom's map (a neighbouring sector) the view is in the borderlands; back on
	/// the map it is the server shown before.
	/// </summary>
	private void CheckBorderlandsOnCenter()
	{
		TiledPoint tp = TiledConst.GetNeighour(mOriginX, mOriginY);
		bool outside = tp.x != 0 || tp.y != 0;
		if (outside && !CheckBorderlands())
		{
			sGotoGuestServerId = TiledConst.Borderlands;
			ForceSetUpdateAll();
		}
		else if (!outside && CheckBorderlands())
		{
			sGotoGuestServerId = ChaID.sGuestServerId;
			ForceSetUpdateAll();
		}
	}

	/// <summary>
	/// Asks for the tiles within TiledConst.VisionRange of the middle of the view; the
	/// borderlands have none.
	/// </summary>
	private void ReqVision()
	{
		if (CheckBorderlands())
		{
			return;
		}
		TiledStorgeCacheData.onAckGetTileDataRst = OnAckTileDataRst;
		int range = TiledConst.VisionRange;
		TiledStorgeCacheData.ReqTiledMapData(mOriginX, mOriginY, range, range);
	}

	private static void OnAckTileDataRst()
	{
		TiledStorgeCacheData.onAckGetTileDataRst = null;
		VisionForceSetUpdate_now();
		TiledMarchData.UpdateStatsTroops_now();
	}

	private void ForceSetUpdateAll()
	{
		int num = mSlots.Length;
		for (int i = 0; i < num; i++)
		{
			TiledStorgeSlot slot = mSlots[i];
			mOutside[i] = OutsideScreen(slot);
			slot.PreForceSetUpdate();
			slot.ForceSetUpdate();
		}
		StatsUpdateFadeFocus();
	}

	private TiledStorgeSlot FindSlot(int x, int y)
	{
		int num = mSlots.Length;
		for (int i = 0; i < num; i++)
		{
			TiledStorgeSlot slot = mSlots[i];
			if (slot.mapX == x && slot.mapY == y)
			{
				return slot;
			}
		}
		return null;
	}

	//---- for everyone

	public static bool CheckBorderlands()
	{
		return sGotoGuestServerId == TiledConst.Borderlands;
	}

	/// <summary>
	/// True when the player's city is not in view.
	/// </summary>
	public static bool CheckCanNotSeeMe()
	{
		if (MyLand == null || sInst == null)
		{
			return true;
		}
		return sInst.OutsideScreen(MyLand);
	}

	/// <summary>
	/// True when tile (x, y) is in view.
	/// </summary>
	public static bool CheckAtScreen(int x, int y)
	{
		if (sInst == null)
		{
			return false;
		}
		TiledStorgeSlot slot = sInst.FindSlot(x, y);
		return slot != null && !sInst.OutsideScreen(slot);
	}

	/// <summary>
	/// Draws tile (x, y) again when it is in the grid.
	/// </summary>
	public static void SafeCheckVisionTile(int x, int y)
	{
		if (sInst == null)
		{
			return;
		}
		TiledStorgeSlot slot = sInst.FindSlot(x, y);
		if (slot == null)
		{
			return;
		}
		slot.PreForceSetUpdate();
		slot.ForceSetUpdate();
	}

	/// <summary>
	/// Draws every tile of the view again.
	/// </summary>
	public static void VisionForceSetUpdate_now()
	{
		if (sInst == null)
		{
			return;
		}
		sInst.ForceSetUpdateAll();
	}

	/// <summary>
	/// The player's city at (x, y) is protected (until the protection buff ends) or not; its
	/// tile shows it.
	/// </summary>
	public static void ProtectedMyLand(int x, int y, bool protect)
	{
		TiledName entry = TiledStorgeCacheData.GetTiled(x, y);
		if (entry != null)
		{
			entry.nProtectTe = protect ? M3CC_BUFF.BUFF_ProtectTeEndTimeSecs : 0;
		}
		SafeCheckVisionTile(x, y);
	}

	/// <summary>
	/// Keeps the focus mark on the slot of its tile; it is hidden while that tile is not in view.
	/// </summary>
	public static void StatsUpdateFadeFocus()
	{
		if (Mark == null || sInst == null)
		{
			return;
		}
		TiledStorgeSlot slot = sInst.FindSlot(FocusMarkX, FocusMarkY);
		if (slot == null || sInst.OutsideScreen(slot))
		{
			NGUITools.SetActive(Mark.gameObject, false);
			return;
		}
		Mark.parent = slot.transform;
		Mark.localPosition = Vector3.zero;
		NGUITools.SetActive(Mark.gameObject, true);
	}

	/// <summary>
	/// Frees what the map left behind when the world map is entered or left.
	/// </summary>
	public static void ToDeleteGC_now()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
