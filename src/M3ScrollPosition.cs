using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

//------------------------
public class M3ScrollPosition : System.IDisposable
{
    /// <summary>
    /// Parallel to fromUp: index i of fromUp is the base position of mUpTrans[i], so the two lists
    /// only change together, through AddTransToUp and Clear.
    /// </summary>
    private List<Transform> mUpTrans = new List<Transform>();
    private List<Vector3> fromUp = new List<Vector3>();

    private List<Transform> mDownTrans = new List<Transform>();
    private List<Vector3> fromDown = new List<Vector3>();

    private Vector3 mUpValue = Vector3.zero;
    private Vector3 mDownValue = Vector3.zero;

    private List<EventDelegate> onFinished = new List<EventDelegate>();

    public Sequence Scroller;

    public void Dispose()
    {
        if(Scroller != null)
        {
            Scroller.Kill();
            Scroller = null;
        }
    }

    public Vector3 ToUp
    {
        get
        {
            return mUpValue;
        }
        set
        {
            mUpValue = value;
            for(int i = 0, imax = mUpTrans.Count; i < imax; i++)
            {
                // The offset is absolute, not accumulated: base (0,100,0) with value (0,-50,0)
                // gives (0,50,0) however often it is set.
                Vector3 curPos = fromUp[i] + value;
                mUpTrans[i].localPosition = curPos;
            }
        }
    }

    public Vector3 ToUpGetter()
    {
        return mUpValue;
    }
    public void ToUpSetter(Vector3 val)
    {
        this.ToUp = val;
    }
    public Vector3 ToDown
    {
        get
        {
            return mDownValue;
        }
        set
        {
            mDownValue = value;
            for(int i = 0, imax = mDownTrans.Count; i < imax; i++)
            {
                Vector3 curPos = fromDown[i] + value;
                mDownTrans[i].localPosition = curPos;
            }
        }
    }
    public void ToDownSetter(Vector3 val)
    {
        this.ToDown = val;
    }
    public Vector3 ToDownGetter()
    {
        return mDownValue;
    }

    /// <summary>
    /// Leaves the stored offsets and the onFinished delegates untouched.
    /// </summary>
    public void Clear()
    {
        mUpTrans.Clear();
        fromUp.Clear();
        mDownTrans.Clear();
        fromDown.Clear();
    }

    public void AddTransToUp(Transform t)
    {
        mUpTrans.Add(t);
        fromUp.Add(t.localPosition);
    }
    public void AddTransToDown(Transform t)
    {
        mDownTrans.Add(t);
        fromDown.Add(t.localPosition);
    }

    public static void TweenCompleteCallback(M3ScrollPosition sp, M3UIScrollView sv)
    {
        if(EventDelegate.IsValid(sp.onFinished))
        {
            EventDelegate.Execute(sp.onFinished);
        }

        if(sv != null)
        {
            sv.SetDirtyWithinBounds();
        }
    }

    public void AddOnFinished(EventDelegate.Callback del, bool oneShot)
    {
        EventDelegate.Add(this.onFinished, del, oneShot);
    }
}
