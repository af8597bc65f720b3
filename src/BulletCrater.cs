/*
 * Spawns a pooled crater sprite with a "miss2" animation at a hit point, slides it a fixed
 * distance in a per-action direction at ShiftSpeed, and recycles it when the move ends.
 * BulletCrater_Spin calls Set before ToRun, because Set caches the transform and game object that
 * the move and the recycle use. The FX flag goes on when the clip starts and off when the clip
 * completes.
 */
using UnityEngine;
using DG.Tweening;

public class BulletCrater : MonoBehaviour {
	
	public tk2dSprite crater;
	public tk2dSpriteAnimator btd1;
	
	GameObject mGo;
	Transform mTrans;
	Tweener SFader;
	
	/// <summary>
	/// Indexed by byPos in Set, so byPos must be from 0 to 6.
	/// </summary>
	static string[] SCrater = { "keng_1", "keng_1", "keng_2", "keng_3", "keng_1", "keng_2", "keng_3" };
	public void ToRun(Vector3 sTo) {
		if (null != SFader) {SFader.Kill(false); SFader = null;}
		
		float duration = M3CC_shift.ShiftSpeed;
		// Speed-based, so ShiftSpeed is a speed in units per second. The tween runs on the fixed
		// update and ignores time scale.
		SFader = mTrans.DOLocalMove(sTo, duration).SetSpeedBased().SetAutoKill().SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed, true).OnComplete(completeCallback_s);
		SFader.Play();
		M3CC_LABEL.SetAnimatorFX(btd1, true);
		btd1.PlayFromFrame("miss2", 0);
	} //============================================================
	public void Set(int byPos) {
		mGo = gameObject;
		mTrans = this.X_GetComponent<Transform>();
		tk2dSprite cap = crater;
		cap.spriteId = cap.GetSpriteIdByName(SCrater[byPos]);
		
		btd1.playAutomatically = false;
		btd1.AnimationCompleted = onBtAnimationCompleted;
		
	} //============================================================
	void OnDestroy() {
		if (null != mGo) {
			mGo.GreenSafeDispose();
			mGo = null;
		}
	} //============================================================
	public void FlipX(int act) {
		btd1.Sprite.FlipX = (act == 2);
	} //============================================================
	void completeCallback_s() {
		if (null != mGo) { 
			mGo.GreenRecycle();
		}
	} //============================================================
	void onBtAnimationCompleted(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac) {
		M3CC_LABEL.SetAnimatorFX(s, false);
	} //============================================================
	public static void BulletCrater_Spin(GameObject BtRoot, int act, int byPos, Vector3 sPos) {
		Vector3 zd = M3CC_zd.Backlash_crater[act];
		Vector3 reaction = sPos;
		// The distance uses a 0.001 factor and no scale, so FlightDist_zd 5000 moves the crater zd
		// * 5. BacklashAni uses a 0.0001 factor times sScale.
		float d = M3CC_zd.FlightDist_zd * 0.001F;
		Vector3 To = reaction + zd * d;
		
		Transform camTrans = BtRoot.X_GetComponent<Transform>();
		GameObject inst = camTrans.SpawnGameObject(M3CC_zd.CraterPrefabPath, reaction);
		
		if (null == inst) { return; }
		NGUITools.SetLayer(inst, BtRoot.layer);
		BulletCrater comp = inst.X_GetComponent<BulletCrater>();
		comp.Set(byPos);
		comp.FlipX(act);
		comp.ToRun(To);
	} //============================================================
}
