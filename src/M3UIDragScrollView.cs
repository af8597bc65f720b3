/*
 * Forwards NGUI press, drag and scroll events to an M3UIScrollView, either the assigned one or
 * else the nearest in the parents, only while enabled and active. The drag delta is dropped, since
 * Drag() takes none.
 */
using UnityEngine;

public class M3UIDragScrollView : MonoBehaviour
{
    public M3UIScrollView draggablePanel;
    M3UIScrollView mScroll;

    void Start()
    {
        if(draggablePanel == null) draggablePanel = NGUITools.FindInParents<M3UIScrollView>(gameObject);
        mScroll = draggablePanel;
    }

    void OnPress(bool pressed)
    {
        if(enabled && NGUITools.GetActive(gameObject) && mScroll != null)
            mScroll.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if(enabled && NGUITools.GetActive(gameObject) && mScroll != null)
            mScroll.Drag();
    }

    void OnScroll(float delta)
    {
        if(enabled && NGUITools.GetActive(gameObject) && mScroll != null)
            mScroll.Scroll(delta);
    }
}
