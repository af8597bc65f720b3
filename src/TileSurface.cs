/*
 * Abstract MonoBehaviour with a settable rowSlice, plus abstract tileX, tileY and ResetItem.
 */
using UnityEngine;

public abstract class TileSurface : MonoBehaviour
{
    public int rowSlice { get; set; }

    public abstract int tileX { get; set; }
    public abstract int tileY { get; set; }
    public abstract void ResetItem();
}
