/*
 * Sets one local-scale axis on every listed transform, keeping the other axis and forcing z to 1.
 * StretchedButton calls it with each child's computed width or height.
 */
using System.Collections.Generic;
using UnityEngine;

public class SizingSticker : MonoBehaviour
{
	public List<Transform> spriteList	= new List<Transform>();
	
	public void DoSizingWidth( float amount )
	{
		int cnt			= spriteList.Count;
		for ( int QQ=0; QQ<cnt; QQ++ )
		{
			Transform sprite		= spriteList[QQ];
			
			float YYY	= sprite.localScale.y;
			sprite.localScale		= new Vector3(amount,	YYY,	1);
		}
	}
	
	public void DoSizingHeight( float amount )
	{
		int cnt			= spriteList.Count;
		for ( int QQ=0; QQ<cnt; QQ++ )
		{
			Transform sprite		= spriteList[QQ];
			
			float XXX	= sprite.localScale.x;
			sprite.localScale		= new Vector3(XXX,    amount,	1);
		}
	}
}
