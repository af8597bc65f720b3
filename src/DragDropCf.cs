/*
 * Lets a formation slot be dragged under NGUI and dropped onto another slot to swap the two.
 * OnPress records the drag plane and claims stickyPress, and it disables the collider while the
 * slot is held. OnDrag moves the object along that plane, first moving it under DragDropRoot.root.
 * On release, Drop returns the object to its home position (BasedStation) and, if the release
 * lands on another DragDropCf, SwapCf exchanges the two slots' homes and positions. SwapCf then
 * swaps the matching fleet or mirror data according to M3DefendItem.sSelectState.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag and Drop Root 4Cf")]
public class DragDropCf : MonoBehaviour
{
    /// <summary>
    /// Local position the slot returns to after a drag, recorded by StickCf and exchanged by
    /// SwapCf.
    /// </summary>
    Vector3 BasedStation = Vector3.zero;
    Transform mTrans;
    bool mIsDragging = false;
    /// <summary>
    /// True only when this object turned stickyPress on, so the release turns off only a claim it
    /// made itself.
    /// </summary>
    bool mSticky = false;
    Transform mParent;

    M3DefendItem mStickCf;
    
    public bool smoothDragStart = true;
    

    /// <summary>
    /// Temporary plane used for dragging.
    /// </summary>

    Plane mPlane;

    /// <summary>
    /// Holds -10 when no touch owns the drag. OnDrag adopts the current touch only from that state,
    /// and OnPress restores it when the same touch releases.
    /// </summary>
    int mDragID;
    void Drop()
    {
        // The collider of the dragged object was disabled during the press, so this hit is
        // whatever lies underneath at release.
        Collider col = UICamera.lastHit.collider;
        DragDropCf ddo = null;
        if (col != null) ddo = col.gameObject.GetComponent<DragDropCf>();

        if (ddo != null)
        {
            if (mParent != null)
            {
                // The parent is restored before the swap so that the positions SwapCf assigns are
                // local to the original slot container.
                mTrans.parent = mParent;
                Vector3 pos = this.BasedStation;
                pos.z = 0f;
                mTrans.localPosition = pos;
            }
            SwapCf(this, ddo);
        }
        else if (mParent != null)
        {
            mTrans.parent = mParent;
            Vector3 pos = this.BasedStation;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else
        {
            Vector3 pos = this.BasedStation;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }

        NGUITools.MarkParentAsChanged(gameObject);
    }
    /// <summary>
    /// Cache the transform.
    /// </summary>

    void Awake() 
    {
        mTrans = transform; 
    }

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActiveSelf(gameObject))
        {
            // Reacts only while enabled and active, and claims the drag for the first touch that
            // moves it.
            if (mDragID == -10) mDragID = UICamera.currentTouchID;
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            // On the first drag event of a press, the object is moved under DragDropRoot.root. The
            // accumulated delta is saved so later rays are cast from pos minus that offset, which
            // keeps the object from jumping to the finger. mIsDragging is reset on every press and
            // release, so this runs once per press.
            if (smoothDragStart && !mIsDragging)
            {
                mIsDragging = true;
                mDragStartOffset = UICamera.currentTouch.totalDelta;
                mParent = mTrans.parent;
                mTrans.parent = DragDropRoot.root;
                Vector3 v = mTrans.localPosition;
                v.z = 0f;
                mTrans.localPosition = v;
                NGUITools.MarkParentAsChanged(gameObject);
            }
            else
            {
                Ray ray = smoothDragStart ?
                    UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - mDragStartOffset) :
                    UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);

                float dist = 0f;

                if (mPlane.Raycast(ray, out dist))
                {
                    Vector3 currentPos = ray.GetPoint(dist);
                    // Movement is incremental, from the previous plane hit to the current one.
                    Vector3 offset = currentPos - mLastPos;
                    mLastPos = currentPos;

                    if (offset.x != 0f || offset.y != 0f)
                    {
                        Transform t = DragDropRoot.root;
                        offset = t.InverseTransformDirection(offset);
                        offset = t.TransformDirection(offset);

                        // Subtracting the transformed origin turns the world-space offset into a
                        // direction in the drag root's local space. The root is the object's
                        // parent while dragging, so the result can be added to localPosition.
                        Vector3 tmp1 = t.InverseTransformPoint(offset);
                        Vector3 tmp2 = t.InverseTransformPoint(Vector3.zero);
                        offset = tmp1 - tmp2;
                    }
                    mTrans.localPosition += offset;
                }
            }
        }
    }

    Vector3 mLastPos;
    Vector2 mDragStartOffset = Vector2.zero;
    void OnPress(bool isPressed)
    {
        if (enabled && NGUITools.GetActiveSelf(gameObject))
        {
            // Frees the drag only when the releasing touch is the one that started it.
            if (!isPressed && mDragID == UICamera.currentTouchID) mDragID = -10;


            /// First, disable the collider such that the raycast will hit whatever is behind this object (for example, an inventory slot underneath it).
            /// Next, reset the collider to be what it was to begin with.
            if (isPressed)
            {
                if (!UICamera.current.stickyPress)
                {
                    mSticky = true;
                    UICamera.current.stickyPress = true;
                }

                mLastPos = UICamera.lastHit.point;
                // The plane faces along the object's back vector and passes through the pressed
                // point, so OnDrag tracks the finger in the object's own plane.
                mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);
            }
            else if (mSticky)
            {
                mSticky = false;
                UICamera.current.stickyPress = false;
            }

            mIsDragging = false;
            Collider col = collider;
            // The collider is re-enabled before Drop runs, so a released slot can again receive
            // drops from other slots.
            if (col != null) col.enabled = !isPressed;

            if (!isPressed)
            {
                Drop();
            }
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Call this once the item sits in its slot. The current local position becomes the home, and
    /// the item is needed by SwapCf.
    /// </summary>
    public void StickCf(M3DefendItem defItem)
    {
        mStickCf = defItem;
        BasedStation = mTrans.localPosition;
    }

    /// <summary>
    /// Both objects must have been given an item through StickCf. The byPos values are exchanged
    /// together with the positions. State 1 swaps defend fleets, 2 swaps combat fleets and 3 swaps
    /// arena mirrors. In each case the data is copied to shared state, and both positions are
    /// refreshed in the UI. Any other state swaps only positions and byPos.
    /// </summary>
    static void SwapCf(DragDropCf ddo1, DragDropCf ddo2)
    {
        Vector3 tmpV = ddo1.BasedStation;
        Vector3 ori_pos2 = ddo2.BasedStation;
        Transform tran1 = ddo1.transform;

        ddo1.BasedStation = ori_pos2;
        tran1.localPosition = ddo1.BasedStation;

        Transform tran2 = ddo2.transform;
        ddo2.BasedStation = tmpV;
        tran2.localPosition = ddo2.BasedStation;

        int tpos1 = ddo1.mStickCf.byPos;
        int tpos2 = ddo2.mStickCf.byPos;
        ddo1.mStickCf.byPos = tpos2;
        ddo2.mStickCf.byPos = tpos1;
        switch (M3DefendItem.sSelectState) 
        {
            case 1:
                M3CC_SHIP_DEFIND.DEFEND_SwapFleet(tpos1, tpos2);
                M3CC_SHIP_DEFIND.DEFEND_CopyToShare();
                M3UIDefended.SwapDefendUpdate(tpos1, tpos2);
                M3UIDefended.SetDefendUpdate_now(tpos1);
                M3UIDefended.SetDefendUpdate_now(tpos2);
                break;

            case 2: 
                M3CC_SHIP_DEFIND.COMBAT_SwapFleet(tpos1, tpos2);
                M3CC_SHIP_DEFIND.COMBAT_CopyToShare();
                M3UIDefended.SwapDefendUpdate(tpos1, tpos2);
                M3UIDefended.SetDefendUpdate_now(tpos1);
                M3UIDefended.SetDefendUpdate_now(tpos2);
                break;

            case 3:
                M3CC_ARENA.ARENA_SwapMirror(tpos1, tpos2);
                M3CC_ARENA.ARENA_CopyToShare();
                M3UIArena.SwapArenaUpdate(tpos1, tpos2);
                M3UIArena.SetArenaUpdate_now(tpos1);
                M3UIArena.SetArenaUpdate_now(tpos2);
                break;
        }
    }
}
