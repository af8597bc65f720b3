/*
 * Sets the clip range of the UIPanel on this object from the UI camera's pixel size. When the
 * UIRoot reports a pixel adjustment other than 1, that size is first rescaled to the root's active
 * height, then reduced by borderPadding. It runs every frame, in edit mode as well. With
 * runOnlyOnce set, it disables itself after its first pass in play mode.
 */
using UnityEngine;

/// <summary>
/// Makes it easier to clip the panel's contents.
/// </summary>

[ExecuteInEditMode]
public class ClipWithBorder : MonoBehaviour
{
	UIPanel clipPanel;
	public Camera uiCamera;
	public Vector2 borderPadding = Vector2.zero;
	
	public  bool runOnlyOnce = true;
	
	//---------------
    private UIRoot mRoot;
    private Rect mRect;

	void Awake()
	{
		clipPanel	= GetComponent<UIPanel>();
	}
	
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
		DOClipOnSticker();
	}
	
	private void DOClipOnSticker()
	{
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
            // Converts screen pixels into the root's virtual units. For example, a camera 1536
            // pixels high with activeHeight 768 gives a scale of 0.5, which halves both width and
            // height.
            float scale = mRoot.activeHeight / height;

            width	*= scale;
            height	*= scale;
        }
		
        width			-= borderPadding.x;
        height			-= borderPadding.y;
		
		//------------
		int now_width	= Mathf.CeilToInt(width);
		int now_height	= Mathf.CeilToInt(height);
		
		//Clip it
		Vector4 Rect		= clipPanel.clipRange;
		// Only a change in width triggers a write, so a change in height alone leaves the old clip
		// range in place.
		if ( (Rect.z != now_width) )
		{
			Rect.x			= 0;
			Rect.z			= now_width;
			Rect.w			= now_height;

			clipPanel.clipRange	= Rect;
		}
		
		if ( runOnlyOnce && Application.isPlaying ) { enabled = false; }
	}
}
