/*
 * Splits the camera-derived screen width or height evenly among the child SizingStickers. The size
 * is first rescaled by the root's pixel adjustment and reduced by borderPadding. The children are
 * laid out side by side, centered on the origin, with their box colliders resized and their
 * sprites scaled to match. It runs every frame, in edit mode as well. With Style.None it does
 * nothing, and with runOnlyOnce it disables itself after its first pass in play mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class StretchedButton : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
	}
	
	public Camera uiCamera;
	public Style style;
	public Vector2 borderPadding = Vector2.zero;
	
	public  bool runOnlyOnce = true;
	public List<SizingSticker> childs	= new List<SizingSticker>();
	
	//---------------
	private Rect mRect;
    private UIRoot mRoot;

	void Start()
	{
		mRoot		= NGUITools.FindInParents<UIRoot>(gameObject);
		if (uiCamera == null)
		{
			uiCamera	= NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

	void Update()
	{
		DoStretched();
	}
	
	private void DoStretched()
	{
		if ( Style.None == style ) {
			return;
		}

		///------------------------
        float pixel     = 1f;
        if (uiCamera != null)
        {
            mRect       = uiCamera.pixelRect;

            if (mRoot != null)
            {
                pixel   = mRoot.pixelSizeAdjustment;
            }
        }
		else return;
		
		float width		= mRect.width;
		float height	= mRect.height;
		
		//-----pixel != 1.0?-----
        if (pixel != 1f && height > 1f)
        {
            // Converts screen pixels into the root's virtual units, for example a factor of 0.5
            // for a 1536-pixel camera with activeHeight 768.
            float scale = mRoot.activeHeight / height;

            width	*= scale;
            height	*= scale;
        }
		
        width			-= borderPadding.x;
        height			-= borderPadding.y;

		///------------------------
		int	childLen	= childs.Count;
		
		///------Horizontal------///
		if ( Style.Horizontal == style ){
			
			// For example, a width of 900 with 3 children gives child_wid 300 and first_pos -450 +
			// 150 = -300, so the centers fall at -300, 0 and 300. Flooring can leave a sliver at
			// the far edge.
			int child_wid		= Mathf.FloorToInt(width / childLen);
			float first_pos		= (-0.5f * width) + (0.5f * child_wid);
			
			//DoBorderChildrenSize width
			for ( int QQ=0; QQ<childLen; QQ++ ){
				Transform cur	= childs[QQ].transform;
				cur.localPosition	= new Vector3(first_pos+(QQ*child_wid), 0, 0);
				
				//---Scaling Collider---
				if ( cur.collider != null ) {
					// Only the collider's extent along the stretched axis changes. Its other
					// extent is kept and its depth is set to 1.
					BoxCollider colliderInst	= (BoxCollider)cur.collider;
					float YYY	= colliderInst.size.y;
					colliderInst.size		= new Vector3(child_wid, YYY,	1);
				}
				
				childs[QQ].DoSizingWidth(child_wid);
			}
		}
		///------Vertical--------///
		else if ( Style.Vertical == style ){
			
			// The first child is placed lowest and each following child one slot higher.
			int child_hei		= Mathf.FloorToInt(height / childLen);
			float first_pos		= (-0.5f * height) + (0.5f * child_hei);
			
			//DoBorderChildrenSize height
			for ( int QQ=0; QQ<childLen; QQ++ ){
				Transform cur	= childs[QQ].transform;
				cur.localPosition	= new Vector3(0, first_pos+(QQ*child_hei), 0);
				
				//---Scaling Collider---
				if ( cur.collider != null ) {
					BoxCollider colliderInst	= (BoxCollider)cur.collider;
					float XXX	= colliderInst.size.x;
					colliderInst.size		= new Vector3(XXX, child_hei,	1);
				}
				
				childs[QQ].DoSizingHeight(child_hei);
			}
		}
		
		///---FINAL-CLEAR--///
		if ( runOnlyOnce && Application.isPlaying ) { enabled = false; }
	}
	
}
