/*
 * Abstract MonoBehaviour requiring subclasses to supply gid and ResetItem.
 */
using UnityEngine;

public abstract class ScrollSurface : MonoBehaviour
{
    public abstract int gid { get; set; }
    public abstract void ResetItem();
}
