using System.Collections;
using UnityEngine;

/// <summary>
/// Spins its object about the z axis (a waiting mark): Begin starts it, UpdateTECancel stops it
/// where it is. It turns with the real time, so it spins on while the game is paused.
/// </summary>
public class M3UIRotateAxis : MonoBehaviour
{
	//! Degrees a second; positive turns clockwise on the screen.
	public float	speed	= 360f;
	
	public void	Begin()
	{
		// Restarting by name means a second Begin never spins twice as fast.
		StopCoroutine("Rotate");
		StartCoroutine("Rotate");
	}
	
	public void	UpdateTECancel()
	{
		StopCoroutine("Rotate");
	}
	
	IEnumerator	Rotate()
	{
		Transform t = transform;
		while (true)
		{
			t.Rotate(0f, 0f, -speed * Time.unscaledDeltaTime);
			yield return null;
		}
	}
}
