// Stand-in for NGUI's UIDrawCall: only its Clipping kinds are used (a panel's clipping mode);
// nothing is drawn here.
using UnityEngine;

/// <summary>
/// One draw call of a panel.
/// </summary>
public class UIDrawCall : MonoBehaviour
{
	/// <summary>
	/// How a panel clips its widgets.
	/// </summary>
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
