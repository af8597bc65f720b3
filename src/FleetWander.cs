/*
 * Moves a unit into place and then makes it drift out and back in a loop. ToBuild must run before
 * Start, because it caches the transform and picks a direction row (act + 1) in
 * M3CC_zd.Backlash_zd; while mTrans is null, Start does nothing. Start sets the object 400
 * direction-lengths back and slides it forward at speed 400 to its placed position. Completion
 * then goes to StatsWander, which schedules ToWander after a random delay of 0 to 0.12 s. The
 * return leg of ToWander calls StatsWander again, so the loop runs until StopWander or OnDestroy
 * clears the timer and the tweens.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class FleetWander : MonoBehaviour
{
    Tweener SWander;

    private te_t te;
    private Transform mTrans;
    /// <summary>
    /// Row index into M3CC_zd.Backlash_zd, one higher than the act passed to ToBuild.
    /// </summary>
    private int mBtact;

    private Tweener mWander1;
    private Tweener mWander2;
    private Tweener mBtPos1;

    private int mTutTank;

    void OnDestroy()
    {
        if (te != null)
        {
            M3GameTe.DelTe(te);
            te = null;
        }
        if (mWander1 != null)
        {
            mWander1.Kill(false);
            mWander1 = null;
        }
        if (mWander2 != null)
        {
            mWander2.Kill(false);
            mWander2 = null;
        }
        if (mBtPos1 != null)
        {
            mBtPos1.Kill(false);
            mBtPos1 = null;
        }
    }

    void Start()
    {
        if (mTrans != null)
        {
            if (mBtPos1 != null)
            {
                mBtPos1.Kill(false);
                mBtPos1 = null;
            }
            if (mTutTank == 0)
            {
                Vector3 eLine = mTrans.localPosition;
                // If the unit is placed at p with direction d, it starts at p - 400·d and moves
                // back to p. At speed 400, a unit-length d takes about 1 s.
                Vector3 sLine = eLine - M3CC_zd.Backlash_zd[mBtact] * 400f;
                mTrans.localPosition = sLine;
                mBtPos1 = mTrans.DOLocalMove(eLine, 400f, false).SetAutoKill(true);
                // Because the tween is speed-based, 400 is in units per second, not a duration.
                mBtPos1.SetSpeedBased(true);
                mBtPos1.OnComplete(StatsWander);
                mBtPos1.Play<Tweener>();
            }
        }
    }

    public void ToBuild(int act)
    {
        mBtact = act + 1;
        mTrans = transform;

        mTutTank = 0;
    }

    private void Wander_callback(int d)
    {
        ToWander();
    }

    public void StatsWander()
    {
        // The held handle is passed to DelTe and nulled before AddTe fills it again by ref, so
        // only one handle is held at a time.
        if (te != null)
        {
            M3GameTe.DelTe(te);
            te = null;
        }
        te_pt softcall = new te_pt(this.Wander_callback);
        // The float overload of Random.Range includes both ends.
        float delayT = UnityEngine.Random.Range(0f, 0.12f);
        M3GameTe.AddTe(softcall, delayT, ref te, 0);
    }

    public void StopWander()
    {
        if (te != null)
        {
            M3GameTe.DelTe(te);
            te = null;
        }
        if (mWander1 != null)
        {
            mWander1.Kill(false);
            mWander1 = null;
        }
        if (mWander2 != null)
        {
            mWander2.Kill(false);
            mWander2 = null;
        }
    }

    //Wander
    private void ToWander()
    {
        if (mWander1 != null)
        {
            mWander1.Kill(false);
            mWander1 = null;
        }
        if (mWander2 != null)
        {
            mWander2.Kill(false);
            mWander2 = null;
        }

        // The outward leg is between 5 and 7 times the direction vector.
        float mtank = UnityEngine.Random.Range(5f, 7f);

        // sLine is captured before the move, so the return leg goes back to where this cycle
        // began.
        Vector3 sLine = this.mTrans.localPosition;
        Vector3 eLine = sLine + M3CC_zd.Backlash_zd[mBtact] * mtank;
        //Initial
        this.mWander1 = this.mTrans.DOLocalMove(eLine, 15f, false);
        this.mWander1.SetAutoKill(true);
        this.mWander1.SetSpeedBased(true);
        // The outward leg runs at 15 units/s with linear easing. The return leg below runs at 10
        // units/s with default easing, so it is slower.
        this.mWander1.SetEase(Ease.Linear);
        this.mWander1.OnComplete(delegate
        {
            this.mWander2 = this.mTrans.DOLocalMove(sLine, 10f, false);
            this.mWander2.SetAutoKill(true);
            this.mWander2.SetSpeedBased(true);
            // Finishing the return re-enters StatsWander, which closes the loop.
            this.mWander2.OnComplete(StatsWander);
            this.mWander2.Play<Tweener>();
        });
        this.mWander1.Play<Tweener>();
    }
}
