/*
 * Extension that plays a slot's WildmechBorder and does nothing for a null slot.
 */
using DG.Tweening;
using UnityEngine;

public static class TiledStorgeSlotShortcut {
  public static void WildmechBorder_Play(this TiledStorgeSlot cc) {
    if (cc == null) {
      return;
    }
    cc.WildmechBorder.Play();
  }
}
