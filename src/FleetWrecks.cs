/*
 * Spawns a wreck object that slides away from a position and recycles itself when it arrives.
 * FleetWrecks_Create takes a per-act direction from M3CC_zd.Backlash_crater, scales it by
 * FlightDist_zd / 1000 to get the end point, and spawns the wreck prefab. It then calls Set or
 * SetMech, which cache the GameObject and transform and pick the sprite, and only after that calls
 * ToRun. ToRun starts the slide and the "die" clip together. The end of the clip only turns the
 * animator effect off, while the end of the slide recycles the object.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FleetWrecks : MonoBehaviour
{
    [SerializeField]
    public tk2dSprite wrecks;

    [SerializeField]
    public tk2dSpriteAnimator btd1;

    private GameObject mGo;
    private Transform mTrans;
    private Tweener SFader = null;
    /// <summary>
    /// Indexed by the act passed to Set, so act must be 0, 1 or 2; indices 0 and 1 give the same
    /// sprite.
    /// </summary>
    private static string[] SWrecks = new string[]
    {
        "t6_1_die",
        "t6_1_die",
        "t6_2_die"
    };
    private static string[] SMechWrecks = new string[]
    {
        "mech_1_die",
        "mech_1_die",
        "mech_2_die"
    };

    /// <summary>
    /// Set or SetMech must run first, because mTrans is only assigned there.
    /// </summary>
    public void ToRun(Vector3 sTo)
    {
        if (SFader != null)
        {
            SFader.Kill(false);
            SFader = null;
        }
        // ShiftSpeed acts as units per second because of SetSpeedBased below.
        float ft = M3CC_shift.ShiftSpeed;
        this.SFader = mTrans.DOLocalMove(sTo, ft, false);
        SFader.SetAutoKill(true);
        SFader.SetUpdate(UpdateType.Fixed, true);
        SFader.SetSpeedBased(true);
        SFader.OnComplete(completeCallback_s);
        SFader.Play<Tweener>();
        M3CC_LABEL.SetAnimatorFX(this.btd1, true);
        // Starting from frame 0 restarts the clip even if the animator has played it before.
        this.btd1.PlayFromFrame("die", 0);
    }

    void OnDestroy()
    {
        if (!(mGo == null))
        {
            mGo.GreenSafeDispose();
            mGo = null;
        }
    }

    public void Set(int act)
    {
        mGo = gameObject;
        mTrans = transform;
        wrecks.spriteId = wrecks.GetSpriteIdByName(SWrecks[act]);
        // Automatic play is turned off so that the clip starts together with the slide in ToRun.
        btd1.playAutomatically = false;
        btd1.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(
            onBtAnimationCompleted);
    }

    public void SetMech(int act)
    {
        // As in Set, mGo is set here, so completeCallback_s recycles a mech wreck.
        mGo = gameObject;
        mTrans = transform;
        wrecks.spriteId = wrecks.GetSpriteIdByName(SMechWrecks[act]);
        btd1.playAutomatically = false;
        btd1.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(
            onBtAnimationCompleted);
    }

    private void completeCallback_s()
    {
        if (!(mGo == null))
        {
            mGo.GreenRecycle();
        }
    }

    private void onBtAnimationCompleted(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac)
    {
        M3CC_LABEL.SetAnimatorFX(s, false);
    }

    public static void FleetWrecks_Create(GameObject BtRoot, int act, int byPos, Vector3 sPos, bool checkIsMech)
    {
        Vector3 bBks = M3CC_zd.Backlash_crater[act];
        Vector3 sPik = sPos;
        // For example, FlightDist_zd = 500 gives ftrip = 0.5, so the end point is sPos plus half
        // of the direction vector.
        float ftrip = M3CC_zd.FlightDist_zd * 0.001f;
        Vector3 ePik = sPik + bBks * ftrip;
        Transform tParent = GCBetter.X_GetComponent<Transform>(BtRoot);
        GameObject btd = tParent.SpawnGameObject(M3CC_zd.WrecksPrefabPath, sPik);
        if (btd == null){
            return;
        }
        NGUITools.SetLayer(btd, BtRoot.layer);
        FleetWrecks wrecs = GCBetter.X_GetComponent<FleetWrecks>(btd);
        if (checkIsMech)
        {
            wrecs.SetMech(act);
        }
        else
        {
            wrecs.Set(act);
        }
        wrecs.ToRun(ePik);
    }
}
