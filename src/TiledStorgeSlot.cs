/*
 * Draws one reusable map tile and its overlays from cached tile data, and keeps shared map state
 * in step with what the tile shows. Setting mapX or mapY hides every overlay, sets the tile's
 * depth and marks the slot dirty; the next ForceSetUpdate call does the actual drawing.
 * ForceSetUpdate draws off-screen tiles as plain terrain through ForceBeStatic. For on-screen
 * tiles it branches on the cached entry's byType to show a city, resource, wild mech, horde
 * building, throne/airport or terrain tile, attaching pooled overlay objects that link back to
 * this slot through their Tile field. Static registries in TiledStorge and TiledConst record which
 * slot holds the player's land and each capital site, and a per-slot protect countdown coroutine
 * is stopped before every redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TiledStorgeSlot : MonoBehaviour {
	[HideInInspector]
	public Transform mTrans;
	public UILabel cityNameLabel;
	public tk2dSprite cityImg;
	public tk2dSlicedSprite cityNameBG;
	public GameObject cityGrade;
	public tk2dSprite cityProtect;
	private tk2dSprite myGradeBG;
	private UILabel myGradeLabel;
	private Transform myNameBGTrans;
	/// <summary>
	/// Sprite used for resource, horde building and unmatched wild mech tiles; it is also the name
	/// FastTiledName builds for key 43.
	/// </summary>
	const string BeStatic = "zombie-tiled-43";
	/// <summary>
	/// Indexed by entry.byBeCapture for type 1 tiles, so that value must be 0, 1 or 2.
	/// </summary>
	private static string[] BeOccups = { "island_level_border", "island_level_capture", "island_level_capture_1" };
	const string BeOccupsBdr = "mech_level_border";
	/// <summary>
	/// Indexed by bySubtype4 - 100: subtype 100 gives the throne sprite and subtypes 101 to 104
	/// give the four airport sprites.
	/// </summary>
	private static string[] sTiled_throne = { "throne_201",
		"airport_01", "airport_02", "airport_03", "airport_04" };
	/// <summary>
	/// Static scratch buffer shared by all slots. It holds one edge mode per entry of
	/// TiledBuildData.s_BuildSList and is valid only during one TiledSetHordeLineStateRound call.
	/// </summary>
	private static byte[] edgeCacheList = new byte[32];
	private Transform myTiledTrans;
	/// <summary>
	/// Replaced in Init by cityImg's starting local z; depth offsets are added to this base.
	/// </summary>
	private float myBaseZ = 8f;
	/// <summary>
	/// -1 marks a slot that has not been placed yet, so the first real coordinate always counts as
	/// a change.
	/// </summary>
	public int mapCoordX = -1;
	public int mapCoordY = -1;
	/// <summary>
	/// The setter does work only when the value changes. It marks the slot dirty, hides overlays
	/// and re-sorts depth, and it leaves drawing to ForceSetUpdate.
	/// </summary>
	public int mapX {
		get {
			return this.mapCoordX;
		}
		set {
			if (this.mapCoordX != value) {
				mapTiledChanged = true;
				mapCoordX = value;
                ForceNoMatch();

				// For a tile at (10, 20), Z_addn is (map_maxnum - 30) * 0.006, so each step in X
				// or Y lowers z by 0.006. A capital site takes off another 0.02.
				float z = Capital_Z_addn() + Z_addn();
				myTiledTrans.localPosition = new Vector3(0, 0, myBaseZ + z);
			}
		}
	}
	public int mapY {
		get {
			return this.mapCoordY;
		}
		set {
			if (this.mapCoordY != value) {
				mapTiledChanged = true;
				mapCoordY = value;
                ForceNoMatch();

				float z = Capital_Z_addn() + Z_addn();
				myTiledTrans.localPosition = new Vector3(0, 0, myBaseZ + z);
			}
		}
	}
    /// <summary>
    /// Draws the tile as off-screen terrain, then asks TiledStorge to refresh its fade focus stats.
    /// </summary>
    public void TiledForceBeStatic() {
        ForceBeStatic();
        TiledStorge.StatsUpdateFadeFocus();
    }
    /// <summary>
    /// Tiles with larger X + Y get a smaller offset, so z falls steadily toward the high-coordinate
    /// corner.
    /// </summary>
    private float Z_addn() {
        float nSum = TiledConst.map_maxnum - mapCoordY - mapCoordX;
        return nSum * 0.006f;
    }

    /// <summary>
    /// Linear scan of the first capital_maxnum capital sites; any match returns the fixed -0.02
    /// offset.
    /// </summary>
    private float Capital_Z_addn() {
        int kingsNum = TiledConst.capital_maxnum;
        for (int idx = 0; idx < kingsNum; ++idx) {
            TiledPoint kSite = TiledConst.MySite[idx];
            if (mapCoordX == kSite.x && mapCoordY == kSite.y) {
                return -0.02f;
            }
        }
		return 0f;
	}
    /// <summary>
    /// TP is the neighbour offset from GetNeighour, and (0, 0) means the main map. X2 and Y2 are
    /// the coordinates shifted back by TP times map_crisis. Only main-map tiles can swap key 43 for
    /// a black-earth or image tile, and only they keep a horde line overlay.
    /// </summary>
    private void TiledSetEdgeEarthTile(ref TiledPoint TP,
	                                   int X2,
	                                   int Y2) {
        M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);

        int keyId = TiledConst.GetEdgeEarthTile(X2, Y2);
        if (TP.x == 0 && TP.y == 0) {
            if (keyId == 43) {
                int altitude32 = mb.TiledToInt32((UInt16)X2, (UInt16)Y2);

                // While the borderlands check is true, key 43 is kept and no other image is looked
                // up.
                if (TiledStorge.CheckBorderlands()) {
                    keyId = 43;
                } else if (TiledConst.Blackearth(X2, Y2)) {
                    keyId = mb.GetBlackTile(X2, Y2);
                } else {
                    keyId = mb.GetTiledImg(X2, Y2);
                }
            }

            string tiledTile = FastTiledName(keyId);
            cityImg.spriteId = cityImg.GetSpriteIdByName(tiledTile);
            TiledSetHordeLineStateRound();
        } else {
            string tiledTile = FastTiledName(keyId);
            cityImg.spriteId = cityImg.GetSpriteIdByName(tiledTile);
            // Neighbour copies release any line overlay left from earlier coordinates.
            CheckHordeLineFalse(ref myLine);
        }
	}
	/// <summary>
	/// Fallback drawing for tiles with no cached entry or an unhandled type. Black-earth and
	/// neighbour tiles lose their mesh collider. Main-map tiles rebuild the sprite only when its
	/// object is active.
	/// </summary>
	private void ForceSetTiled() {
        ForceNoMatch();

		TiledPoint TP = TiledConst.GetNeighour(mapCoordX, mapCoordY);
		// Example: with TP = (1, 0) and map_crisis = M, X2 = mapCoordX - M and Y2 = mapCoordY.
		int X2 = mapCoordX - TP.x * TiledConst.map_crisis;
		int Y2 = mapCoordY - TP.y * TiledConst.map_crisis;
		TiledSetEdgeEarthTile(ref TP, X2, Y2);

		if (GetDeathBoundsChecked()) {
            TiledMeshColRemove();
		} else if (TP.x != 0 || TP.y != 0) {
			TiledMeshColRemove();
		} else if (GetCityImageActive(cityImg)) {
			cityImg.Build();
		}
	}

	static private bool GetCityImageActive(tk2dSprite s) {
		return NGUITools.GetActiveSelf(s.gameObject);
	}

	private bool GetDeathBoundsChecked() {
		return TiledConst.Blackearth(mapCoordX, mapCoordY);
	}

	// Use this for initialization
	void Awake() {
		mTrans = transform;
		Init();
	}

	private void Init() {
        myTiledTrans = cityImg.transform;
        // Read before any coordinate is set, so later depth offsets are relative to the prefab's
        // own depth.
        myBaseZ = myTiledTrans.localPosition.z;
		myNameBGTrans = M3CC_LABEL.FindCall(mTrans, "p-iLabel");

		myGradeBG = M3CC_LABEL.Tk2D_FindCall_imgX(cityGrade, "SpriteBG");
		myGradeLabel = M3CC_LABEL.FindCall_labelX(cityGrade, "Label");
		M3CC_LABEL.SetTeLabelScale(myGradeLabel, M3CC_LABEL.FONT_MEMO_007);
		M3CC_LABEL.SetTeLabelScale(cityNameLabel, M3CC_LABEL.FONT_MEMO_005);

        // Every slot starts with all overlays hidden and no pooled overlays held.
        ForceNoMatch();
    }

    /// <summary>
    /// Hides the name, background, protect icon and grade badge, and releases the pooled build,
    /// wild mech, line and mineral overlays. The slave icon is only hidden; its reference stays in
    /// mySlaveState.
    /// </summary>
    private void ForceNoMatch()
    {
		SetNameBGSpriteInst(cityNameBG, false);
        M3CC_LABEL.SetTk2DSpriteInst(cityProtect, false);
        M3CC_LABEL.SetTeLabelInst(cityNameLabel, false);
        M3CC_LABEL.SetButtonIcon(cityGrade, false);

		SetSlaveBorderVis(mySlaveState, false);
		CheckHordeBuildFalse(ref myBuildState);
		CheckWildmechFalse(ref myWildmechState);
		CheckHordeLineFalse(ref myLine);
		CheckMineralFalse(ref myMineralState);
    }

	/// <summary>
	/// Only on the player's own server does the slot at the player's position become MyLand. On
	/// another server MyLand is cleared, whatever this slot's coordinates are.
	/// </summary>
	private void TiledCheckMyLand() {
		if (ChaID.sGuestServerId == ChaID.sServerId) {
			int mX = ChaID.sData.wPosX1;
			int mY = ChaID.sData.wPosY2;
			if (mapCoordX == mX && mapCoordY == mY) {
				TiledStorge.MyLand = this;
			}
		} else {
			TiledStorge.MyLand = null;
		}
	}

	/// <summary>
	/// Clears only when this slot is the registered one, so another slot's claim survives.
	/// </summary>
	private static void TiledCheckMyLandClear(TiledStorgeSlot slot) {
		if (TiledStorge.MyLand == slot) {
			TiledStorge.MyLand = null;
		}
	}
	/// <summary>
	/// Cheap drawing used for off-screen tiles. Black-earth tiles with a throne cache entry get the
	/// full throne drawing and return early, so they skip the collider removal at the end. Every
	/// other path drops the collider.
	/// </summary>
	private void ForceBeStatic() {
		ForceNoMatch();

		bool bBlefield = TiledStorge.CheckBorderlands();
		bool deadBnd = GetDeathBoundsChecked();
		if (deadBnd && !bBlefield) {
			if (TiledThroneData.CheckThroneCache(mapCoordX, mapCoordY)) {
				TiledCheckMyLandClear(this);
				TiledSetKingsLandCheck();
				return;
			} else {
				TiledCheckKingsLandClear(this);
			}

			M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
			// Black-earth tiles pick their image from their own coordinates, not from
			// neighbour-shifted ones.
			int keyId = mb.GetBlackTile(mapCoordX, mapCoordY);
			string tiledTile = FastTiledName(keyId);
			cityImg.spriteId = cityImg.GetSpriteIdByName(tiledTile);
		} else {
			TiledCheckKingsLandClear(this);

			TiledPoint TP = TiledConst.GetNeighour(mapCoordX, mapCoordY);
			int X2 = mapCoordX - TP.x * TiledConst.map_crisis;
			int Y2 = mapCoordY - TP.y * TiledConst.map_crisis;
			TiledSetEdgeEarthTile(ref TP, X2, Y2);

			TiledCheckMyLand();
		}
		TiledMeshColRemove();
	}

    /// <summary>
    /// Destroys the collider component and nulls the reference, so a second call does nothing.
    /// </summary>
    private void TiledMeshColRemove()
    {
		if (cityImg.meshCollider != null) {
            GameObject.Destroy(cityImg.meshCollider);
			cityImg.meshCollider = null;
		}
	}

	/// <summary>
	/// Shows the coordinates as an "x,y" label over the edge terrain sprite: cyan on black earth,
	/// green elsewhere.
	/// </summary>
	private void StaticBeFloor() {
		M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
		M3CC_LABEL.SetTeLabelInst(cityNameLabel, true);
		SetNameBGSpriteInst(cityNameBG, true);
		bool deadBnd = GetDeathBoundsChecked();
		if (deadBnd) {
			cityNameLabel.color = Color.cyan;
		} else {
			cityNameLabel.color = Color.green;
		}
		TiledPoint TP = TiledConst.GetNeighour(mapCoordX, mapCoordY);
		int X2 = mapCoordX - TP.x * TiledConst.map_crisis;
		int Y2 = mapCoordY - TP.y * TiledConst.map_crisis;
		int keyId = TiledConst.GetEdgeEarthTile(X2, Y2);
		string tiledTile = FastTiledName(keyId);
		cityImg.spriteId = cityImg.GetSpriteIdByName(tiledTile);

		string tsStr = SpeedString.Format("{0},{1}",
		                                  mapCoordX,
		                                  mapCoordY);
		cityNameLabel.text = tsStr;
		g_PrintedSize(cityNameLabel);
    }

    /// <summary>
    /// Must be set through SetCScene before ForceSetUpdate or CheckOutsideScreen, because both
    /// dereference it.
    /// </summary>
    TiledStorge mCScene;
	public void SetCScene(TiledStorge obj) {
		this.mCScene = obj;
	}

	/// <summary>
	/// Dirty flag. ForceSetUpdate returns at once unless a coordinate change or PreForceSetUpdate
	/// has set it, and it resets the flag at the end.
	/// </summary>
	private bool mapTiledChanged = false;
	public void PreForceSetUpdate() {
		mapTiledChanged = true;
	}

	/// <summary>
	/// Removes this slot from every shared registration. Index 0 also hides its signet and the
	/// shared protect widget. Other indices hide only their signet, and the loop stops at the first
	/// match.
	/// </summary>
	private static void TiledCheckKingsLandClear(TiledStorgeSlot slot) {
		if (TiledStorge.MyLand == slot) {
			TiledStorge.MyLand = null;
		}
		if (TiledConst.MyTile[0] == slot) {
            M3CC_LABEL.SetSignetIcon(TiledConst.MySignet[0], false);
            ProtectStateShortcut.SetProtectStateVis(
			                                   TiledConst.MyProtect, false);
			TiledConst.MyTile[0] = null;
		}
		
		for (int idx = 1; idx < TiledConst.capital_maxnum; ++idx) {
			if (TiledConst.MyTile[idx] == slot){
                M3CC_LABEL.SetSignetIcon(TiledConst.MySignet[idx], false);
				TiledConst.MyTile[idx] = null;
				break;
			}
		}
	}


	/// <summary>
	/// Registers the slot at the first capital site index whose coordinates match; slots at other
	/// coordinates register nothing.
	/// </summary>
	private static void TiledCheckKingsLandAttach(TiledStorgeSlot slot) {
		for (int idx = 0; idx < TiledConst.capital_maxnum; ++idx) {
			int X2 = TiledConst.MySite[idx].x;
			int Y2 = TiledConst.MySite[idx].y;
			if (slot.mapCoordX == X2 && slot.mapCoordY == Y2) {
				TiledConst.MyTile[idx] = slot;
				break;
			}
		}
	}

	/// <summary>
	/// Subtypes above 100 get the airport shield, exactly 100 gets the capital shield, and all
	/// lower values get shield-3.
	/// </summary>
	private void CheckCityProtect(TiledName entry) {
        if(entry.bySubtype4 > 100) {
            cityProtect.spriteId
                    = cityProtect.GetSpriteIdByName("protect-airport");
        } else if (entry.bySubtype4 == 100) {
            cityProtect.spriteId
                    = cityProtect.GetSpriteIdByName("protect");
        } else {
            cityProtect.spriteId
                    = cityProtect.GetSpriteIdByName("shield-3");
		}
	}

	/// <summary>
	/// Throne drawing for off-screen tiles, matching the type 3 branch of ForceSetUpdate plus its
	/// protect handling. It returns before drawing anything when no cached entry exists.
	/// </summary>
	private void TiledSetKingsLandCheck() {
		TiledName entry = TiledStorgeCacheData.GetTiled(mapCoordX, mapCoordY);
        if (entry == null) return;
        // Example: subtype 100 gives SIdx 0 (capital) and subtype 102 gives SIdx 2 (the second
        // airport sprite).
        int SIdx = entry.bySubtype4 - 100;
        M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
        cityImg.spriteId = cityImg.GetSpriteIdByName(
                                                     sTiled_throne[SIdx]);
        cityImg.Build();
        if (SIdx == 0) {
            TileSetCapitalStatus(SIdx, entry);
        } else if (SIdx > 0) {
            TileSetAirportStatus(SIdx, entry);
        }

        CheckCityProtect(entry);
        bool bProtectedOn = CheckTileIsCapital(entry);
        // The capital is left out here because TileSetCapitalStatus starts its timer through
        // TileSetProtectState.
        if (bProtectedOn != true && entry.nProtectTe > 0) {
            int endTimeSec = entry.nProtectTe;
            Begin(endTimeSec, entry.bySubtype4);
        }
        TiledCheckKingsLandAttach(this);
	}

	private static void SetNameBGSpriteInst(tk2dSlicedSprite s, bool inst) {
		if (s == null) {
			return;
		}
		M3CC_LABEL.SetButtonIcon(s.gameObject, inst);
	}

    /// <summary>
    /// Background width is min(130, 6 + (printed width + 0.15) * scale.x). With a printed width of
    /// 40 and scale 2 this gives 86.3, so the background is 86.3 by 22 and the method returns 86.
    /// </summary>
    private int g_PrintedSize(UILabel label) {
        float vs = label.cachedTransform.localScale.x;
        Vector2 offset = label.font.CalculatePrintedSize(label.text,
                                                         label.supportEncoding,
                                                         label.symbolStyle);
        //再加上笔划边缘偏移！
        float x_len = Mathf.Min(
                                130f,
                                6f + (offset.x + 0.15f) * vs
                                );

        cityNameBG.dimensions = new Vector2(x_len,
                                              22);

        return Mathf.FloorToInt(x_len);
    }


	/// <summary>
	/// True only for type 3 with subtype 100; airports have higher subtypes and fail this test.
	/// </summary>
	private static bool CheckTileIsCapital(TiledName entry) {
		return entry.byType == 3 &&
			entry.bySubtype4 == 100;
	}

    public bool CheckOutsideScreen()
    {
		return mCScene.OutsideScreen(this);
	}
	/// <summary>
	/// Main redraw. Stopping the countdown first keeps one started for earlier coordinates from
	/// driving this slot's protect icon.
	/// </summary>
	public void ForceSetUpdate() {
		if (!mapTiledChanged) {
			return;
		}
        base.StopCoroutine("ProtectCooldown");
        
		// Off-screen tiles skip kings-land attachment and horde lines, but TiledCheckMyLand still
		// runs and the dirty flag is still cleared.
		if (mCScene.OutsideScreen(this)) {
			ForceBeStatic();
		} else {
		TiledName entry = TiledStorgeCacheData.GetTiled(mapCoordX, mapCoordY);
		if (entry != null) {
			// Type 2 is a city tile with a name label, a post icon and no grade badge.
			if (entry.byType == 2) {
				cityImg.spriteId = cityImg.GetSpriteIdByName(
					"world_island_0");
				cityImg.Build();
				M3CC_LABEL.SetButtonIcon(cityGrade, false);
				M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
				M3CC_LABEL.SetTeLabelInst(cityNameLabel, true);
				CheckHordeBuildFalse(ref myBuildState);
				CheckWildmechFalse(ref myWildmechState);
				CheckMineralFalse(ref myMineralState);
				SetNameBGSpriteInst(cityNameBG, true);
				myNameBGTrans.localPosition
					= TiledConst.My_nameBG_site[0];
				TiledSetPostIcon(entry);

				// The label reads "[nick] name" inside NGUI color tags. It uses the first color
				// for the player or the same horde and the second color for anyone else; with no
				// nick, only the name is shown.
				string hordeNick = string.Empty;
				if (string.IsNullOrEmpty(entry.szHordeNick) != true) {
					hordeNick = string.Format("[{0}] ",
					                          entry.szHordeNick);
				}
				if (ChaID.isSelf(entry.name)) {
					string tsStr = string.Format("[77D966]{0}{1}[-]",
					                             hordeNick,
					                             entry.name);
					cityNameLabel.text = tsStr;
				} else if (HordeAnnounce.isSameHorde(entry.szHordeName)) {
					string tsStr = string.Format("[77D966]{0}{1}[-]",
					                             hordeNick,
					                             entry.name);
					cityNameLabel.text = tsStr;
				} else {
					string tsStr = string.Format("[C0504A]{0}{1}[-]",
					                             hordeNick,
					                             entry.name);
					cityNameLabel.text = tsStr;
				}
				g_PrintedSize(cityNameLabel);
			} else if (entry.byType == 1) {
				// Type 1 shows a grade badge chosen by capture state, the level number and a
				// mineral overlay.
				cityImg.spriteId = cityImg.GetSpriteIdByName(BeStatic);
				cityImg.Build();
				string levelScard = BeOccups[entry.byBeCapture];
				myGradeBG.spriteId = myGradeBG.GetSpriteIdByName(levelScard);
				myGradeLabel.text = entry.byLevel3.ToString();
				TiledSetMineralState(entry);
				CheckWildmechFalse(ref myWildmechState);
				CheckHordeBuildFalse(ref myBuildState);
				M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
				M3CC_LABEL.SetButtonIcon(cityGrade, true);
				M3CC_LABEL.SetTeLabelInst(cityNameLabel, false);
				SetNameBGSpriteInst(cityNameBG, false);
				SetSlaveBorderVis(mySlaveState, false);
			} else if (entry.byType == 4) {
                // Type 4 keeps the current sprite when it is already one of the NpcTileNameTag
                // names; otherwise it resets to BeStatic.
                string l_str = cityImg.CurrentSprite.name;
                if (!CheckTiledOnNpc(l_str)) {
                    cityImg.spriteId = cityImg.GetSpriteIdByName(BeStatic);
                }
                cityImg.Build();
				string levelScard = BeOccupsBdr;
				myGradeBG.spriteId = myGradeBG.GetSpriteIdByName(levelScard);
				myGradeLabel.text = entry.byLevel3.ToString();
				TiledSetWildmechState(entry);
				CheckHordeBuildFalse(ref myBuildState);
				CheckMineralFalse(ref myMineralState);
				M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
				M3CC_LABEL.SetButtonIcon(cityGrade, true);
				M3CC_LABEL.SetTeLabelInst(cityNameLabel, false);
				SetNameBGSpriteInst(cityNameBG, false);
				SetSlaveBorderVis(mySlaveState, false);
			} else if (entry.byType == 5) {
				// Type 5 shows a grade badge with the border sprite and a horde building overlay.
				cityImg.spriteId = cityImg.GetSpriteIdByName(BeStatic);
				cityImg.Build();
				string levelScard = BeOccupsBdr;
				myGradeBG.spriteId = myGradeBG.GetSpriteIdByName(levelScard);
				myGradeLabel.text = entry.byLevel3.ToString();
				TiledSetHordeBuildState(entry);
				CheckWildmechFalse(ref myWildmechState);
				CheckMineralFalse(ref myMineralState);
				M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
				M3CC_LABEL.SetButtonIcon(cityGrade, true);
				M3CC_LABEL.SetTeLabelInst(cityNameLabel, false);
				SetNameBGSpriteInst(cityNameBG, false);
				SetSlaveBorderVis(mySlaveState, false);
			} else if (entry.byType == 3) {
				SetSlaveBorderVis(mySlaveState, false);
				CheckWildmechFalse(ref myWildmechState);
				CheckHordeBuildFalse(ref myBuildState);
				CheckMineralFalse(ref myMineralState);
				M3CC_LABEL.SetButtonIcon(cityGrade, false);
                M3CC_LABEL.SetTk2DSpriteInst(cityImg, true);
				int SIdx = entry.bySubtype4 - 100;
				cityImg.spriteId = cityImg.GetSpriteIdByName(
					sTiled_throne[SIdx]);
				cityImg.Build();
				if (SIdx == 0) {
					TileSetCapitalStatus(SIdx, entry);
				} else if (SIdx > 0) {
					TileSetAirportStatus(SIdx, entry);
				}
			} else {
                ForceSetTiled();
            }
            // The protect sprite is chosen for every cached entry, but only ProtectCooldown makes
            // it visible.
            CheckCityProtect(entry);
            bool bProtectedOn = CheckTileIsCapital(entry);
            if (bProtectedOn != true && entry.nProtectTe > 0)
            {
                int endTimeSec = entry.nProtectTe;
                Begin(endTimeSec, entry.bySubtype4);
            }
		} else {
        	ForceSetTiled();
		}
		// Runs for every on-screen tile, cached or not, so capital registration and horde lines
		// follow the current coordinates.
		TiledCheckKingsLandAttach(this);
		TiledSetHordeLineStateRound();
		}
        TiledCheckMyLand();
        mapTiledChanged = false;
	}
	/// <summary>
	/// While nProtectTe is positive, the airport hides its name, background and signet and stops
	/// there. Otherwise it shows the localized airport name colored by horde and places the signet.
	/// </summary>
	public void TileSetAirportStatus(int SIdx, TiledName entry) {
        bool b = entry.nProtectTe > 0;
        M3CC_LABEL.SetTeLabelInst(cityNameLabel, b == false);
		SetNameBGSpriteInst(cityNameBG, b == false);
		myNameBGTrans.localPosition = TiledConst.My_nameBG_site[2];
		M3CC_LABEL.SetSignetIcon(TiledConst.MySignet[SIdx], b == false);

        if (entry.nProtectTe > 0)
        {
			return;
		}
        string tpStr  = mb.GetLangByTag(M3UIWorld.kingWarNameStr[SIdx]);
		if (HordeAnnounce.isSameHorde(entry.szHordeName)) {
			cityNameLabel.text = "[77D966]"
				+ tpStr + "[-]";
		} else {
			cityNameLabel.text = "[C0504A]"
				+ tpStr + "[-]";
		}
        TileSetSignetSite(TiledConst.MySignet[SIdx], entry, 0);
	}
	/// <summary>
	/// When getCapitalStatus returns 1, the name and background are hidden. The localized style
	/// string is used as a format with one placeholder, filled with the holder's name or the
	/// localized null text.
	/// </summary>
	public void TileSetCapitalStatus(int SIdx, TiledName entry) {
		int vis = TiledConst.getCapitalStatus();
		bool b = vis == 1;
		SetNameBGSpriteInst(cityNameBG, b == false);
		M3CC_LABEL.SetTeLabelInst(cityNameLabel, b == false);
		myNameBGTrans.localPosition = TiledConst.My_nameBG_site[1];
		string headStr = string.Empty;
		string tpStr  = mb.GetLangByTag(
			"kingdom_content_style");
		if (string.IsNullOrEmpty(entry.szCharName)) {
			string nullStr = mb.GetLangByTag("kingdom_content_null");
			headStr = string.Format(tpStr, nullStr);
		} else {
			headStr = string.Format(tpStr, entry.szCharName);
		}

		if (HordeAnnounce.isSameHorde(entry.szHordeName)) {
			cityNameLabel.text = "[77D966]"
				+ headStr + "[-]";
		} else {
			cityNameLabel.text = "[C0504A]"
				+ headStr + "[-]";
		}
        //瞭望塔显示
        TileSetProtectState(entry);
        TileSetSignetSite(TiledConst.MySignet[SIdx], entry, 3);
	}
    /// <summary>
    /// Resizes the name background, reparents the shared signet under this slot and places it left
    /// of the name at x = -(width / 2) - 30. A width of 86 gives x = -73. The signet is hidden when
    /// the entry has no horde name.
    /// </summary>
    private void TileSetSignetSite(HordeSignet sSignet,
	                               TiledName entry,
	                               int sIdxSite) {
		int l_x = g_PrintedSize(cityNameLabel);

		if (string.IsNullOrEmpty(entry.szHordeName) != true) {
			M3CC_LABEL.SetButtonIcon(sSignet.signet, true);
			HordeSignetShortcut.SetSignetX(sSignet,
			                   entry.szHordeNick,
			                   entry.byIconColor,
			                   entry.byIconShape,
			                   entry.byIconPat);
			Transform siTran = sSignet.signet.transform;
			siTran.parent = mTrans;
			Vector3 localXV3 = TiledConst.My_nameBG_site[sIdxSite];

			localXV3.x = -1f * l_x * 0.5f - 30f;
			siTran.localPosition = localXV3;
		} else {
			M3CC_LABEL.SetButtonIcon(sSignet.signet, false);
		}
	}


    /// <summary>
    /// Memoizes the sprite names per key with two-digit padding: key 7 gives "zombie-tiled-07" and
    /// key 43 gives "zombie-tiled-43". The cache is static and grows by one entry per new key.
    /// </summary>
    private static Dictionary<int, string> cacheTiledNames = new Dictionary<int,string>(20);
    private static string FastTiledName(int keyId) {
        if (cacheTiledNames.ContainsKey(keyId)) {
            return cacheTiledNames[keyId];
        }
        string tiled_Name = SpeedString.Format("zombie-tiled-{0:D2}", keyId);
        cacheTiledNames.Add(keyId, tiled_Name);
        return tiled_Name;
    }

	/// <summary>
	/// Pooled line overlay held by this slot, or null when none is attached.
	/// </summary>
	private HordeLineState myLine;
	public HordeLineState EdgeLine {
		get {
			return myLine;
		}
		set {
			myLine = value;
		}
	}

	private HordeBuildState myBuildState;
	public HordeBuildState Build {
		get {
			return myBuildState;
		}
		set {
			myBuildState = value;
		}
	}
	/// <summary>
	/// Release pattern shared by the overlay types: hide it, unlink its Tile, and null the caller's
	/// field through ref so the slot no longer holds it.
	/// </summary>
	private static void CheckHordeBuildFalse(ref HordeBuildState s) {
		if (s == null) {
			return;
		}
		M3CC_LABEL.SetButtonIcon(s.gameObject, false);
		s.Tile = null;
		s = null;
	}
	/// <summary>
	/// Reuses the held overlay or takes a free one from the pool. Subtype 1 shows a fortress with a
	/// health bar. Subtype 2 shows a fortbase with a progress slider only while HordeBuildStatus is
	/// 1. Any other subtype shows its icon, with the same slider rule.
	/// </summary>
	private void TiledSetHordeBuildState(TiledName entry) {
		HordeBuildState s3 = myBuildState;

		if (s3 == null) {
			s3 = HordeBuildState.GetFree();
			s3.Tile = null;
		}
		Vector3 l_v3 = myTiledTrans.localPosition;
		M3CC_LABEL.SetButtonIcon(s3.gameObject, true);
		if (entry.bySubtype4 == 1) {
			s3.SetFortress();
			s3.SetBuildBarFalse();
			s3.SetHealthBar(entry.HordeBuildVal,
			                entry.HordeBuildCurVal);
		} else if (entry.bySubtype4 == 2) {
			s3.SetFortbase();
			s3.SetHealthBarFalse();
			if (entry.HordeBuildStatus == 1) {
				s3.SetSliderBar(entry.HordeBuildVal,
				                entry.HordeBuildCurVal);
			} else {
				s3.SetBuildBarFalse();
			}
		} else {
			s3.SetHealthBarFalse();
			s3.SetIcon(entry.bySubtype4);
			if (entry.HordeBuildStatus == 1) {
				s3.SetSliderBar(entry.HordeBuildVal,
				                entry.HordeBuildCurVal);
			} else {
				s3.SetBuildBarFalse();
			}
		}
		Transform s3T = s3.transform;
		s3T.parent = mTrans;
		Vector3 s3V = l_v3;
		// Slightly lower z than the tile sprite, so the overlay sorts against it consistently.
		s3V.z = l_v3.z - 0.002f;
		s3T.localPosition = s3V;

		// The link is set both ways, so a release through CheckHordeBuildFalse can clear Tile.
		myBuildState = s3;
		s3.Tile = this;
	}
	private static void CheckHordeLineFalse(ref HordeLineState  s) {
		if (s == null) {
			return;
		}
		M3CC_LABEL.SetButtonIcon(s.gameObject, false);
		s.Tile = null;
		s = null;
	}
	/// <summary>
	/// Takes or reuses a line overlay and resets all its edges through ForceNoMatch, so only edges
	/// set by the caller show. It sits 0.011 below the tile's z.
	/// </summary>
	private void TiledSetHordeLineState() {
		HordeLineState s2 = myLine;
		
		if (s2 == null) {
			s2 = HordeLineState.GetFree();
			s2.Tile = null;
		}
		Vector3 l_v3 = myTiledTrans.localPosition;
		M3CC_LABEL.SetButtonIcon(s2.gameObject, true);
		s2.ForceNoMatch();

		Transform s2T = s2.transform;
		s2T.parent = mTrans;
		Vector3 s2V = l_v3;
		s2V.z = l_v3.z - 0.011f;
		s2T.localPosition = s2V;

		myLine = s2;
		s2.Tile = this;
	}
	/// <summary>
	/// Half-sizes come from GetCmndef keys 123/124 for subtype 1 buildings and 128/129 for subtype
	/// 2, with defaults of 6 and 4. Other subtypes write no edge mode. If every mode is zero, the
	/// line is released; otherwise edges are drawn for each building.
	/// </summary>
	private void TiledSetHordeLineStateRound() {
		// The int cast binds before the division, so this is integer division: the default 6 gives
		// 3, and a configured 7 would also give 3.
		int x_w = (int)xd_gameware.GetCmndef(
			123,
			6f) / 2;
		int x_h = (int)xd_gameware.GetCmndef(
			124,
			6f) / 2;
		int s_w = (int)xd_gameware.GetCmndef(
			128,
			4f) / 2;
		int s_h = (int)xd_gameware.GetCmndef(
			129,
			4f) / 2;
		int maxNum = TiledBuildData.s_BuildSList.Count;
		Array.Clear(edgeCacheList, 0, 20);
		int sum = 0;
		for (int idx = 0; idx < maxNum; ++idx) {
			TiledName entry = TiledBuildData.s_BuildSList[idx];
			int x = entry.PosX;
			int y = entry.PosY;
			if (entry.bySubtype4 == 1) {
				edgeCacheList[idx] = TiledHordeLine.CheckEdgeMode(mapCoordX,
				                        mapCoordY,
				                        x,
				                        y,
				                        x_w,
				                        x_h);
			} else if (entry.bySubtype4 == 2) {
				edgeCacheList[idx] = TiledHordeLine.CheckEdgeMode(mapCoordX,
				                        mapCoordY,
				                        x,
				                        y,
				                        s_w,
				                        s_h);
			}
			sum += edgeCacheList[idx];
		}
		bool b_clear = sum == 0;
		if (b_clear) {
			CheckHordeLineFalse(ref myLine);
		} else {
			TiledSetHordeLineState();
			for (int idx = 0; idx < maxNum; ++idx) {
				TiledName entry = TiledBuildData.s_BuildSList[idx];
				// sitIdx is 0 for the player's own horde and 1 for any other; subtype 2 buildings
				// always use 2.
				int sitIdx = entry.qwHordeID11
					== HordeAnnounce.qwHordeID1 ? 0 : 1;
				if (entry.bySubtype4 == 2) {
					sitIdx = 2;
				}

				// Mode 5 sets both top edges, 8 both bottom, 6 both left and 7 both right; modes 1
				// to 4 set a single edge. Any other value adds nothing, and several buildings may
				// add edges to the same line.
				switch (edgeCacheList[idx]) {
				case 5:
					myLine.SetEdgeLeftTop(sitIdx);
					myLine.SetEdgeRightTop(sitIdx);
					break;
				case 8:
					myLine.SetEdgeLeftBottom(sitIdx);
					myLine.SetEdgeRightBottom(sitIdx);
					break;
				case 6:
					myLine.SetEdgeLeftTop(sitIdx);
					myLine.SetEdgeLeftBottom(sitIdx);
					break;
				case 7:
					myLine.SetEdgeRightTop(sitIdx);
					myLine.SetEdgeRightBottom(sitIdx);
					break;
				case 3:
					myLine.SetEdgeLeftBottom(sitIdx);
					break;
				case 4:
					myLine.SetEdgeRightBottom(sitIdx);
					break;
				case 1:
					myLine.SetEdgeLeftTop(sitIdx);
					break;
				case 2:
					myLine.SetEdgeRightTop(sitIdx);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Slave icons are only hidden by ForceNoMatch, never released, so this reference can outlive a
	/// coordinate change until TiledSetPostIcon replaces it.
	/// </summary>
	private SlaveState mySlaveState;
	public SlaveState SlaveBorder {
		get {
			return mySlaveState;
		}
		set {
			mySlaveState = value;
		}
	}

	private WildmechState myWildmechState;
	public WildmechState WildmechBorder {
		get {
			return myWildmechState;
		}
		set {
			myWildmechState = value;
		}
	}

	private MineralState myMineralState;
	public MineralState MineralBorder {
		get {
			return myMineralState;
		}
		set {
			myMineralState = value;
		}
	}
	private static void SetSlaveBorderVis(SlaveState s, bool vis) {
		if (s == null) {
			return;
		}
		M3CC_LABEL.SetButtonIcon(s.gameObject, vis);
	}

	private static void CheckWildmechFalse(ref WildmechState s) {
		if (s == null) {
			return;
		}
		M3CC_LABEL.SetButtonIcon(s.gameObject, false);
		s.Tile = null;
		s = null;
	}
	
	private static void CheckMineralFalse(ref MineralState s) {
		if (s == null) {
			return;
		}
		M3CC_LABEL.SetButtonIcon(s.gameObject, false);
		s.Tile = null;
		s = null;
	}

	/// <summary>
	/// Sprite names a type 4 tile keeps instead of being reset to BeStatic.
	/// </summary>
	static private string[] NpcTileNameTag = {
		"zombie-tiled-01",
		"zombie-tiled-18",
		"zombie-tiled-38",
		"zombie-tiled-39",
		"zombie-tiled-40",
		"zombie-tiled-41",
		"zombie-tiled-42",
		"zombie-tiled-43",
	};

	/// <summary>
	/// Linear search that returns true on the first name equal to n.
	/// </summary>
	static private bool CheckTiledOnNpc(string n) {
		int num = NpcTileNameTag.Length;
		for (int idx = 0; idx < num; ++idx) {
			if (string.Compare(n, NpcTileNameTag[idx]) == 0) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Only type 1 entries get a mineral overlay. It is taken from the pool when none is held,
	/// placed at the fixed TiledMineral.MineralPos, and set 0.002 below the tile's z.
	/// </summary>
	private void TiledSetMineralState(TiledName entry) {
		if (entry.byType != 1) {
			return;
		}
		Vector3 l_v3 = myTiledTrans.localPosition;
		MineralState mineralX = myMineralState;
        
        if (mineralX == null) {
			mineralX = MineralState.GetFree();
			mineralX.Tile = null;
		}
		M3CC_LABEL.SetButtonIcon(mineralX.gameObject, true);
		mineralX.SetIcon(entry.bySubtype4);

		Transform mineralT = mineralX.transform;
		mineralT.parent = mTrans;
		Vector3 mineralV = TiledMineral.MineralPos;
		mineralV.z = l_v3.z - 0.002f;
		mineralT.localPosition = mineralV;

		myMineralState = mineralX;
		mineralX.Tile = this;
	}
    
	/// <summary>
	/// Same pattern as the mineral overlay, for type 4 entries, at TiledWildmech.WildmechPos.
	/// </summary>
	private void TiledSetWildmechState(TiledName entry) {
		if (entry.byType != 4) {
			return;
		}
		Vector3 l_v3 = myTiledTrans.localPosition;
		WildmechState s5 = myWildmechState;
		
		if (s5 == null) {
			s5 = WildmechState.GetFree();
			s5.Tile = null;
		}
		M3CC_LABEL.SetButtonIcon(s5.gameObject, true);
		s5.SetIcon(entry.bySubtype4);

		Transform s5T = s5.transform;
		s5T.parent = mTrans;
		Vector3 s5V = TiledWildmech.WildmechPos;
		s5V.z = l_v3.z - 0.002f;
		s5T.localPosition = s5V;

		myWildmechState = s5;
		s5.Tile = this;
	}

	/// <summary>
	/// Slave icons are shared, one per office. Before taking one, the tile that held it loses its
	/// SlaveBorder, so each icon is referenced by one slot at most. Tiles that are not type 2, or
	/// have no kings post entry, end with the icon hidden.
	/// </summary>
	private void TiledSetPostIcon(TiledName entry) {
		SetSlaveBorderVis(mySlaveState, false);
        if (entry.byType != 2) {
            return;
        }
        KingsPostSCard s1 = KingsData.GetKingsPostByName(entry.name);
        if (s1 == null) {
            return;
        }
        SlaveState s2 = TiledSlave.sStates[s1.byOffice1];
        
        if (s2.Tile != null) {
            s2.Tile.SlaveBorder = null;
        }
        M3CC_LABEL.SetButtonIcon(s2.gameObject, true);

        s2.SetIcon(s1.byOffice1);
        Transform s2T = s2.transform;
        s2T.parent = mTrans;
        Vector3 s2V = TiledSlave.SlaveIconPos;
        s2T.localPosition = s2V;

        mySlaveState = s2;
        s2.Tile = this;
    }


    /// <summary>
    /// Reparents the shared protect widget under this slot. When the kings war activity exists with
    /// status 1 or 3, its timeout is copied into the entry and the widget color is set to 0 or 1. A
    /// positive timeout then starts the countdown.
    /// </summary>
    private void TileSetProtectState(TiledName entry) {
        GameObject obj = TiledConst.MyProtect.gameObject;
        ProtectStateShortcut.SetProtectStateVis(TiledConst.MyProtect, true);
        TiledConst.MyProtect.SetFlag(entry);
        
        Transform objT = obj.transform;
        objT.parent = mTrans;
		Vector3 objV = TiledConst.My_nameBG_site[4];
        objT.localPosition = objV;

        int M3ID = M3CC_ACTId.k_goto_kingswar;
        if (ArenaData.s_ActMap.ContainsKey(M3ID)) {
            ActivitySCard card = ArenaData.s_ActMap[M3ID];
            if (card.byStatus2 == 1) {
                TiledConst.MyProtect.SetProtectColor(0);
                entry.nProtectTe = card.nTimeout4;
            } else if(card.byStatus2 == 3) {
                TiledConst.MyProtect.SetProtectColor(1);
                entry.nProtectTe = card.nTimeout4;
            }

            if (entry.nProtectTe > 0) {
                int endTimeSec = entry.nProtectTe;
                Begin(endTimeSec, entry.bySubtype4);
            }
        }
	}


    /// <summary>
    /// Passed boxed to the coroutine, which StartCoroutine looks up by name.
    /// </summary>
    private struct ArgsTimeSecs {
        public int endTimeSec;
        public int bySubtype;
        public int byProtect;
    }
    /// <summary>
    /// byProtect stays 1 except for the capital (subtype 100) when getCapitalStatus is not 3. Any
    /// running countdown is stopped before the new one starts.
    /// </summary>
    private void Begin(int endTimeSec, int bySubtype)
    {
        ArgsTimeSecs A_args;
        A_args.endTimeSec = endTimeSec;
        A_args.bySubtype = bySubtype;
        A_args.byProtect = 1;

        if (bySubtype == 100) {
            int status = TiledConst.getCapitalStatus();
            if (status == 3) {
                A_args.byProtect = 1;
            } else {
                A_args.byProtect = 0;
            }
        }

        base.StopCoroutine("ProtectCooldown");
        base.StartCoroutine("ProtectCooldown", A_args);
    }
    /// <summary>
    /// Restarts the countdown from the entry only when it carries a positive protect end time.
    /// </summary>
    public void M3UI_ProtectedDown(TiledName entry) {

        if (entry.nProtectTe > 0) {
            int endTimeSec = entry.nProtectTe;
            Begin(endTimeSec, entry.bySubtype4);
        }
    }

    public void M3UI_ProtectedDown_dis()
    {
        M3CC_LABEL.SetTk2DSpriteInst(cityProtect, false);
    }

    /// <summary>
    /// Shows the protect icon when byProtect is 1, then polls once per waitForSeconds_1 until
    /// endTimeSec is reached, updating the shared timer text for the capital. Example: end 1000 at
    /// time 990 leaves 10 seconds. An end time already past skips the loop.
    /// </summary>
    IEnumerator ProtectCooldown(ArgsTimeSecs args) {
        int endTimeSec = args.endTimeSec;
        M3CC_LABEL.SetTk2DSpriteInst(cityProtect, args.byProtect == 1);
        int nSecs = endTimeSec - xd_gameware.GetCurTime();
        if (nSecs < 0) nSecs = 0;
        while (nSecs > 0) {
            nSecs = endTimeSec - xd_gameware.GetCurTime();
            if (nSecs < 0) nSecs = 0;
            if (args.bySubtype == 100) {
                TiledConst.MyProtect.SetTimeStats(nSecs);
            }
            yield return CoroutineTool.waitForSeconds_1;
        }
        M3CC_LABEL.SetTk2DSpriteInst(cityProtect, false);
        if (args.bySubtype == 100) {
            TiledConst.MyProtect.SetTimeStats(0);
        }
        //清除保护时间！
        TiledName cityCard = null;
		// The lookup uses the slot's coordinates when the countdown ends, so only the entry now
		// under this slot has its protect time zeroed.
		cityCard = TiledStorgeCacheData.GetTiled(mapCoordX, mapCoordY);
		if (cityCard != null) {
			cityCard.nProtectTe = 0;
		}
    }
}
