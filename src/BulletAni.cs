/*
 * Moves a pooled bullet sprite from its spawn point to a target, either in a straight line or
 * along a curved three-point path, and turns it to face its motion. After BulletAni_Create spawns
 * it, callers run ToBuild, may register one-shot callbacks, and then call ToRun or ToRunPath. An
 * optional delay keeps the sprite hidden. onPrepare fires when flight begins, and onComplete fires
 * at the end, just before the object is recycled.
 */
using UnityEngine;
using DG.Tweening;

public class BulletAni : MonoBehaviour {

	private Transform mTrans;
	private GameObject mGo;
	public tk2dSprite img;
	
	static string FX = "newbullet_effect_{0}_{1}";
	static Vector3[] p_axis = new Vector3[] {
		Vector3.forward,
		Vector3.back,
		Vector3.forward
	};
	
	int AutoAniID; //AutoAniID
	
	private System.Collections.Generic.List<EventDelegate> onComplete = new System.Collections.Generic.List<EventDelegate>();
	private System.Collections.Generic.List<EventDelegate> onPrepare = new System.Collections.Generic.List<EventDelegate>();
	
	void Awake() {
		mTrans = transform;
		mGo = gameObject;
	} //============================================================
	void OnDestroy() {
		if (null != mZdair1) {mZdair1.Kill(false); mZdair1 = null;}
		if (null != mZdair2) {mZdair2.Kill(false); mZdair2 = null;}
		if (null != mGo) {
			mGo.GreenSafeDispose();
			mGo = null;
		}
	} //============================================================
	/// <summary>
	/// Builds the sprite name from both numbers: id 3 and by2 1 give "newbullet_effect_3_1". It
	/// also stores the combined key that indexes zdPicDirMap, which ToRun and ToRunPath read, so
	/// this call must come first. The sprite stays hidden until flight starts.
	/// </summary>
	public void ToBuild(int id, int by2) { //AutoAniID
		AutoAniID = M3CC_zd.ToU16(id, by2);
		
		string TeImgFX = string.Format(FX, id, by2);
		tk2dSprite tkBulletAni = img;
		tkBulletAni.spriteId = tkBulletAni.GetSpriteIdByName(TeImgFX);
		
		M3CC_LABEL.SetTk2DSpriteInst(tkBulletAni, false);
	} //============================================================
	/// <summary>
	/// Multiplies the sprite's current scale, so the result depends on any scale already applied.
	/// </summary>
	public void ScaleXY(float s) {
		Vector3 localScale = img.scale;
		Vector3 scale = new Vector3(s, s, 1);
		img.scale = Vector3.Scale(localScale, scale);
	} //============================================================
	/// <summary>
	/// Callbacks are added as one-shot, so each registration fires for a single flight.
	/// </summary>
	public void AddOnComplete(EventDelegate.Callback callback) {
		EventDelegate.Add(onComplete, callback, true);
	} //============================================================
	public void AddOnPrepare(EventDelegate.Callback callback) {
		EventDelegate.Add(onPrepare, callback, true);
	} //============================================================
	public void ToRun(Vector3 to, int ms, int speed) {
		Vector3 start = mTrans.localPosition;
		Vector3 dir = to - start;
		dir.Normalize();

		Vector3 zd = M3CC_zd.zdPicDirMap[AutoAniID];
		// Rotates the art so that its native heading from zdPicDirMap points along the flight
		// direction.
		mTrans.localRotation = Quaternion.FromToRotation(zd, dir);

		// Both stored tweens are killed so that a reused bullet never runs two moves at once.
		if (null != mZdair1) {mZdair1.Kill(false); mZdair1 = null;}
		if (null != mZdair2) {mZdair2.Kill(false); mZdair2 = null;}
		
		// With a delay, the first tween moves to the current position over ms/1000 seconds, so it
		// only waits while the sprite stays hidden. Its completion shows the sprite, fires
		// onPrepare and starts the speed-based linear move as mZdair2.
		if (ms > 0) {
			tk2dSprite tkBulletAni = img;
			M3CC_LABEL.SetTk2DSpriteInst(tkBulletAni, false);
			mZdair1 = mTrans.DOLocalMove(start, ms * 0.001F).SetAutoKill();
			mZdair1.OnComplete(()=>{
				M3CC_LABEL.SetTk2DSpriteInst(tkBulletAni, true);
				
				if (EventDelegate.IsValid(onPrepare)) {
					EventDelegate.Execute(onPrepare);
				}
				
				mZdair2 = mTrans.DOLocalMove(to, speed).SetSpeedBased().SetEase(Ease.Linear).SetAutoKill();
				mZdair2.OnComplete(PluginCompleteCallback);
				mZdair2.Play();
			});
			mZdair1.Play();
		} else {
			// Without a delay, onPrepare fires before the sprite is shown, and the move starts at
			// once in mZdair1.
			if (EventDelegate.IsValid(onPrepare)) {
				EventDelegate.Execute(onPrepare);
			}
			M3CC_LABEL.SetTk2DSpriteInst(img, true);
			mZdair1 = mTrans.DOLocalMove(to, speed).SetEase(Ease.Linear).SetAutoKill().SetSpeedBased();
			mZdair1.OnComplete(PluginCompleteCallback);
			mZdair1.Play();
		}
	} //============================================================
	Vector3 mPlugPathPos = Vector3.zero;
	/// <summary>
	/// Turns the bullet each frame along its movement since the previous update. mPlugPathPos must
	/// be seeded with the start point before the path tween runs.
	/// </summary>
	void PluginPathUpdatedCallback() { //曲线飞行过程动态处理
		Vector3 dir = mTrans.localPosition - mPlugPathPos;
		dir.Normalize();

		Vector3 zd = M3CC_zd.zdPicDirMap[AutoAniID];
		//取得两向量间的夹角: out = Quaternion.FromToRotation(p1, p2);
		mTrans.localRotation = Quaternion.FromToRotation(zd, dir);
		mPlugPathPos = mTrans.localPosition;
	} //============================================================
	
	public Tweener mZdair1;
	public Tweener mZdair2;
	public void ToRunPath(Vector3 to, int ms, int speed, int act) {
		Vector3 start = mTrans.localPosition;
		Vector3 dir = to - start;
		dir.Normalize();
		
		//计算曲转方向向量
		Vector3 cross = Vector3.Cross(dir, p_axis[act]);
		cross.Normalize();
		dir.z = 0;
		
		//计算转点
		Vector3 pivot = (start + to) * 0.5F + cross * 80;
		// The Catmull-Rom path runs through the start, a pivot and the target, where the pivot is
		// the midpoint pushed 80 units sideways. Example: for start (0,0,0) and to (100,0,0), act
		// 0 or 2 (forward) gives cross (0,-1,0) and pivot (50,-80,0), while act 1 (back) gives
		// pivot (50,80,0).
		Vector3[] path = { start, pivot, to };
		
		Vector3 zd = M3CC_zd.zdPicDirMap[AutoAniID];
		mTrans.localRotation = Quaternion.FromToRotation(zd, dir);
		mPlugPathPos = start;	
		
		if (null != mZdair1) {mZdair1.Kill(false); mZdair1 = null;}
		if (null != mZdair2) {mZdair2.Kill(false); mZdair2 = null;}
		
		if (ms > 0) {
			tk2dSprite tkBulletAni = img;
			M3CC_LABEL.SetTk2DSpriteInst(tkBulletAni, false);
			mZdair1 = mTrans.DOLocalMove(start, ms * 0.001F).SetAutoKill();
			mZdair1.OnComplete(()=>{
				M3CC_LABEL.SetTk2DSpriteInst(tkBulletAni, true);
				
				if (EventDelegate.IsValid(onPrepare)) {
					EventDelegate.Execute(onPrepare);
				}
				
				mZdair2 = mTrans.DOLocalPath(path, speed, PathType.CatmullRom, PathMode.TopDown2D).SetAutoKill();
				mZdair2.SetSpeedBased().SetEase(Ease.Linear);
				mZdair2.OnUpdate(PluginPathUpdatedCallback);
				mZdair2.OnComplete(PluginCompleteCallback);
				mZdair2.Play();
			});
			mZdair1.Play();
		} else {
			if (EventDelegate.IsValid(onPrepare)) {
				EventDelegate.Execute(onPrepare);
			}
			M3CC_LABEL.SetTk2DSpriteInst(img, true);
			mZdair1 = mTrans.DOLocalPath(path, speed, PathType.CatmullRom, PathMode.TopDown2D).SetAutoKill();
			mZdair1.SetSpeedBased().SetEase(Ease.Linear);
			mZdair1.OnUpdate(PluginPathUpdatedCallback);
			mZdair1.OnComplete(PluginCompleteCallback);
			mZdair1.Play();
		}
	} //============================================================
	/// <summary>
	/// Fires onComplete before recycling, so the callbacks still see the bullet at its target.
	/// </summary>
	void PluginCompleteCallback() {
		if (EventDelegate.IsValid(onComplete)) {
			EventDelegate.Execute(onComplete);
		}
		if (null != mGo) { 
			mGo.GreenRecycle();
		}
	} //============================================================
	
	public static BulletAni BulletAni_Create(GameObject BtRoot, Vector3 sPos, string file) {
		Vector3 start = sPos;
		// Depth is flattened to z = 0. Returns null when the spawn fails, and the caller must call
		// ToBuild before running the bullet.
		start.z = 0;
		
		Transform camTrans = BtRoot.X_GetComponent<Transform>();
		GameObject inst = camTrans.SpawnGameObject(file, start);
		if (null == inst) { return null; }
		NGUITools.SetLayer(inst, BtRoot.layer);
		BulletAni comp = inst.X_GetComponent<BulletAni>();
		return comp;
	} //============================================================
}
