/*
 * Init reads the clip size of the parent UIPanel, then widens it by M3UI2DParent.MANUAL_WIDTH
 * minus 344. DOClipOnSticker uses the widened size to recenter root, resize the drag collider and
 * put half of the extra width into PanSticker's horizontal padding. It then writes the widened
 * area back as the panel's clip range. Init has to be called by other code, because no Unity
 * message calls it. If no parent panel is found, clipRange stays zero.
 */
using System;
using UnityEngine;

/// <summary>
/// Fixed "Border" UnityEngine.Object.
/// </summary>

[ExecuteInEditMode]
public class ClipWithSticker : MonoBehaviour
{
	public TabSticker	PanSticker;
	public Transform	hideWithIn;
	public Transform	root;
	public BoxCollider	boxDragInst;
	
	//-----------
	private Vector2	clipRange;
	//-----------
	private float stickItemSize;
	private float stickWithPadding;
	
	private float hideWithInSize;
	private float hideWithInPos;
	
	public void Init()
	{
		stickWithPadding		= PanSticker.borderPadding.x;
		stickItemSize			= 40;

		#region stats pannel size
		UIPanel ppin			= root.GetComponentInParent<UIPanel>();
		if ( ppin != null ) {

			clipRange.x			= ppin.clipRange.z;
			clipRange.y			= ppin.clipRange.w;
		}
		#endregion
		
		DOClipOnSticker();
	}
	
	private void DOClipOnSticker()
	{
		int pan_size			= M3UI2DParent.MANUAL_WIDTH - 344;
		Vector2 clipArea		= clipRange + new Vector2(pan_size, 0);
		
		float padding			= PanSticker.borderPadding.x;
		stickWithPadding		= padding + (pan_size/2);	//half_padding
		
		// For example, a clip width of 600 with stickItemSize 40 gives floor((600 - 2 - 40) * 0.5)
		// = 279, so root is placed at x = -279.
		float centerPosition	= Mathf.Floor( (clipArea.x - 2 - stickItemSize) * 0.5f );
		// The extra pan_size is already inside clipArea.x and is added again here, so the collider
		// ends up wider than the clip area.
		hideWithInSize			= clipArea.x - 5 + pan_size;
		
		//---0---MOVE TO POSITION
		if ( root != null )
		{
			Vector3 locPos		= new Vector3( centerPosition*-1.0f, 0, 0);
			root.localPosition	= locPos;
			root.localScale		= Vector3.one;
		}
		//---1---UNITY8 EDITOR
		if ( boxDragInst != null )
		{
			Vector2 size		= (Vector2)boxDragInst.size;
			boxDragInst.size	= new Vector3(hideWithInSize, size.y, 1);
		}
		if ( PanSticker != null )
		{
			Vector2 borderPadding	= PanSticker.borderPadding;
			// The value replaces PanSticker's horizontal padding. It is not added to it, so
			// calling Init again does not make the padding grow.
			borderPadding.x		= stickWithPadding;
			PanSticker.borderPadding	= borderPadding;
		}
		
		//---3---Clip the panel's contents---
		UIPanel ppin			= root.GetComponentInParent<UIPanel>();
		if ( ppin != null ) {

			Vector4 Rect		= new Vector4(0, 0, clipArea.x, clipArea.y);
			ppin.clipRange		= Rect;
		}
	}
}
