/*
 * Holds one tutorial battle command and the unit that plays it out. TutTankCmd describes the
 * action: byBt 1 attacks and 2 is hit, plus type, missile count, positions and a death flag. A
 * TutTankAni is placed by SetCScene, given a command by SetBtCmd and a sprite by ToBuild, which
 * also reads the sprite's attach points as muzzles. BeBtAtk launches bullets whose prepare step
 * calls BeBtBacklash for recoil, and BeBtD1 plays the impact, after which onRocketBehitComplete
 * shows the hit effect and either a death sprite or a knockback.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TutTankCmd
{
	public byte byType;
	public byte byBt;		//1：发起攻击战报， 2：被攻击战报
	public byte act;
	public byte emit_num;	//(携带导弹数量)
	public byte byPosA;
	public byte byPosD;
	public byte byDeathRate;
	public byte byUnused;
}

public class TutTankAni : MonoBehaviour
{
	public const float Scale_atk = 0.5f;
	
	public tk2dSpriteAnimator AS_btd1;
	
	public tk2dSpriteAnimation AS_ac;
	private tk2dSpriteAnimator AS_airp;
	public tk2dSprite AS;
	
	private Transform mTrans;
	private Transform BacklashTrans;
	private Vector3 mBasedOnRoot;
	private Vector3 mBasedOnPos;
	private Vector3[] mBasedOnShot = new Vector3[0];
	private Vector3[] mShotToDir = new Vector3[0];
	
	private FleetWander mWander;
	private List<EventDelegate> onBacklash = new List<EventDelegate>();

	private Tweener mBacklash1;
	private Tweener mBacklash2;
	
	private M3Blackearth mBtBlackearth;
	private FleetSCard_zd mBtzd = new FleetSCard_zd();
	private TutTankCmd mBtCmd;
	private int mBtFleetType;
	
	public int AutoShipID;
	
	private static Vector3 ToRight = new Vector3(1f, 0f, 0f);
	private static Vector3 ToZ = new Vector3(0f, 0f, 1f);
	
	/// <summary>
	/// Indexed by BeCastType's result, which starts at 1, so entry 0 is never reached through it.
	/// </summary>
	private static string[] sTankHitAniFX = new string[] {
		"die",
		"blast3",
		"blast3",
		"blast1",
		"blast2",
		"blast2",
	};
	
	void Awake()
	{
		mTrans = gameObject.transform;
		BacklashTrans = AS.transform;
		
		mBasedOnPos = mTrans.localPosition;
		mWander = GetComponent<FleetWander>();
	}
	
	/// <summary>
	/// Kills the tweens so their callbacks cannot move a destroyed transform.
	/// </summary>
	private void OnDestroy()
	{
		if (mBacklash1 != null)
		{
			DG.Tweening.TweenExtensions.Kill(mBacklash1, false);
			mBacklash1 = null;
		}
		if (mBacklash2 != null)
		{
			DG.Tweening.TweenExtensions.Kill(mBacklash2, false);
			mBacklash2 = null;
		}
	}
	
	public void Init()
	{
		M3CC_LABEL.SetAnimatorFX(AS_btd1, false);
	}
	
	public void SetCScene(M3Blackearth scene, Vector3 sRoot)
	{
		mBasedOnPos = mTrans.localPosition;
		mBasedOnRoot = sRoot;
		mBtBlackearth = scene;
	}
	
	public void SetBtCmd(TutTankCmd ccCmd)
	{
		mBtCmd = ccCmd;
		int pType = mBtCmd.byType;
		int bkType;
		// An invalid type leaves mBtFleetType unchanged.
		if (BeCastType(pType, out bkType))
		{
			mBtFleetType = bkType;
		}
	}
	
	public void ToBuild(int dir, int n)
	{
		bool be_air = false;
		if (mb.ship_map.ContainsKey(AutoShipID))
		{
			mb_ship ds = mb.ship_map[AutoShipID];
			be_air = (ds.nSubtype == 4);
			// Subtype 4 is treated as airborne: it gets an animator added at runtime and sits 2
			// lower in z. Other units get a static sprite named by formatting szFleetAddr with the
			// direction.
			mBtzd = M3CC_zd.FleetSCardMap[ds.nSubtype];
			
			onBacklash.Clear();
			if (mBtzd.isBacklash)
			{
				EventDelegate.Add(onBacklash, Backlash_Smoke_callback);
			}
		}
		
		if (mb.ship_app_map.ContainsKey(AutoShipID))
		{
			mb_ship_app ds = mb.ship_app_map[AutoShipID];
			string wind = string.Format(ds.szFleetAddr, dir);
				
			if (be_air)
			{
				GameObject calAnim = AS.gameObject;
				AS_airp = tk2dSpriteAnimator.AddComponent(calAnim, AS_ac, 0);
				AS_airp.Play(wind);
				
				Vector3 seAnim = mTrans.localPosition;
				seAnim.z -= 2f;
				mTrans.localPosition = seAnim;
			}
			else
			{
				AS.spriteId = AS.GetSpriteIdByName(wind);
			}
		}
		
		tk2dSpriteDefinition sdDef = AS.GetCurrentSpriteDef();
		if (sdDef.attachPoints.Length > 0)
		{
			int cnt = sdDef.attachPoints.Length;
			mBasedOnShot = new Vector3[cnt];
			mShotToDir = new Vector3[cnt];
			
			// Attach points are halved in x and y, and each angle becomes a unit direction rotated
			// from +x about z.
			Vector3 s3f = new Vector3(0.5f, 0.5f, 1f);
			for (int i=0; i<cnt; ++i)
			{
				tk2dSpriteDefinition.AttachPoint sAP = sdDef.attachPoints[i];
				mBasedOnShot[i] = Vector3.Scale(sAP.position, s3f);
				mShotToDir[i] = Quaternion.AngleAxis(sAP.angle, ToZ) * ToRight;
			}
		}
	}
	
	private void Backlash_Smoke_callback()
	{
		Vector3 BacklashLocal = BacklashTrans.localPosition;
		BacklashLocal.z = 0f;
		Vector3 BacklashPos = BacklashLocal + mTrans.localPosition;
		GameObject BacklashTile = mBtBlackearth.GetSTab(mBtCmd.act);
		BacklashAni.BacklashAni_Create(BacklashTile, mBtCmd.act, BacklashPos, 0.5f);
	}
	
	private static void PlaySound(int sndID)
	{
		if (mb.sound_map.ContainsKey(sndID))
		{
			mb_sound sound = (mb_sound)mb.sound_map[sndID];
			string betray = string.Format("Sound/{0}", sound.szPath);
			SoundSpawner.PlaySound(betray, false);
		}
	}
	
	public int GetAtkType()
	{
		return mBtzd.byType;
	}
	
	public void BeWander()
	{
		if (mWander == null) return;
		mWander.StatsWander();
	}
	
	public void StopWander()
	{
		if (mWander == null) return;
		mWander.StopWander();
	}
	
	public void BeBtBacklash()
	{
		if (EventDelegate.IsValid(onBacklash))
		{
			EventDelegate.Execute(onBacklash);
		}
		
		// Recoil pushes the sprite by 2.14 times the per-act offset; a surviving hit unit moves by
		// -3.59 times the same offset.
		Vector3 k1 = M3CC_zd.Backlash_zd[mBtCmd.act];
		Vector3 k3 = k1 * 2.14f;
		Backlash_Tweener(k3);
	}
	
	private void Backlash_Tweener(Vector3 gap)
	{
		Transform myTrans = AS.transform;
		Vector3 ms = myTrans.localPosition;
		
		// Old tweens are killed first, so a new shot restarts the motion instead of stacking. The
		// sprite jumps out in 0.067 s and returns to (0, 0, 4) in 0.28 s, on fixed updates and
		// independent of time scale.
		if (mBacklash1 != null)
		{
			DG.Tweening.TweenExtensions.Kill(mBacklash1, false);
			mBacklash1 = null;
		}
		if (mBacklash2 != null)
		{
			DG.Tweening.TweenExtensions.Kill(mBacklash2, false);
			mBacklash2 = null;
		}
		
		Vector3 Te1 = ms + gap;
		mBacklash1 = myTrans.DOLocalMove(Te1, 0.067f, true);
		mBacklash1.SetUpdate(UpdateType.Fixed, true);
		mBacklash1.SetEase(Ease.Linear);
		mBacklash1.OnComplete(delegate() {
			
			mBacklash2 = myTrans.DOLocalMove(new Vector3(0f, 0f, 4f), 0.28f, true);
			mBacklash2.SetUpdate(UpdateType.Fixed, true);
			mBacklash2.SetEase(Ease.Linear);
			mBacklash2.Play();
		});
		mBacklash1.Play();
	}
	
	private bool BeCastType(int s, out int i)
	{
		i = 1;
		// Maps a single-bit flag to its 1-based bit number: 1 gives 1, 4 gives 3 and 8 gives 4.
		// Anything else returns false with i left at 9.
		for (i=1; i<9; ++i)
		{
			if ((1<<i-1) == s)
			{
				return true;
			}
		}
		return false;
	}
	
	public void BeBtAtk()
	{
		int pType = mBtCmd.byType;
		int bkType;
		if (BeCastType(pType, out bkType))
		{
			int path = M3CC_zd.ToU32(mBtCmd.byBt, bkType, mBtCmd.act);
			Vector3 dir = M3CC_zd.zdFlightMap[path];
			
			GameObject ofTile = mBtBlackearth.GetSTab(mBtCmd.act);
			int cnt = mBasedOnShot.Length;
			
			Vector3 ctDir = dir;
			Vector3 ctPos = Vector3.zero;
			Vector3 ms = BacklashTrans.localPosition;
			ms.z = 0f;
			int j = 0;
			// Missile i uses attach point i when it exists, else attach point 0, else the unit
			// origin with the flight-map direction. Shaking units add an offset that cycles
			// through indices 1 to 4 and then 0, and bullets start i × zdEmitInterval apart.
			for (int i=0, num=mBtCmd.emit_num; i<num; ++i)
			{
				ctDir = dir;
				ctPos = Vector3.zero;
				if (i < cnt)
				{
					ctPos += mBasedOnShot[i];
					ctDir = mShotToDir[i];
				}
				else if (cnt > 0)
				{
					ctPos += mBasedOnShot[0];
					ctDir = mShotToDir[0];
				}
				Vector3 vs = mTrans.localPosition + ctPos;
				
				if (mBtzd.isShake)
				{
					int swip = ++j % 5;
					vs += M3CC_zd.BtShakePos_zd[swip];
				}
				
				BulletFire bf = BulletFire.BulletFire_Create(ofTile, vs, M3CC_zd.FirePrefabPath);
				bf.Backlash = BacklashTrans;
				bf.AddOnPrepare(BeBtBacklash);
				bf.ScaleXY(0.5f);
				bf.ToBuild(bkType, mBtCmd.act, ctDir);
				bf.ToRun(vs, i * mBtzd.zdEmitInterval, mBtzd.zdSpeed);
			}
		}
	}
	
	public void BeBtD1()
	{
		int pType = mBtCmd.byType;
		int bkType;
		if (BeCastType(pType, out bkType))
		{
			FleetSCard_zd zd = M3CC_zd.GetFleet_zd(pType);
			if (zd == null)
			{
				return;
			}
			
			mBtBlackearth.BulletAni_Bomb(bkType, mBtCmd.act, mBtCmd.byBt, mTrans.localPosition, ref zd, onRocketBehitComplete);
		}
	}
	
	private void onRocketBehitComplete()
	{
		if (AS_btd1 == null) return;
		
		int btType = mBtCmd.byType;
		int bkType;
		// A type-4 command skips the ground reaction. Other units show the death sprite when
		// byDeathRate is 1 and are knocked back otherwise.
		bool be_air = (btType == 4);
		Vector3 Boss_center = mTrans.localPosition + mBasedOnRoot;

		if (BeCastType(btType, out bkType))
		{
			string FXN = sTankHitAniFX[bkType];
			M3CC_LABEL.SetAnimatorFX(AS_btd1, true);
			AS_btd1.AnimationCompleted = onBtAnimationCompleted;
			AS_btd1.PlayFrom(FXN, 0f);
			
			if (!be_air)
			{
				if (mBtCmd.byDeathRate == 1)
				{
					AS.spriteId = AS.GetSpriteIdByName("t6_1_die");
				}
				else
				{
					Vector3 dir3 = M3CC_zd.Backlash_zd[mBtCmd.act];
					Vector3 kin = dir3 * -3.59f;
					Backlash_Tweener(kin);
				}
			}
		}
	}
	
	private void onBtAnimationCompleted(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac)
	{
		M3CC_LABEL.SetAnimatorFX(s, false);
	}
}
