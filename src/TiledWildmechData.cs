/*
 * Turns server resource and NPC descriptor arrays into TiledName entries and writes each one
 * straight to TiledStorgeCacheData under its packed coordinate. Resources become type 1 and NPCs
 * become type 4. Unlike the throne data, no local copy is kept, so these entries exist only in the
 * cache. Both methods read only the first num elements.
 */
using UnityEngine;

public static class TiledWildmechData {
  public static void AckTiledResDescRst_get(ref ResDesc[] card_array, int num) {
    for (int i = 0; i < num; i++) {
      ResDesc resDesc = card_array[i];
      int X_Y = TiledStorgeCacheData.XYToInt32(resDesc.wPosX3, resDesc.wPosY4);
      TiledName floorcard = new TiledName();
      floorcard.byType = (byte)1;
      floorcard.PosX = (int)resDesc.wPosX3;
      floorcard.PosY = (int)resDesc.wPosY4;
      floorcard.gID = X_Y;
      floorcard.byLevel3 = (byte)resDesc.byLevel5;
      floorcard.bySubtype4 = (byte)resDesc.byType6;
      floorcard.qwObjID = card_array[i].qwID1;
      // Action codes 1 and 2 are copied into byBeCapture, and any other value becomes 0.
      int act = (int)card_array[i].byAct2;
      if (act == 2) {
        floorcard.byBeCapture = 2;
      }
      else if (act == 1) {
        floorcard.byBeCapture = (byte)1;
      }
      else {
        floorcard.byBeCapture = (byte)0;
      }
      floorcard.nProtectTe = 0;
      TiledStorgeCacheData.SetTiledName(X_Y, floorcard);
    }
  }

  /// <summary>
  /// NPC tiles keep their level, subtype and object id. Capture, rank, power, flag and protection
  /// are all zeroed and the name is left empty.
  /// </summary>
  public static void AckTiledWildmechDescRst_get(ref NPCDesc[] card_array, int num) {
    int curTime = xd_gameware.GetCurTime();
    for (int i = 0; i < num; i++) {
      int X_Y = TiledStorgeCacheData.XYToInt32(card_array[i].wPosX1, card_array[i].wPosY2);
      TiledName floorcard = new TiledName();
      floorcard.byType = (byte)4;
      floorcard.bySubtype4 = (byte)card_array[i].byType4;
      floorcard.PosX = (int)card_array[i].wPosX1;
      floorcard.PosY = (int)card_array[i].wPosY2;
      floorcard.byLevel3 = (byte)card_array[i].byLevel3;
      floorcard.qwObjID = card_array[i].qwID5;
      floorcard.gID = X_Y;
      floorcard.byBeCapture = 0;
      floorcard.byRank8 = 0;
      floorcard.nPower7 = 0;
      floorcard.name = string.Empty;
      floorcard.byFlag = 0;
      floorcard.nProtectTe = 0;
      floorcard.byBeCapture = 0;
      TiledStorgeCacheData.SetTiledName(X_Y, floorcard);
    }
  }
}
