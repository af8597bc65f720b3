/*
 * Keeps a separate store of throne tiles, keyed by packed coordinate and built from server
 * KingCityDesc arrays. Each received entry is written both to this store and to
 * TiledStorgeCacheData. Because the store keeps the entries, CopyThroneTileToCache can push them
 * into the cache again later. SetKingdomCityFlag changes only the central kingdom city and updates
 * both places.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TiledThroneData {
  /// <summary>
  /// Keys are TiledStorgeCacheData.XYToInt32 values. The constructor sizes the map with an initial
  /// capacity of 10.
  /// </summary>
  public static Dictionary<int, TiledName> s_ThroneSMap;

  static TiledThroneData() {
    s_ThroneSMap = new Dictionary<int, TiledName>(10);
  }

  public static void Clear() {
    s_ThroneSMap.Clear();
  }

  /// <summary>
  /// Reads only the first num entries, so num must not exceed the array length. Each entry becomes
  /// a type-3 tile with empty name and zero level, rank and power.
  /// </summary>
  public static void AckTiledThroneDescRst_get(ref KingCityDesc[] card_array, int num) {
    int curTime = xd_gameware.GetCurTime();
    for (int i = 0; i < num; i++) {
      int X_Y = TiledStorgeCacheData.XYToInt32(card_array[i].wPosX1, card_array[i].wPosY2);
      TiledName floorcard = new TiledName();
      floorcard.byType = (byte)3;
      floorcard.bySubtype4 = card_array[i].byType3;
      floorcard.PosX = (int)card_array[i].wPosX1;
      floorcard.PosY = (int)card_array[i].wPosY2;
      floorcard.byLevel3 = 0;
      floorcard.qwObjID = card_array[i].qwID4;
      floorcard.gID = X_Y;
      floorcard.byBeCapture = 0;
      floorcard.byRank8 = 0;
      floorcard.nPower7 = 0;
      floorcard.name = string.Empty;
      floorcard.byFlag = card_array[i].byFlag16;
      floorcard.szHordeNick = xd_gameware.BytesToStr(card_array[i].szHordeNick6);
      floorcard.byIconColor = card_array[i].byIconColor7;
      floorcard.byIconPat = card_array[i].byIconPat9;
      floorcard.byIconShape = card_array[i].byIconShape8;
      floorcard.byIcon = card_array[i].byKingIcon15;
      floorcard.szCharName = xd_gameware.BytesToStr(card_array[i].szKingName14);
      floorcard.szHordeName = xd_gameware.BytesToStr(card_array[i].szHordeName12);
      int kind = (int)M3CC_ACTId.k_goto_kingswar;
      if (ArenaData.s_ActMap.ContainsKey(kind)) {
        ActivitySCard aTC = ArenaData.s_ActMap[kind];
        // The protection timeout is copied only while the kingdom war is in the protecting state;
        // otherwise nProtectTe is 0.
        if (aTC.byStatus2 == TiledConst.k_status_protecting)
          floorcard.nProtectTe = aTC.nTimeout4;
        else
          floorcard.nProtectTe = 0;
      }
      else
        floorcard.nProtectTe = 0;
      // Writes to both the cache and the local store, so a later CopyThroneTileToCache can put the
      // entry back into the cache.
      TiledStorgeCacheData.SetTiledName(X_Y, floorcard);
      SetTileName(X_Y, floorcard);
    }
    // Runs once after the whole batch, not once per tile.
    M3UIPalace.StatsUpdatePalace();
  }

  /// <summary>
  /// Inserts a new entry or overwrites the one already at gID.
  /// </summary>
  private static void SetTileName(int gID, TiledName floorcard) {
    if (s_ThroneSMap.ContainsKey(gID)) {
      s_ThroneSMap[gID] = floorcard;
    }
    else {
      s_ThroneSMap.Add(gID, floorcard);
    }
  }

  /// <summary>
  /// Only the tile at the map centre (450,450) is touched. If it has not been received yet, nothing
  /// happens.
  /// </summary>
  public static void SetKingdomCityFlag(int byFlag) {
    int num = TiledConst.map_ccp;
    int x_y = TiledStorgeCacheData.XYToInt32((ushort)num, (ushort)num);
    if (s_ThroneSMap.ContainsKey(x_y)) {
      TiledName value = s_ThroneSMap[x_y];
      value.byFlag = byFlag;
      // The changed entry is stored back into the map and then into the cache.
      s_ThroneSMap[x_y] = value;
      TiledStorgeCacheData.SetTiledName(x_y, value);
    }
  }

  public static void CopyThroneTileToCache() {
    using (Dictionary<int, TiledName>.Enumerator enumerator = s_ThroneSMap.GetEnumerator()) {
      while (enumerator.MoveNext()) {
        int X_Y = enumerator.Current.Key;
        TiledName floorcard = enumerator.Current.Value;
        TiledStorgeCacheData.SetTiledName(X_Y, floorcard);
      }
    }
  }

  public static bool CheckThroneCache(int X, int Y) {
    bool flag = true;
    int num = TiledStorgeCacheData.XYToInt32((ushort)X, (ushort)Y);
    // flag is always true, so this returns whether the point is stored. Coordinates are cast to
    // ushort first, so a negative X such as -1 becomes 65535.
    return flag == s_ThroneSMap.ContainsKey(num);
  }
}
