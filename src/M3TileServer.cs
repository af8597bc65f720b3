/*
 * One tile of the scrolling server map, holding six server icons at fixed offsets. Init creates
 * the icons once. Changing tileX or tileY marks the tile dirty and, unless the static
 * FirstOnChanged flag is set, rebuilds it at once. ToBuild turns the tile coordinates into a key
 * into the tile map and reads a server ID for each icon's slot. It shows only icons whose server
 * is nonzero and open.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using xys.UI;
using xd;
using TileProtocol;

public class M3TileServer : TileSurface
{
	public const int TileIconNum = 6;
	private ServerIcon[] STab = new ServerIcon[TileIconNum];
	public GameObject IconGrid;
	private int TileIconRealNum;
	private bool hasChanged;
	/// <summary>
	/// Local positions of the icons, indexed by their order in Init; the array needs at least
	/// TileIconNum entries.
	/// </summary>
	private Vector3[] Slice4 = new Vector3[]{
		new Vector3(-110,125,0),
		new Vector3(80,120,0),
		new Vector3(-45,0,0),
		new Vector3(110,-10,0),
		new Vector3(-90,-90,0),
		new Vector3(62,-132,0),
	};
	
	
	#region AutoTileID	-
	/// <summary>
	/// Shared by every tile: while true, the coordinate setters only mark tiles dirty, and the
	/// tiles are rebuilt later in one pass.
	/// </summary>
	public static bool FirstOnChanged = true;
	public override int tileX
	{
		get
		{
			return mAutoTileX;
		}
		set
		{
			mAutoTileX = value;
			hasChanged = true;
            
			if (!FirstOnChanged)
			{
				ToBuild();
			}
		}
	}
	public override int tileY
	{
		get
		{
			return mAutoTileY;
		}
		set
		{
			mAutoTileY = value;
			hasChanged = true;
			if (!FirstOnChanged)
			{
				ToBuild();
			}
		}
	}
	public int mAutoTileX = 0;
	public int mAutoTileY = 0;
	public override void ResetItem()
	{
		hasChanged = true;
	}
	#endregion
	#region	界面元素	-
	
	public tk2dTiledSprite	BD_1;
	public Transform		myBound;
	private Vector2			BD_dimens;
	private Vector3			BD_scale;
	#endregion
	public void Init()
	{
		TileIconRealNum = 0;
		BD_dimens = BD_1.dimensions;
		BD_scale = myBound.localScale;
		
		GameObject	go1 = M3CC_LABEL.LoadUI("netserver/ServerIcon");
		if (null == go1)
		{
			return;
		}
		for (int X = 0; X < TileIconNum; ++X)
		{
			GameObject	go2 = NGUITools.AddChild(IconGrid, go1);
			Transform	go3 = go2.transform;
			go3.localPosition = Slice4[X];
			ServerIcon tIcon = go2.GetComponent<ServerIcon>();
			
			// Slot IDs start at 1, so the first icon reads bySixPos[1] in ToBuild.
			tIcon.AutoSIconID = X + 1;
			tIcon.Init();
			STab[TileIconRealNum] = tIcon;
			
			TileIconRealNum++;
			SetServerIcon(tIcon, false);
		}
	}
	private void ForceNoMatch()
	{
		for (int K = 0; K < TileIconRealNum; ++K)
		{
			ServerIcon tIcon = STab[K];
			SetServerIcon(tIcon, false);
		}
	}
	public void ToBuild()
	{
		if (false == hasChanged)
		{
			return;
		}
		ForceNoMatch();
		if (TileIconRealNum < 1)
		{
			return;
		}
		hasChanged = true;
		int iXStart = 1;
		// The key is row-major and one-based: with rowSlice 5, tile (2,3) gives 3*5+2+1 = 18.
		int KID = mAutoTileY * rowSlice + mAutoTileX + iXStart;
		if (mb_server_sp.tile_map.ContainsKey(KID) == false)
		{
			return;
		}
		TileServerSCard	tServer = mb_server_sp.tile_map[KID];
		for (int K = 0; K < TileIconRealNum; ++K)
		{
			ServerIcon	tIcon = STab[K];
			int iPos = tIcon.AutoSIconID;
			int sID = tServer.bySixPos[iPos];
			bool IsOpen = WorldData.CheckServerOpen(sID);
			// An ID of 0 leaves the icon hidden and unbuilt; a nonzero but closed server stays
			// hidden yet is still built.
			SetServerIcon(tIcon, (sID > 0) && IsOpen);
			if (sID == 0)
			{
				continue;
			}
			tIcon.ToBuild(sID);
		}
	}
	public void Rescale_SLICEx1()
	{
		// A single-column grid enlarges the backdrop and bound. Otherwise the sizes saved in Init
		// are restored, so Init must run first.
		if (rowSlice == 1)
		{
			Vector2 dim2 = new Vector2(512 * 3, 512 * 3);
			myBound.localScale = new Vector3(760, 760, 1);
			
			BD_1.dimensions = dim2;
			BD_1.ForceBuild();
		}
		else
		{
			BD_1.dimensions = BD_dimens;
			BD_1.ForceBuild();
			myBound.localScale = BD_scale;
		}
	}
	private static void SetServerIcon(ServerIcon s, bool inst)
	{
		if (null == s)
		{
			return;
		}
		M3CC_LABEL.SetButtonIcon(s.gameObject, inst);
	}
	#region	Unity SF3D runtime call	-
	void Start()
	{
		
	}
	void Update()
	{
		
	}
	#endregion
}
