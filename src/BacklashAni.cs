/*
 * Spawns a pooled smoke puff at a hit point, slides it along a per-action direction while its
 * "smoke" clip plays, then recycles it. BacklashAni_Create works out the target, spawns the prefab
 * under BtRoot, and calls Init before ScaleXY, FlipX and ToRun, because Init caches the transform
 * and game object that the move and the recycle use. The FX flag is switched on when the clip
 * starts and switched off again by AnimationCompletedCallback.
 */
using UnityEngine;
using DG.Tweening;

public class BacklashAni : MonoBehaviour {
	
	public tk2dSpriteAnimator smoke;
	
	GameObject mGo;
	Transform mTrans;
	Tweener SFader;
	Vector3 mBaseScale;
	bool mHasBaseScale;
	
	public void Init() {
		mTrans = transform;
		mGo = gameObject;
		smoke.playAutomatically = false;
		smoke.AnimationCompleted = AnimationCompletedCallback;
	} //============================================================
	void OnDestroy() {
		if (null != mGo) {
			mGo.GreenSafeDispose();
			mGo = null;
		}
	} //============================================================
	public void FlipX(int act) {
		smoke.Sprite.FlipX = (act == 2);
	} //============================================================
	/// <summary>
	/// Multiplies the scale the sprite had at its first call, so a pooled instance keeps the same
	/// size on each spawn.
	/// </summary>
	public void ScaleXY(float s) {
		if (!mHasBaseScale) { mBaseScale = smoke.Sprite.scale; mHasBaseScale = true; }
		Vector3 localScale = mBaseScale;
		Vector3 scale = new Vector3(s, s, 1);
		smoke.Sprite.scale = Vector3.Scale(localScale, scale);
	} //============================================================
	#region
	/// <summary>
	/// Any running move is killed first, so a reused instance never has two tweens. The tween is
	/// speed-based, so ShiftSpeed * sScale is a speed in units per second, not a duration. It runs
	/// on the fixed update, ignores time scale and recycles the object when it completes.
	/// </summary>
	public void ToRun(Vector3 To, float sScale) {
		if (null != SFader) {SFader.Kill(false); SFader = null;}
		
		float duration = M3CC_shift.ShiftSpeed * sScale;
		SFader = mTrans.DOLocalMove(To, duration, true).SetAutoKill(true).SetSpeedBased(true).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed, true).OnComplete(completeCallback_s);
		SFader.Play();
		M3CC_LABEL.SetAnimatorFX(smoke, true);
		smoke.PlayFromFrame("smoke", 0);
	} //============================================================	
	void completeCallback_s() {
		if (null != mGo) { 
			mGo.GreenRecycle();
		}
	} //============================================================ 
	#endregion
	void AnimationCompletedCallback(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac) {
		M3CC_LABEL.SetAnimatorFX(s, false);
	} //============================================================ 
	//============================================================
	public static void BacklashAni_Create(GameObject BtRoot, int act, Vector3 sPos, float sScale) {
		Vector3 zd = M3CC_zd.Backlash_zd[act];
		Vector3 reaction = sPos;
		// Example: with sScale 2 and FlightDist_zd 5000, d is 0.5 and the puff travels zd * 1.0
		// from sPos.
		float d = M3CC_zd.FlightDist_zd * 0.0001F;
		Vector3 To = reaction + zd * (d * sScale);
		
		Transform camTrans = BtRoot.X_GetComponent<Transform>();
		GameObject inst = camTrans.SpawnGameObject(M3CC_zd.BacklashPrefabPath, reaction);
		
		if (null == inst) { return; }
		NGUITools.SetLayer(inst, BtRoot.layer);
		BacklashAni comp = inst.X_GetComponent<BacklashAni>();
		comp.Init();
		comp.ScaleXY(sScale);
		comp.FlipX(act);
		comp.ToRun(To, sScale);
	} //============================================================
}
