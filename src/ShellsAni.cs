/*
 * Plays a one-off shell-casing effect: ShellsAni_Create spawns the prefab under a root, copies the
 * root's layer, and computes a landing point from a per-act direction scaled by a flight distance.
 * Init must run before FlipX or ToRun, since it caches the object and transform and wires the clip
 * callback. ToRun starts a linear local move and the clip together, and when the move ends the
 * object is recycled through GreenRecycle.
 */
using UnityEngine;
using DG.Tweening;

//弹壳飞出特效类
public class ShellsAni : MonoBehaviour
{
    public tk2dSpriteAnimator shells;
    Transform mTrans;
    GameObject mGo;
    Tweener SFader;
    public void Init()
    {
        mGo = gameObject;
        mTrans = transform;
        shells.playAutomatically = false;
        // When the clip ends only the effect flag is switched off; the object stays until the move
        // completes.
        shells.AnimationCompleted = AnimationCompletedCallback;
        M3CC_LABEL.SetAnimatorFX(shells, false);
    }
	void OnDestroy()
	{
        if (mGo != null)
        {
            mGo.GreenSafeDispose();
            mGo = null;
        }
	}
    public void FlipX(int act)
    {
        // Only act 2 mirrors the sprite; every other act leaves it unflipped.
        shells.Sprite.FlipX = (act == 2);
    }
    public void ScaleXY(float s)
    {
        Vector3 v3 = shells.Sprite.scale;
        Vector3 s3 = new Vector3(s, s, 1);
        shells.Sprite.scale = Vector3.Scale(v3, s3);
    }
    public void ToRun(Vector3 sTo)
    {
        if (SFader != null)
        {
            SFader.Kill();
            SFader = null;
        }

        float time = M3CC_shift.ShiftSpeed;
        // With SetSpeedBased the second argument is read as units per second, so flight time grows
        // with distance; the tween runs in FixedUpdate and ignores Time.timeScale.
        SFader = mTrans.DOLocalMove(sTo, time)
        .SetAutoKill()
        .SetEase(Ease.Linear)
        .SetUpdate(UpdateType.Fixed, true)
        .SetSpeedBased()
        .OnComplete(completeCallback_s);
        SFader.Play();
        M3CC_LABEL.SetAnimatorFX(shells, true);
        shells.PlayFromFrame("shells1", 0);
    }
    void completeCallback_s()
    {
        if (mGo != null)
        {
            mGo.GreenRecycle();
        }
    }
    void AnimationCompletedCallback(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac)
    {
        M3CC_LABEL.SetAnimatorFX(s, false);
    }

    public static void ShellsAni_Create(GameObject BtRoot, int act, Vector3 sPos)
    {
        Vector3 v3a = M3CC_zd.Backlash_zd[act];
        Vector3 v3b = sPos;
        float fDist = M3CC_zd.FlightDist_zd * 0.001f;
        // Example: FlightDist_zd of 500 gives 0.5, so a direction of (1,0,0) lands 0.5 units along
        // x from sPos.
        Vector3 v3 = v3b + v3a * fDist;
        Transform btTrans = BtRoot.X_GetComponent<Transform>();
        GameObject obj = btTrans.SpawnGameObject(M3CC_zd.ShellsPrefabPath, v3b);
        if (obj == null) return;
        NGUITools.SetLayer(obj, BtRoot.layer);

        ShellsAni me = obj.X_GetComponent<ShellsAni>();
        me.Init();
        me.FlipX(act);
        me.ToRun(v3);
    }
}
