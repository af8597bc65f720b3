/*
 * Plays a one-shot firing animation from a pooled sprite object. BulletFire_Create spawns the
 * prefab, flattens its position and calls Init. ToBuild then picks the clip index and turns the
 * sprite toward a direction, and ToRun either tweens the object or fires at once. Both paths reach
 * BulletFirePhase1Calllback, which runs queued prepare callbacks, snaps the object to emitPos
 * offset by Backlash and plays the clip; when the clip ends, the object goes back to the pool.
 * Backlash must be assigned before that callback runs.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletFire : MonoBehaviour
{
    public tk2dSpriteAnimator bta1;

    private Transform mTrans;

    private GameObject mGo;

    private int AutoShipID;

    private Tweener Btair;

    private List<EventDelegate> onPrepare = new List<EventDelegate>();

	public BulletFire()
	{
	}

    private Vector3 mBaseScale;

    private bool mHasBaseScale;

    /// <summary>
    /// Indexed by AutoShipID, so ids 0 to 9 are valid; 0 and 1 share one clip and 2 to 9 share the
    /// other.
    /// </summary>
    private static string[] BtFireAnimNames;

    private static float[] BtAtZ;

    static BulletFire()
    {
        string[] strs = new string[10];
        strs[0] = "tank_fire";
        strs[1] = "tank_fire";
        strs[2] = "ship_missile";
        strs[3] = "ship_missile";
        strs[4] = "ship_missile";
        strs[5] = "ship_missile";
        strs[6] = "ship_missile";
        strs[7] = "ship_missile";
        strs[8] = "ship_missile";
        strs[9] = "ship_missile";
        BulletFire.BtFireAnimNames = strs;
        float[] atZ = new float[3];
        atZ[0] = 5f;
        atZ[1] = 5f;
        atZ[2] = 3f;
        BulletFire.BtAtZ = atZ;
    }

    /// <summary>
    /// Must run before ToBuild or ToRun, which use mTrans. Clearing AnimationCompleted drops a
    /// handler left over from an earlier spawn.
    /// </summary>
    public void Init()
    {
        this.mGo = this.gameObject;
        this.mTrans = GCBetter.X_GetComponent<Transform>(this);
        this.bta1.playAutomatically = false;
        this.bta1.AnimationCompleted = null;
        M3CC_LABEL.SetAnimatorFX(this.bta1, false);
    }

    public void OnDestroy()
    {
        if (this.mGo != null)
        {
            this.mGo.GreenSafeDispose();
            this.mGo = null;
        }
    }

    /// <summary>
    /// The true flag registers the callback as one-shot in NGUI's EventDelegate, so it runs on the
    /// next firing only.
    /// </summary>
    public void AddOnPrepare(EventDelegate.Callback callback)
    {
        EventDelegate.Add(this.onPrepare, callback, true);
    }

    public Transform Backlash
    {
        get;
        set;
    }

    public Vector3 emitPos
    {
        get;
        set;
    }

    /// <summary>
    /// id indexes both M3CC_zd.BtFirePicDir and BtFireAnimNames. The rotation maps the sprite's
    /// drawn direction onto sDir: for id 0, drawn up, an sDir of (1,0,0) turns it 90 degrees
    /// clockwise about z.
    /// </summary>
    public void ToBuild(int id, int act, Vector3 sDir)
    {
        this.AutoShipID = id;
        Vector3 btFirePicDir = M3CC_zd.BtFirePicDir[id];
        this.mTrans.localRotation = Quaternion.FromToRotation(btFirePicDir, sDir);
    }

    /// <summary>
    /// Multiplies the scale the sprite had at its first call, so a pooled instance keeps the same
    /// size on each spawn.
    /// </summary>
    public void ScaleXY(float s)
    {
        if (!this.mHasBaseScale) { this.mBaseScale = this.bta1.Sprite.scale; this.mHasBaseScale = true; }
        Vector3 scale = this.mBaseScale;
        Vector3 factor = new Vector3(s, s, 1f);
        this.bta1.Sprite.scale = Vector3.Scale(scale, factor);
    }

    /// <summary>
    /// ms is the tween time in milliseconds, so 250 becomes 0.25 seconds; zero or less skips the
    /// move. The tween runs on the fixed update, ignores time scale and is killed when done.
    /// </summary>
    public void ToRun(Vector3 To, int ms, int speed)
    {
        if (ms <= 0)
        {
            this.BulletFirePhase1Calllback();
        }
        else
        {
            M3CC_LABEL.SetAnimatorFX(this.bta1, false);
            this.Btair = this.mTrans.DOLocalMove(To, (float)ms * 0.001f, false).SetAutoKill<Tweener>().SetUpdate<Tweener>(UpdateType.Fixed, true).OnComplete<Tweener>(new TweenCallback(this.BulletFirePhase1Calllback));
            this.Btair.Play<Tweener>();
        }
    }

    /// <summary>
    /// Prepare callbacks fire first. The position then overrides wherever the tween left the
    /// object, and the completion handler is set before Play so the clip's end is caught.
    /// Backlash's z is dropped, so z comes from emitPos alone.
    /// </summary>
    private void BulletFirePhase1Calllback()
    {
        if (EventDelegate.IsValid(this.onPrepare))
        {
            EventDelegate.Execute(this.onPrepare);
        }
        Vector3 backlash = this.Backlash.localPosition;
        backlash.z = 0f;
        this.mTrans.localPosition = this.emitPos + backlash;
        M3CC_LABEL.SetAnimatorFX(this.bta1, true);
        this.bta1.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(this.AnimationCompletedCallback);
        this.bta1.Play(BulletFire.BtFireAnimNames[this.AutoShipID]);
    }

    /// <summary>
    /// Skips recycling when OnDestroy has already disposed the object and cleared mGo.
    /// </summary>
    private void AnimationCompletedCallback(tk2dSpriteAnimator s, tk2dSpriteAnimationClip c)
    {
        M3CC_LABEL.SetAnimatorFX(s, false);
        if (this.mGo != null)
        {
            this.mGo.GreenRecycle();
        }
    }

    /// <summary>
    /// Returns null when spawning fails. The layer is copied from BtRoot, and the z-flattened spawn
    /// point becomes emitPos.
    /// </summary>
    public static BulletFire BulletFire_Create(GameObject BtRoot, Vector3 sPos, string file)
    {
        Vector3 spawnPos = sPos;
        spawnPos.z = 0f;
        Transform transform = GCBetter.X_GetComponent<Transform>(BtRoot);
        GameObject gameObject = transform.SpawnGameObject(file, spawnPos);
        if (gameObject == null)
        {
            return null;
        }
        NGUITools.SetLayer(gameObject, BtRoot.layer);
        BulletFire bulletFire = GCBetter.X_GetComponent<BulletFire>(gameObject);
        bulletFire.emitPos = spawnPos;
        bulletFire.Init();
        return bulletFire;
    }
}
