/*
 * Frame showing the world server map as a scrolling grid of M3TileServer tiles. Awake loads a copy
 * of the bright material, initializes the scroll and every tile, and binds the close button.
 * ToBuild resizes or repositions the grid so the player's home tile is in view, then rebuilds
 * every tile. FirstOnChanged is held true while the grid moves, so tiles only mark themselves
 * dirty, and is cleared before the rebuild pass.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using xys.UI;
using xd;
using TileProtocol;

public class M3WorldServer : M3UI2DFrame
{
	public M3TileObjects TileScroll;
	public GameObject closeButton;
	public GameObject BiaoTiText;
	/// <summary>
	/// Public and static, so it is reachable without a frame reference; it is reset on init and on
	/// destroy.
	/// </summary>
	public static Material BrightMaterial = null;
	private UILabel BiaoTiLabel;
	private static int[] Radius = new int[10]{
		1, 3, 5, 6, 7, 8, 9, 10, 11, 12
	};
	#region - 内置回调 -
	private void Awake()
	{
		Init();
	}
	void OnDestroy()
	{
		BrightMaterial = null;
	}
	private void Init()
	{
		BrightMatInit();
		#region - scroll -
		TileScroll.ForceAwake();
		TileScroll.Init();
		TileScroll.SetDragSvGap(M3CC_LABEL.GetSvGap());
		InitTabItem();
		#endregion
		#region - 交互事件 -
		this.SFader_s.InitTk2dSprite(this.gameObject);
		BiaoTiLabel = M3CC_LABEL.FindCall_labelX(BiaoTiText, "Label");
		BiaoTiLabel.text = mb.GetLangByTag("world_map_title");
		UIEventListener.Get(this.closeButton).onClick = this.M3UI_onCloseGUI;
		#endregion
	}

	private void BrightMatInit()
	{
		BrightMaterial = null;
		// A missing resource leaves BrightMaterial null. Otherwise a copy of the loaded material
		// is stored rather than the asset itself.
		Material tLoad = Resources.Load("Mats&Textures/flashServerBright material") as Material;
		if (null == tLoad)
		{
			return;
		}
		BrightMaterial = GameObject.Instantiate(tLoad) as Material;
	}

	private void InitTabItem()
	{
		TileSurface[] tab2 = TileScroll.GetTab();
		for (int K = 0; K < tab2.Length; ++K)
		{
			// Every tab entry must be an M3TileServer, or the cast throws.
			M3TileServer tTile = (M3TileServer)tab2[K];
			tTile.Init();
		}
	}
	private void M3UI_onCloseGUI(GameObject go)
	{
		M3CC_LABEL.PlayCloseSound();
		FrameOnDismissed();
		DismissPanel();
	}
	public static void M3UI_CheckFrameOnDis()
	{
		M3WorldServer tThis = M3UI2DParent.Find<M3WorldServer>();
		if (null == tThis)
		{
			return;
		}
		tThis.FrameOnDismissed();
		tThis.DismissPanel();
	}
	#endregion
	/// <summary>
	/// Returns the first radius r for which r*r*6 exceeds num. For num 40: 1*6 = 6 and 3*3*6 = 54
	/// &gt; 40, so it returns 3. Any num of 864 or more falls through and returns 1.
	/// </summary>
	private static int GetNumSlice(int num)
	{
		int LKGroup = 6;
		int retSlice = 1;
		for (int K = Radius.Length, I = 0; I < K; ++I)
		{
			int Gapp = Radius[I] * Radius[I] * LKGroup;
			if (num < Gapp)
			{
				retSlice = Radius[I];
				break;
			}
		}
		return	Mathf.Max(1 , retSlice);
	}
	#region ToBuild	-
	public void ToBuild()
	{
		int tCapacity = (int)xd_gameware.GetCmndef(111, 3);
		if (tCapacity != TileScroll.Capa)
		{
			M3TileServer.FirstOnChanged = true;
			// A new capacity resets the scroll and resizes the center tile before the location is
			// set.
			TileScroll.ResetPosition();
			TileScroll.SetCapacity(tCapacity);
			TileServerRescale();

			int tServerId = mb_server_sp.GetTileID(ChaID.sServerId);
			int remain;
			// DivRem on the zero-based tile ID gives row and column: with capacity 5, tile 12
			// gives 11 / 5, so sliceX 2 and remain 1.
			int sliceX = System.Math.DivRem(tServerId-1, tCapacity, out remain);
			TileScroll.SetLocation(remain, sliceX);
			M3TileServer.FirstOnChanged = false;
		}
		else
		{
			M3TileServer.FirstOnChanged = true;
			TileScroll.ResetVisPosition2();
			int tServerId = mb_server_sp.GetTileID(ChaID.sServerId);
			int remain;
			int sliceX = System.Math.DivRem(tServerId-1, tCapacity, out remain);
			TileScroll.SetLocation(remain, sliceX);
			M3TileServer.FirstOnChanged = false;
		}
		//rebuild
		BuildServer();
	}
	public void M3UI_DOUpdateFader()
	{
		M3CC_LABEL.ForceFadeTo(ref SFader_s);
	}
	private void TileServerRescale()
	{
		TileSurface[] tab2 = TileScroll.GetTab();
		int TileId_12 = 12;
		// Only tab entry 12 is rescaled, so the tab must hold at least 13 tiles.
		M3TileServer tTile12 = (M3TileServer)tab2[TileId_12];
		tTile12.Rescale_SLICEx1();
	}
	private void BuildServer()
	{
		TileSurface[] tab2 = TileScroll.GetTab();
		for (int K = 0; K < tab2.Length; ++K)
		{
			M3TileServer tTile = (M3TileServer)tab2[K];
			tTile.ToBuild();
		}
	}
	#endregion
}
