/*
 * A component whose Start and Update methods are empty, so it does nothing at run time.
 */
using UnityEngine;

///=============================================================
/// M3HordeBuildPlus
/// horde build plus
///=============================================================
[AddComponentMenu("NGUI/WELRALIO/BackPack(BP)/M3HordeBuildPlus")]
public class M3HordeBuildPlus : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
