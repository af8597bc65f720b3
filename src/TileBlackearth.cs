/*
 * Shows one ground tile of a map view. Setting mapX or mapY marks the tile dirty and moves the
 * sprite's z at once; SetUpdateCFalse later swaps the sprite for the new coordinates, and only
 * when dirty. Awake records the base z from the sprite, so coordinates must not be set before
 * Awake.
 */
using UnityEngine;

public class TileBlackearth : MonoBehaviour
{
	public tk2dSprite cityImg;
	public int mapCoordX = -1;
	public int mapCoordY = -1;
	
	private bool mapTiledChanged;
	private Transform myTiledTrans;
	private float myBaseZ = 8f;
	
	private static string[] BeThrone = new string[] {
		"throne_201",
		"airport_01",
		"airport_02",
		"airport_03",
		"airport_04"
	};
	
	/// <summary>
	/// Coordinates equal to one of the first five TiledConst.MySite points use the matching special
	/// sprite; all others return empty.
	/// </summary>
	private string getThroneIdx(int x, int y)
	{
		for (int i=0; i<5; ++i)
		{
			TiledPoint sp = TiledConst.MySite[i];
			if (sp.x == x && sp.y == y)
			{
				return BeThrone[i];
			}
		}
		return string.Empty;
	}
	public int mapX
	{
		get
		{
			return mapCoordX;
		}
		set
		{
			if (mapCoordX != value)
			{
				mapTiledChanged = true;
				mapCoordX = value;
				float casMap = Capital_Z_addn() + Z_addn();
				myTiledTrans.localPosition = new Vector3(0f, 0f, myBaseZ + casMap);
			}
		}
	}
	
	public int mapY
	{
		get
		{
			return mapCoordY;
		}
		set
		{
			if (mapCoordY != value)
			{
				mapTiledChanged = true;
				mapCoordY = value;
				float casMap = Capital_Z_addn() + Z_addn();
				myTiledTrans.localPosition = new Vector3(0f, 0f, myBaseZ + casMap);
			}
		}
	}
	
	/// <summary>
	/// Tiles on the first capital_maxnum sites sit 0.02 lower in z.
	/// </summary>
	private float Capital_Z_addn()
	{
		int alcNum = TiledConst.capital_maxnum;
		for (int i = 0; i < alcNum; ++i)
		{
			TiledPoint sp = TiledConst.MySite[i];
			if (mapCoordX == sp.x && mapCoordY == sp.y)
			{
				return -0.02f;
			}
		}
		return 0f;
	}
	
	private float Z_addn()
	{
		// z drops by 0.006 for each unit of x + y, so two tiles whose x + y differ by 10 end up
		// 0.06 apart.
		int sqZ = TiledConst.map_maxnum - mapCoordY - mapCoordX;
		return sqZ * 0.006f;
	}

	void Awake()
	{
		Init();
	}
	
	private void Init()
	{
		myTiledTrans = cityImg.transform;
		myBaseZ = myTiledTrans.localPosition.z;
	}
		
	public void SetUpdateCFalse()
	{
		if (!mapTiledChanged)
		{
			return;
		}
		mapTiledChanged = false;
		ForceSetTiled();
	}
	
	private void ForceSetTiled()
	{
		M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
		
		string throne_ini = getThroneIdx(mapCoordX, mapCoordY);
		if (string.IsNullOrEmpty(throne_ini))
		{
			// 43 is overwritten in both branches. The chosen index is zero-padded, so 7 gives
			// "zombie-tiled-07".
			int tidx = 43;
			if (TiledConst.Blackearth(mapCoordX, mapCoordY))
			{
				tidx = mb.GetBlackTile(mapCoordX, mapCoordY);
			}
			else
			{
				tidx = mb.GetTiledImg(mapCoordX, mapCoordY);
			}
			throne_ini = string.Format("zombie-tiled-{0:D2}", tidx);
		}
		
		cityImg.spriteId = cityImg.GetSpriteIdByName(throne_ini);
		
		if (cityImg.meshCollider != null)
		{
			Destroy(cityImg.meshCollider);
			cityImg.meshCollider = null;
		}
	}
	
	void Start()
	{
	}

	void Update()
	{
	}
}
