/*
 * Builds an NGUI scene. Awake finds a story status child and runs a one-time data setup when
 * mb.k_gamelocal is empty. It then lays out a staggered grid of TileBlackearth tiles, each given a
 * map coordinate around TiledConst.map_ccp, and spawns two opposing sets of TutTankAni objects
 * from position assets. Later calls drive that scene: FightDepress routes a TutTankCmd to one tank
 * on either side, BulletAni_Bomb launches a bullet under the opposing container, and the wander
 * methods toggle the first side. Tank slot 0 is never filled, so positions, ship IDs and tanks all
 * line up from index 1.
 */
using System;
using UnityEngine;

public class M3Blackearth : M3UI2DFrame
{
	/// <summary>
	/// Columns per row; together with _numRows it gives the 44 x 12 = 528 tiles built in
	/// InitBlackearth.
	/// </summary>
	private static int _rowSize = 12;
	private static int _numRows = 44;
	/// <summary>
	/// Tile width and height in panel units: rows sit half a tile height apart, and odd rows shift
	/// right by half a tile width.
	/// </summary>
	private static int TileBaseX = 160;
	private static int TileBaseY = 80;
	public GameObject blackCovery;
	private TileBlackearth[,] mTileSlots;
	public GameObject TutTroops;
	public GameObject prefab160x80;
	public GameObject blackScroll;
	public GameObject prefabTankAni;
	public GameObject prefabTankAniAtk2;
	public GameObject ByTankAni;
	public GameObject ByTankAni_atk2;
	/// <summary>
	/// Entry count read from a position asset, not the tank count: loops run from 1 to count - 1,
	/// and the static field is shared by every instance.
	/// </summary>
	public static int StatA_TankAni_atk = 0;
	public static int StatD_TankAni_atk2 = 0;
	/// <summary>
	/// Spawn positions indexed from 1; with 110 slots, a position asset must hold at most 110
	/// entries for the copy loops to stay in range.
	/// </summary>
	private static Vector3[] StatA = new Vector3[110];
	private static Vector3[] StatD = new Vector3[110];
	private GameObject[] STab = new GameObject[0];
	private GameObject[] STab_d = new GameObject[0];
	/// <summary>
	/// Tanks by slot, filled from index 1 by the create methods; the lookups below check for empty
	/// slots before use.
	/// </summary>
	private TutTankAni[] mTankAniTab = new TutTankAni[110];
	private TutTankAni[] mTankAniAtk2 = new TutTankAni[110];

	private TabFader fadeBlack = new TabFader();

	private void Awake()
	{
		this.InitTutACStatus();
		this.InitTutCheckLocal();
		this.InitBlackearth();
		this.InitTabTankAsset();
		this.fadeBlack.Init(this.blackCovery);
	}

	public void M3UI_DOUpdateFader()
	{
		// Input stays blocked while the fade runs; both callbacks are registered before
		// ForceFadeTo starts it, so the block is lifted and GLUE_DOGetCreateChar called when the
		// fade finishes.
		M3GlueRoot.TouchProtect(true);
		this.fadeBlack.SetOnFinished(new EventDelegate.Callback(M3GlueRoot.TouchProtect_dis), true);
		this.fadeBlack.SetOnFinished(new EventDelegate.Callback(M3GlueRoot.GLUE_DOGetCreateChar), true);
		M3CC_LABEL.ForceFadeTo(ref this.fadeBlack);
	}

	private void InitTutCheckLocal()
	{
		// The setup below runs only when mb.k_gamelocal is null or empty; any value skips it
		// entirely.
		if (!string.IsNullOrEmpty(mb.k_gamelocal))
		{
			return;
		}
		patcher.m_path = xd_gameware.GetCachePath();
		// Offline play selects the non-encrypting string reader and online play the encrypting
		// one; the delegate is set before the init calls that follow.
		if (login.playoffline)
		{
			mb.getstr = new mb.getstr_pt(mb.getstr_noencrypt);
		}
		else
		{
			mb.getstr = new mb.getstr_pt(mb.getstr_encrypt);
		}
		mb.mb_ship_init();
		mb.mb_ship_app_init();
		mb.mb_worldmap_init();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	private void InitTutACStatus()
	{
		// The ClipStatus child is used without a null check, so it must exist; only a missing
		// TutStoryStatus component is tolerated.
		GameObject gameObject = M3CC_LABEL.FindCall_objX(base.gameObject, "StoryStage/ClipStatus");
		TutStoryStatus component = gameObject.GetComponent<TutStoryStatus>();
		if (component != null)
		{
			component.Init(this);
		}
	}

	public TutMarch TutMarch_Create(int DstPosX, int DstPosY)
	{
		// The prefab is instantiated under TutTroops; a failed AddChild returns null, otherwise
		// the TutMarch is initialised with the destination.
		GameObject original = M3CC_LABEL.LoadUI("Guide/TutMarch");
		GameObject gameObject = NGUITools.AddChild(this.TutTroops, original);
		if (gameObject == null)
		{
			return null;
		}
		TutMarch component = gameObject.GetComponent<TutMarch>();
		component.Init(DstPosX, DstPosY);
		return component;
	}

	private void InitBlackearth()
	{
		if (this.prefab160x80 == null)
		{
			return;
		}
		float num = (float)M3Blackearth.TileBaseX;
		float num2 = (float)M3Blackearth.TileBaseY;
		// Top-left origin that centres the grid: x = -160 * 6 = -960 and y = 40 * 22 = 880.
		Vector3 vector = new Vector3(-num * (float)((int)((float)M3Blackearth._rowSize / 2f)), num2 * 0.5f * (float)((int)((float)M3Blackearth._numRows / 2f)), 0f);
		this.mTileSlots = new TileBlackearth[M3Blackearth._numRows, M3Blackearth._rowSize];
		for (int i = 0; i < M3Blackearth._numRows; i++)
		{
			for (int j = 0; j < M3Blackearth._rowSize; j++)
			{
				GameObject gameObject = NGUITools.AddChild(this.blackScroll, this.prefab160x80);
				// Each row drops half a tile height and odd rows add half a tile width, giving a
				// staggered layout; row 1, column 0 lands at (-880, 840) and row 43, column 11 at
				// (880, -840).
				float num3 = vector.x + (float)j * num + (float)(i & 1) * (num * 0.5f);
				float num4 = vector.y - (float)i * (num2 * 0.5f);
				Vector3 localPosition = new Vector3(num3, num4, 0f);
				gameObject.transform.localPosition = localPosition;
				TileBlackearth component = gameObject.GetComponent<TileBlackearth>();
				// Slots are stored as [row, column], the same indexing RestrictVisibleLocation
				// uses.
				this.mTileSlots[i, j] = component;
			}
		}
		int ccp = TiledConst.map_ccp;
		// Centres the tiles' map coordinates on the point (map_ccp, map_ccp).
		this.RestrictVisibleLocation(ccp, ccp);
	}

	private void RestrictVisibleLocation(int X, int Y)
	{
		int num = M3Blackearth._numRows / 2;
		int num2 = M3Blackearth._rowSize / 2;
		// Column offsets from the middle column: for _rowSize 12 the two loops fill -6..-1 and
		// then 0..5.
		int[] array = new int[M3Blackearth._rowSize];
		int num3 = num2;
		int i = 0;
		while (num3 > 0)
		{
			array[i] = -num3;
			num3--;
			i++;
		}
		int j = 0;
		while (i < M3Blackearth._rowSize)
		{
			array[i] = j;
			i++;
			j++;
		}
		int num5 = 0;
		int num6 = 0;
		// The base is the centre minus a quarter of the row count (22 / 2 = 11), so the middle row
		// and middle column map back to (X, Y).
		int num7 = X - num / 2;
		int num8 = Y - num / 2;
		for (int k = 0; k < M3Blackearth._numRows; k++)
		{
			// Because k stays below _numRows, the modulo yields k itself; the same holds for l
			// below.
			num6 = (M3Blackearth._numRows + k) % M3Blackearth._numRows;
			for (int l = 0; l < M3Blackearth._rowSize; l++)
			{
				num5 = (M3Blackearth._rowSize + l) % M3Blackearth._rowSize;
				TileBlackearth tileBlackearth = this.mTileSlots[num6, num5];
				// One column to the right raises mapX by one and lowers mapY by one; each pair of
				// rows adds one to both, and odd rows add one more to mapX. Row 22, column 6
				// (offset 0) gives mapX = X - 11 + 0 + 11 + 0 = X and mapY = Y.
				tileBlackearth.mapX = num7 + array[l] + k / 2 + (k & 1);
				tileBlackearth.mapY = num8 - array[l] + k / 2;
				tileBlackearth.SetUpdateCFalse();
			}
		}
	}

	private static void FromStation_a()
	{
		// If the asset is missing, StatA_TankAni_atk keeps its previous value (0 at first), which
		// limits how many tanks CreateStation6s_atk builds.
		string path = "mb/-blackearth-station-a";
		PositionHolder positionHolder = Resources.Load<PositionHolder>(path);
		if (positionHolder == null)
		{
			return;
		}
		M3Blackearth.StatA_TankAni_atk = positionHolder.content.Length;
		// Index 0 is skipped so StatA lines up with the 1-based tank slots; the asset is unloaded
		// once its content is copied.
		for (int i = 1; i < M3Blackearth.StatA_TankAni_atk; i++)
		{
			M3Blackearth.StatA[i] = positionHolder.content[i];
		}
		Resources.UnloadAsset(positionHolder);
	}

	private static void FromStation_d()
	{
		// Mirrors FromStation_a for the second side, filling StatD and StatD_TankAni_atk2.
		string path = "mb/-blackearth-station-d";
		PositionHolder positionHolder = Resources.Load<PositionHolder>(path);
		if (positionHolder == null)
		{
			return;
		}
		M3Blackearth.StatD_TankAni_atk2 = positionHolder.content.Length;
		for (int i = 1; i < M3Blackearth.StatD_TankAni_atk2; i++)
		{
			M3Blackearth.StatD[i] = positionHolder.content[i];
		}
		Resources.UnloadAsset(positionHolder);
	}

	private void CreateStation6s_atk()
	{
		// Ship ID per tank slot, indexed like StatA; entry 0 is never read because the loop starts
		// at 1.
		int[] array = new int[]
		{
			10001,
			10007,
			10007,
			10007,
			10007,
			10007,
			10007,
			10006,
			10006,
			10006,
			10006,
			10006,
			10006,
			10005,
			10005,
			10005,
			10005,
			10005,
			10005,
			10017,
			10017,
			10017,
			10017,
			10017,
			10017,
			10016,
			10016,
			10016,
			10016,
			10016,
			10016,
			10034,
			10034,
			10016,
			10016,
			10034,
			10034,
			10037,
			10037,
			10037,
			10037,
			10037,
			10037,
			10036,
			10036,
			10036,
			10036,
			10036,
			10036,
			10035,
			10035,
			10035,
			10035,
			10035,
			10035,
			10034,
			10034,
			10034,
			10034,
			10034,
			10034,
			10035,
			10035,
			10035,
			10035,
			10035,
			10035,
			10037,
			10037,
			10037,
			10037,
			10037,
			10037,
			10014,
			10014,
			10014,
			10014,
			10014,
			10014,
			10037,
			10037,
			10037,
			10037,
			10037,
			10037,
			10036,
			10036,
			10036,
			10036,
			10036,
			10036,
			10004,
			10004,
			10004,
			10004,
			10004,
			10004,
			10036,
			10036,
			10036,
			10036,
			10036,
			10036,
			10035,
			10035,
			10035,
			10035,
			10035,
			10035
		};
		// The count is capped by both the asset length and this 109-entry table, so at most 108
		// tanks (slots 1 to 108) are made.
		int num = Mathf.Min(M3Blackearth.StatA_TankAni_atk, array.Length);
		Vector3 localPosition = this.ByTankAni.transform.localPosition;
		for (int i = 1; i < num; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.ByTankAni, this.prefabTankAni);
			Transform transform = gameObject.transform;
			transform.localPosition = M3Blackearth.StatA[i];
			TutTankAni component = gameObject.GetComponent<TutTankAni>();
			component.AutoShipID = array[i];
			// Each tank gets this scene and the container's local position before Init; this side
			// builds with ToBuild(1, 0), the other with ToBuild(0, 0).
			component.SetCScene(this, localPosition);
			component.Init();
			component.ToBuild(1, 0);
			this.mTankAniTab[i] = component;
		}
	}

	private void CreateStation6s_atk2()
	{
		int[] array = new int[]
		{
			10001,
			10003,
			10003,
			10006,
			10006,
			10003,
			10003,
			10013,
			10013,
			10016,
			10016,
			10013,
			10013,
			10033,
			10033,
			10036,
			10036,
			10033,
			10033,
			10004,
			10004,
			10004,
			10004,
			10004,
			10004,
			10014,
			10014,
			10015,
			10015,
			10014,
			10014,
			10034,
			10034,
			10035,
			10035,
			10034,
			10034,
			10004,
			10004,
			10006,
			10006,
			10006,
			10006,
			10012,
			10012,
			10016,
			10016,
			10012,
			10012,
			10032,
			10032,
			10036,
			10036,
			10034,
			10034,
			10033,
			10033,
			10033,
			10033,
			10033,
			10033,
			10032,
			10032,
			10032,
			10032,
			10032,
			10032,
			10037,
			10034,
			10037,
			10037,
			10034,
			10037,
			10014,
			10014,
			10015,
			10015,
			10016,
			10016,
			10012,
			10012,
			10012,
			10012,
			10012,
			10012,
			10013,
			10013,
			10013,
			10013,
			10013,
			10013
		};
		// Capped the same way; the 91-entry table allows at most 90 tanks on this side.
		int num = Mathf.Min(M3Blackearth.StatD_TankAni_atk2, array.Length);
		Vector3 localPosition = this.ByTankAni_atk2.transform.localPosition;
		for (int i = 1; i < num; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.ByTankAni_atk2, this.prefabTankAniAtk2);
			Transform transform = gameObject.transform;
			transform.localPosition = M3Blackearth.StatD[i];
			TutTankAni component = gameObject.GetComponent<TutTankAni>();
			component.AutoShipID = array[i];
			component.SetCScene(this, localPosition);
			component.Init();
			component.ToBuild(0, 0);
			this.mTankAniAtk2[i] = component;
		}
	}

	private void InitTabTankAsset()
	{
		// Effects and timer are initialised only when M3GameTe reports no timer, so later
		// instances reuse them.
		if (M3GameTe.isTimerNull())
		{
			M3GameTe.InitEffect();
			M3GameTe.InitTimer();
		}
		// Containers by act: STab maps act 1 to ByTankAni and act 2 to ByTankAni_atk2, STab_d maps
		// each act to the opposite container, and index 0 is null in both.
		this.STab = new GameObject[]
		{
			null,
			this.ByTankAni,
			this.ByTankAni_atk2
		};
		this.STab_d = new GameObject[]
		{
			null,
			this.ByTankAni_atk2,
			this.ByTankAni
		};
		// Each position load must come before its create call, because creation reads the count
		// and positions the load fills.
		M3Blackearth.FromStation_a();
		this.CreateStation6s_atk();
		M3Blackearth.FromStation_d();
		this.CreateStation6s_atk2();
	}

	public GameObject GetSTab(int act)
	{
		// No range check: act 0 returns null, and values above 2 throw IndexOutOfRangeException.
		return this.STab[act];
	}

	public GameObject GetSTab_d(int act)
	{
		return this.STab_d[act];
	}

	public int GetAtkType(int atkpos)
	{
		// Reads only the first side's table; an empty slot reports attack type 0.
		TutTankAni tutTankAni = this.mTankAniTab[atkpos];
		if (tutTankAni == null)
		{
			return 0;
		}
		return tutTankAni.GetAtkType();
	}

	public void SetWanderAtk()
	{
		// Walks slots 1 to StatA_TankAni_atk - 1 of the first side only, skipping empty slots;
		// StopWanderAtk does the same.
		int stat4a_TankAni_atk = M3Blackearth.StatA_TankAni_atk;
		for (int i = 1; i < stat4a_TankAni_atk; i++)
		{
			TutTankAni tutTankAni = this.mTankAniTab[i];
			if (tutTankAni != null)
			{
				tutTankAni.BeWander();
			}
		}
	}

	public void StopWanderAtk()
	{
		int stat4a_TankAni_atk = M3Blackearth.StatA_TankAni_atk;
		for (int i = 1; i < stat4a_TankAni_atk; i++)
		{
			TutTankAni tutTankAni = this.mTankAniTab[i];
			if (tutTankAni != null)
			{
				tutTankAni.StopWander();
			}
		}
	}

	public void BulletAni_Bomb(int id, int act, int bt, Vector3 sPos, ref FleetSCard_zd zd, EventDelegate.Callback callback)
	{
		// bt, id and act are combined into one key for the flight direction table.
		int index = M3CC_zd.ToU32(bt, id, act);
		Vector3 vector = M3CC_zd.zdFlightMap[index];
		GameObject sTab_d = this.GetSTab_d(act);
		// FlightDist_zd is scaled by 0.001, so a value of 2000 gives factor 2 and the bullet ends
		// twice the direction vector away from sPos.
		float num = (float)M3CC_zd.FlightDist_zd * 0.001f;
		Vector3 a = vector * num;
		Vector3 endPos = sPos + a;
		// The bullet is parented under the container opposite to act, via STab_d; zd is read only
		// for its speed.
		BulletAni bulletAni = BulletAni.BulletAni_Create(sTab_d, endPos, M3CC_zd.BulletPrefabPath);
		bulletAni.AddOnComplete(callback);
		bulletAni.ToBuild(id, act);
		bulletAni.ScaleXY(0.5f);
		bulletAni.ToRun(sPos, 0, zd.zdSpeed);
	}

	public void FightDepress(TutTankCmd ccCmd)
	{
		TutTankAni[] array = null;
		TutTankAni[] array2 = null;
		// act 2 makes mTankAniAtk2 the acting table and mTankAniTab the defending one; any other
		// act swaps the two.
		if (ccCmd.act == 2)
		{
			array2 = this.mTankAniAtk2;
			array = this.mTankAniTab;
		}
		else
		{
			array2 = this.mTankAniTab;
			array = this.mTankAniAtk2;
		}
		// byBt 1 makes the acting tank at byPosA attack, and byBt 2 makes the defending tank at
		// byPosD react; other byBt values and empty slots change nothing.
		if (ccCmd.byBt == 1)
		{
			TutTankAni tutTankAni = array2[(int)ccCmd.byPosA];
			if (tutTankAni == null)
			{
				return;
			}
			tutTankAni.SetBtCmd(ccCmd);
			tutTankAni.BeBtAtk();
		}
		else if (ccCmd.byBt == 2)
		{
			TutTankAni tutTankAni2 = array[(int)ccCmd.byPosD];
			if (tutTankAni2 == null)
			{
				return;
			}
			tutTankAni2.SetBtCmd(ccCmd);
			tutTankAni2.BeBtD1();
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
