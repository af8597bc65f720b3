using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared yield instructions for the coroutines, made once instead of on every wait.
/// </summary>
public static class CoroutineTool
{
	public static readonly WaitForEndOfFrame	waitForEndOfFrame	= new WaitForEndOfFrame();
	public static readonly WaitForSeconds		waitForSeconds_0_05	= new WaitForSeconds(0.05f);
	public static readonly WaitForSeconds		waitForSeconds_0_15	= new WaitForSeconds(0.15f);
	public static readonly WaitForSeconds		waitForSeconds_0_37	= new WaitForSeconds(0.37f);
	public static readonly WaitForSeconds		waitForSeconds_0_5	= new WaitForSeconds(0.5f);
	public static readonly WaitForSeconds		waitForSeconds_1	= new WaitForSeconds(1f);
	public static readonly WaitForSeconds		waitForSeconds_60	= new WaitForSeconds(60f);

	static Dictionary<float, WaitForSeconds>	sWaits	= new Dictionary<float, WaitForSeconds>();

	//! One wait per length in seconds, made on first use.
	public static WaitForSeconds	GetWaitForSeconds(float seconds)
	{
		WaitForSeconds wait;
		if (!sWaits.TryGetValue(seconds, out wait))
		{
			wait = new WaitForSeconds(seconds);
			sWaits.Add(seconds, wait);
		}
		return wait;
	}
}
