/*
 * Drives one fleet unit's visuals in a combat replay: its sprite or animation, ship count,
 * bullets, recoil, hits, debuffs and death. After Awake, ToBuild picks the sprite from the ship
 * tables, loads the subtype's bullet card and derives shot points from the sprite's attach points.
 * SetCScene supplies the scene and root offset, and SetBtCmd supplies the command that the attack
 * and damage handlers read. Attack handlers spawn bullets whose prepare callback runs
 * BeBtBacklash. Damage handlers ask the scene to animate incoming bullets, then continue in
 * completion callbacks that play hit effects, update the count and, at zero ships, leave wrecks or
 * blow up planes. Each tween is kept in a field so a replay kills the previous one, and OnDestroy
 * kills them all.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;

public partial class M3FleetAni : MonoBehaviour {
	/// <summary>
	/// Number of debuff animator slots. BeBtBuff_add and BeBtBuff_del accept only ids 1 to 5, so
	/// Init is the only code that touches slot 0.
	/// </summary>
	public const int k_debuff_num = 6;

	/// <summary>
	/// Formation slot. ToBuild applies the mech position shift only for slots 4, 5 and 6.
	/// </summary>
	public int AutoSlot { get; set; }
	public int AutoID;
	/// <summary>
	/// Key into mb.ship_map and mb.ship_app_map, from which ToBuild reads the subtype and the
	/// sprite name pattern.
	/// </summary>
	public int AutoShipID;
	public UnityEngine.GameObject AS_ship;
	public tk2dSprite AS;
	public tk2dSpriteAnimator AS_behit;
	public tk2dSpriteAnimator AS_btd1;
	public tk2dSprite AS_double;
	public tk2dSpriteAnimator AS_dust1;
	public tk2dSpriteAnimator[] AS_debuff = new tk2dSpriteAnimator[k_debuff_num];
	public tk2dSpriteAnimation AS_mech;
	public tk2dSpriteAnimation AS_ac;
	private tk2dSpriteAnimator AS_airp;
	public tk2dTextMesh shipCountLabel;
	private List<int> DEBUFF = new List<int>();
	private FleetWander mWander;
	private int mShipCount;
	private Transform mTrans;
	private Transform BacklashTrans;
	/// <summary>
	/// Shot offsets taken from the sprite's attach points with z dropped. Parallel to mShotToDir,
	/// and empty until ToBuild finds attach points.
	/// </summary>
	private Vector3[] mBasedOnShot = new Vector3[0];
	private Vector3[] mShotToDir = new Vector3[0];
	private M3UICombat mBtFrame;
	private CombatCmd mBtCmd;
	/// <summary>
	/// Offset added to local positions to place bullets, effects and text in the scene's layer
	/// frame.
	/// </summary>
	private Vector3 mBasedOnRoot;
	/// <summary>
	/// Resting local position. SetCScene rereads it, ToBuild's mech shift adds to it, and the
	/// crater is placed from it.
	/// </summary>
	private Vector3 mBasedOnPos;
	private Sequence mBacklash1;
	private Tweener mBacklash2;
	private Sequence mDblFlash1;
	private Tweener mDodgeFlash1;
	private Tweener mDodgeFlash2;
	private Tweener mDieFlash;
	/// <summary>
	/// Bit position set by SetBtCmd, 1 to 8 for a single-bit type. It indexes the double sprite and
	/// sound tables, and stays 0 if no valid type was ever set.
	/// </summary>
	private int mBtFleetType;
	/// <summary>
	/// Subtype from ToBuild. The hit and death paths treat 4 as air and 128 as mech.
	/// </summary>
	private int mFleetSubtype;
	/// <summary>
	/// Callbacks run on each shot's recoil. ToBuild rebuilds the list from the subtype card's
	/// flags.
	/// </summary>
	private List<EventDelegate> onBacklash = new List<EventDelegate>();
	private FleetSCard_zd mBtzd = new FleetSCard_zd();
	/// <summary>
	/// Indexed by the 1-based bit position from BeCastTrigger, so entry 0 is not reached there.
	/// </summary>
	private static string[] sTankHitAniFX = new string[] {
		"die",     //0
		"blast3",  //1
		"blast3",  //2
		"blast1",  //3
		"blast2",  //4
		"blast2",  //5
		"blast2",  //6
		"blast2",  //7
		"blast2",  //8
		"blast2",  //9
	};
	/// <summary>
	/// Indexed by mBtFleetType in BeBtDouble, and always at entry 5 in BeBtDisturb.
	/// </summary>
	private static string[] sTankDoubleAniFX = new string[] {
		"effect_ganrao", //单体攻击
		"effect_zhan_lie_jian", //穿透攻击
		"effect_qian_ting",  //溅射攻击
		"effect_xun_yang_jian",	//曲线弹道
		"effect_hang_mu",		//抛物线弹道
		"effect_ganrao", //干扰攻击
		"effect_ganrao", //干扰攻击
		"effect_ganrao", //干扰攻击
		"effect_ji_jia",	//carriers
	};
	private static string[] sTankDieAniFX = new string[] { "die", "blast3" };
	/// <summary>
	/// Indexed by mBtFleetType. An id plays only if mb.sound_map holds it.
	/// </summary>
	private static int[] sBulletEmitSndFX = new int[] { 0, 20, 21, 19, 18, 0, 0, 0, 22 };
	private static int[] sBulletHitSndFX = new int[] { 0, 24, 25, 23, 22, 0, 0, 0, 22 };
	private static string[] sDebuffAniFX = new string[] {
		"buff-pohuai",
		"buff-pohuai",
		"buff-pojia",
		"buff-emp",
		"buff-ranshao",
		string.Empty,
		string.Empty,
		string.Empty,
		"buff-pojia"
	};
	private static int sTankDieSndFX = 27;
	private static Vector3 ToRight = new Vector3(1, 0, 0);
	private static Vector3 ToZ = new Vector3(0, 0, 1);
	/// <summary>
	/// Ship-count label positions for mechs, indexed by dir, so dir must be 0 to 2.
	/// </summary>
	private static Vector3[] MechNumPos = new Vector3[] { new Vector3(16, 28, 0), new Vector3(-12, 17, 0), Vector3.zero };
	private static Vector3[] MechOnPos = new Vector3[] { Vector3.zero, new Vector3(-10, -12, 0), Vector3.zero };

	private void Awake() {
		mTrans = gameObject.transform;
		// Recoil tweens and bullet origins move and read the sprite's own transform, not the fleet
		// root.
		BacklashTrans = AS.transform;
		mBasedOnPos = mTrans.localPosition;
		mWander = GCBetter.X_GetComponent<FleetWander>(this);
	}

	/// <summary>
	/// Kills every tween so none keeps driving this object's sprites or transforms, or calls back
	/// into it, after destruction.
	/// </summary>
	private void OnDestroy() {
		if (mBacklash1 != null) {
			mBacklash1.Kill();
			mBacklash1 = null;
		}

		if (mBacklash2 != null) {
			mBacklash2.Kill();
			mBacklash2 = null;
		}

		if (mDieFlash != null) {
			mDieFlash.Kill();
			mDieFlash = null;
		}

		if (mDodgeFlash1 != null) {
			mDodgeFlash1.Kill();
			mDodgeFlash1 = null;
		}

		if (mDodgeFlash2 != null) {
			mDodgeFlash2.Kill();
			mDodgeFlash2 = null;
		}

		if (mDblFlash1 != null) {
			mDblFlash1.Kill();
			mDblFlash1 = null;
		}
	}

	/// <summary>
	/// Hides the hit, damage and dust animators, the sprite and count, the double sprite and each
	/// assigned debuff slot. Used both for setup and to clear a destroyed or blown-up unit.
	/// </summary>
	public void Init() {
		M3CC_LABEL.SetAnimatorFX(AS_behit, false);
		M3CC_LABEL.SetAnimatorFX(AS_btd1, false);
		M3CC_LABEL.SetAnimatorFX(AS_dust1, false);
		SetShipCountCtrl(this, false);
		M3CC_LABEL.SetTk2DSpriteInst(AS_double, false);

		for ( int i = 0; i < k_debuff_num; i++ ) {
			tk2dSpriteAnimator anim = AS_debuff[i];
			if ( anim == null ) {
				continue;
			}

			M3CC_LABEL.SetAnimatorFX(anim, false);
		}
	}

	/// <summary>
	/// Shows or hides the main sprite and the ship-count object together.
	/// </summary>
	public static void SetShipCountCtrl(M3FleetAni s, bool inst) {
		M3CC_LABEL.SetTk2DSpriteInst(s.AS, inst);

		NGUITools.SetActive(s.AS_ship, inst);
	}

	/// <summary>
	/// dir selects the sprite variant through szFleetAddr and indexes MechNumPos and MechOnPos. n
	/// is the starting ship count.
	/// </summary>
	public void ToBuild(int dir, int n) {
		// 取得攻防模式, 生成运动走势
		bool isAir = false;
		bool isMech = false;
		// Without a ship row the unit keeps tank behaviour and whatever card it had before.
		if (mb.ship_map.ContainsKey(AutoShipID)) {
			mb_ship row = mb.ship_map[AutoShipID];
			isAir = row.nSubtype == 4;
			isMech = row.nSubtype == 128;

			mFleetSubtype = row.nSubtype;

			if (M3CC_zd.FleetSCardMap.ContainsKey(row.nSubtype)) {
				mBtzd = M3CC_zd.FleetSCardMap[row.nSubtype];
				// Cleared before adding, so repeated ToBuild calls don't stack duplicate backlash
				// callbacks.
				onBacklash.Clear();
				if (mBtzd.isShells) {
					EventDelegate.Add(onBacklash, new EventDelegate.Callback(Backlash_Shells1_callback), false);
				}

				if (mBtzd.isBacklash) {
					EventDelegate.Add(onBacklash, new EventDelegate.Callback(Backlash_Smoke_callback), false);
				}
			}
		}

		if (mb.ship_app_map.ContainsKey(AutoShipID)) {
			mb_ship_app APP = mb.ship_app_map[AutoShipID];
			string csAni = string.Format(APP.szFleetAddr, dir);
			if (isAir) { //AIRP.
				M3CC_LABEL.SetAnimatorFX(AS_dust1, false);
				// Reuses an existing animator. A clip is started only when the animator is added
				// here, so a rebuild keeps the running clip.
				AS_airp = GCBetter.X_GetComponent<tk2dSpriteAnimator>(AS);
				if (AS_airp == null) { //飞机动画帧不会被左上角工厂分割线盖住
					AS_airp = tk2dSpriteAnimator.AddComponent(AS.gameObject, AS_ac, 0);
	       		AS_airp.Play(csAni);
				}
				// Each call moves the plane 2 units lower on z, so two calls move it 4.
				Vector3 localpos = mTrans.localPosition;
				localpos.z -= 2f;
			    mTrans.localPosition = localpos;
			} else if (isMech) { //MECH.
				M3CC_LABEL.SetAnimatorFX(AS_dust1, false);
				AS_airp = GCBetter.X_GetComponent<tk2dSpriteAnimator>(AS);
				if (AS_airp == null) { //机械动画帧不会被左上角工厂分割线盖住
					AS_airp = tk2dSpriteAnimator.AddComponent(AS.gameObject, AS_mech, 0);
	       		AS_airp.Play(csAni);
				}
				Transform tf = AS_ship.transform;
				tf.localPosition = MechNumPos[dir]; //阵列人口位置跟随机型
				//阵位位置跟随机甲型，调用MechOnPos[dir]
				if (AutoSlot == 4 || AutoSlot == 5 || AutoSlot == 6) {
					mBasedOnPos += MechOnPos[dir];
					mTrans.localPosition = mBasedOnPos;
				}
			} else { //TANK.
				M3CC_LABEL.SetAnimatorFX(AS_dust1, true);
				// Tanks show a static sprite frame instead of an animator, with dust shown.
				AS.spriteId = AS.GetSpriteIdByName(csAni);
			}
		}

		/**********************************
		 * Shoot compute.
		 ***********************************/
		tk2dSpriteDefinition def = AS.GetCurrentSpriteDef();
		// With no attach points the arrays keep their earlier values, and BeBtA1 then fires from
		// the unit origin along the map direction.
		if (def.attachPoints.Length > 0) {
			int n_p = def.attachPoints.Length;
			mBasedOnShot = new Vector3[n_p];
			mShotToDir = new Vector3[n_p];
			Vector3 wc2d = new Vector3(1, 1, 0);
			for ( int i = 0; i < n_p; ++i ) {
				tk2dSpriteDefinition.AttachPoint r = def.attachPoints[i];
				mBasedOnShot[i] = Vector3.Scale(r.position, wc2d);
				// Rotating +X about Z by the attach angle gives the shot direction; for example,
				// 90 degrees gives (0, 1, 0).
				mShotToDir[i] = Quaternion.AngleAxis(r.angle, ToZ) * ToRight;
			}
		}

    	M3FleetAni.UpdateShip_now(this, n);
		mWander.ToBuild(dir);
	}

	/// <summary>
	/// Shows the sprite and count, stores n and prints it on the label.
	/// </summary>
	static void UpdateShip_now(M3FleetAni s, int n) {
		M3FleetAni.SetShipCountCtrl(s, true);
		s.mShipCount = n;
		s.shipCountLabel.text = GCBetter.X_IntToString(n);
	}

	public void SetCScene(M3UICombat scene, Vector3 sRoot) {
		// Rereads the resting position, so it includes any mech shift ToBuild has already applied.
		mBasedOnPos = mTrans.localPosition;
		mBasedOnRoot = sRoot;
		mBtFrame = scene;
	}

	public void SetBtCmd(CombatCmd ccCmd) {
		mBtCmd = ccCmd;

		int ct = mBtCmd.byType; //type range:0~8.
		int pos = 0;
		// A type that isn't a single bit leaves mBtFleetType unchanged.
		if (BeCastTrigger(ct, out pos)) {
			mBtFleetType = pos;
		}
	}

	/***************************************************************
	 * Attack, Damage
	 * Note: A1.
	 ***************************************************************/
	public void BeBtA1() {
		int ct = mBtCmd.byType;
		/* type range:0~8. */
		int pos = 1;
		if (BeCastTrigger(ct, out pos)) {
			// The key ToU32 builds from byBt, pos and act selects a default flight direction in
			// zdFlightMap.
			int c = (int)M3CC_zd.ToU32(mBtCmd.byBt, pos, mBtCmd.act);
			Vector3 sDir = M3CC_zd.zdFlightMap[c];
			GameObject stab = mBtFrame.GetSTab(mBtCmd.act);
			int availShootPoints = mBasedOnShot.Length;

			Vector3 srcShotDir = sDir;
			Vector3 srcShotToPos = Vector3.zero;
			Vector3 laPos = BacklashTrans.localPosition;
			laPos.z = 0;

			int shakeID = 0;
			int n = mBtCmd.emit_num;
			for ( int i = 0; i < n; ++i ) {
				srcShotDir = sDir;
				srcShotToPos = Vector3.zero;
				// Shot i uses attach point i. Extra shots reuse point 0, and with no points they
				// start at the origin with the map direction.
				if (i < availShootPoints) {
					srcShotToPos += mBasedOnShot[i];
					srcShotDir = mShotToDir[i];
				} else if (availShootPoints > 0) {
					srcShotToPos += mBasedOnShot[0];
					srcShotDir = mShotToDir[0];
				}

				Vector3 rPos = mTrans.localPosition + srcShotToPos + mBasedOnRoot;
				if (mBtzd.isShake) {
					// Pre-increment cycles the shake index through 1, 2, 3, 4, 0, so five
					// successive shots get different offsets.
					int index = (++shakeID) % 5;
					rPos += M3CC_zd.BtShakePos_zd[index];
				}

				BulletFire bs_obj = BulletFire.BulletFire_Create(stab, rPos, M3CC_zd.FirePrefabPath);
				bs_obj.Backlash = BacklashTrans;
				// Each bullet's prepare callback fires BeBtBacklash, so sound, recoil and backlash
				// callbacks run once per shot.
				bs_obj.AddOnPrepare(new EventDelegate.Callback(BeBtBacklash));
				bs_obj.ToBuild(pos, mBtCmd.act, srcShotDir);
				// Shot i is delayed by i times the card's interval; for example, an interval of
				// 0.1 gives delays of 0, 0.1 and 0.2.
				bs_obj.ToRun(rPos, i * mBtzd.zdEmitInterval, mBtzd.zdSpeed);

				if (!mBtzd.isMissile) {//子弹类型
					// The visible bullet starts from the sprite's current offset and travels
					// FlightDist_zd thousandths of a unit along the shot direction.
					Vector3 bPos = rPos + laPos;
					BulletAni child = BulletAni.BulletAni_Create(stab, bPos, M3CC_zd.BulletPrefabPath);
					float bDist = M3CC_zd.FlightDist_zd * 0.001f; //子弹模型长度
					Vector3 toDir = bPos + srcShotDir * bDist; //子弹运动
					child.ToBuild(pos, mBtCmd.act);
					child.ToRun(toDir, i * mBtzd.zdEmitInterval, mBtzd.zdSpeed);
				}
			}
		}
	}

	public void BeBtDouble() {     //A1使用
		if (AS_double == null) {
			return;
		}

		// mBtFleetType is 0 to 8, which fits the table's nine entries.
		string csAni = sTankDoubleAniFX[mBtFleetType];
		if (string.IsNullOrEmpty(csAni)) {
			return;
		}

		M3CC_LABEL.SetTk2DSpriteInst(AS_double, true);
		AS_double.SetSprite(csAni);

		BeBtFlashOnDouble();
	}

	public void BeBtDisturb() {    //B1使用
		if (AS_double == null) {
			return;
		}

		string csAni = sTankDoubleAniFX[5];
		if (string.IsNullOrEmpty(csAni)) {
			return;
		}

		M3CC_LABEL.SetTk2DSpriteInst(AS_double, true);
		AS_double.SetSprite(csAni);

		BeBtFlashOnDouble();
	}

	public static void PlaySound(int sndID) {
		// A setting of 0 mutes every effect sound before any table lookup.
		int openType = SettingsData.GetSettingsOpen("settings:effect");
		if (openType == 0) return;

		if (mb.sound_map.ContainsKey(sndID)) {
			mb_sound row = (mb_sound)mb.sound_map[sndID];
			string path = string.Format("Sound/{0}", row.szPath);
			SoundSpawner.PlaySound(path, false);
		}
	}

	public void Backlash_Shells1_callback() {
		// The casing lands 3.28 times the side's backlash vector away from the sprite, and is then
		// moved into the scene frame.
		Vector3 sFarE = M3CC_zd.Backlash_zd[(int)mBtCmd.act] * 3.28f;
		Vector3 src = BacklashTrans.localPosition + sFarE;
		src.z = 0;
		Vector3 dst = src + mTrans.localPosition + mBasedOnRoot;
		GameObject stab = mBtFrame.GetSTab(mBtCmd.act);
		ShellsAni.ShellsAni_Create(stab, mBtCmd.act, dst);
	}

	private void Backlash_Smoke_callback() {
		// z is zeroed so the effect's depth comes from the unit position and root, not from the
		// sprite's recoil offset.
		Vector3 src = BacklashTrans.localPosition;
		src.z = 0;
		Vector3 dst = src + mTrans.localPosition + mBasedOnRoot;
		GameObject stab = mBtFrame.GetSTab(mBtCmd.act);
		BacklashAni.BacklashAni_Create(stab, mBtCmd.act, dst, 1.0f);
	}
	
	public void BeBtBacklash() {
		PlaySound(sBulletEmitSndFX[mBtFleetType]);

		if (EventDelegate.IsValid(onBacklash)) {
			EventDelegate.Execute(onBacklash);
		}

		// A shot pushes the sprite 4.28 times the backlash vector. A hit in BtD1_BulletBehitEffect
		// uses -7.18 to push the other way.
		Vector3 sFarE = M3CC_zd.Backlash_zd[(int)mBtCmd.act] * 4.28f; //后坐力
		Backlash_Tweener(sFarE);
	}

	private void Backlash_Tweener(Vector3 gap) {
		Transform tr = GCBetter.X_GetComponent<Transform>(AS);
		Vector3 origLP = tr.localPosition;
		// The rebound target is the fixed point (0, 0, 4), not origLP, so an interrupted recoil
		// still settles in the same place.
		Vector3 reboundLP = new Vector3(0, 0, 4); 
		Vector3 shackLP = origLP + gap;

		// Killing the running recoil lets a new one start from wherever the sprite was left.
		if (mBacklash1 != null) {
			mBacklash1.Kill();
			mBacklash1 = null;
		}
		// The push takes 67 ms and the return 280 ms. Fixed update with the independent flag
		// ignores Unity's time scale.
		float tmDuration = 67 / 1000f;
		mBacklash1 = DOTween.Sequence()
			.SetAutoKill(true)
			.SetUpdate(UpdateType.Fixed, true)
			.SetEase(Ease.Linear)
			.Append(tr.DOLocalMove(shackLP, tmDuration)) //后坐力
			.Append(tr.DOLocalMove(reboundLP, 280 / 1000f)); //恢复
		mBacklash1.Play();
	}

	private bool BeCastTrigger (int s, out int i) { //type range:0~8.
		i = 1;
		// Returns true when s is exactly one of 1, 2, 4 ... 128, with i set to its 1-based bit
		// position; for example, 8 gives 4. Values such as 0 or 3 return false and leave i at 9.
		for (i = 1; i < 9; i++) {
			if (1 << (i - 1) == s) return true;
		}

		return false;
	}

	void jv() {
		M3CC_LABEL.SetTk2DSpriteInst(AS_double, false);
	}

	/// <summary>
	/// The attack mark on AS_double blinks out and in twice, then hides (jv).
	/// </summary>
	private void BeBtFlashOnDouble() {
		if (mDblFlash1 != null) {
			mDblFlash1.Kill();
			mDblFlash1 = null;
		}
		// Starts at full opacity. Four yoyo loops of 0.12 s toward alpha 0 run 1, 0, 1, 0, 1 over
		// 0.48 s before jv hides the sprite.
		Color co = AS_double.color;
		co.a = 1f;
		AS_double.color = co;
		co.a = 0f;
		mDblFlash1 = DOTween.Sequence()
			.SetAutoKill(true)
			.SetUpdate(UpdateType.Fixed, true)
			.SetEase(Ease.Linear)
			.Append(DOTween.To(() => AS_double.color, c => AS_double.color = c, co, 0.12f).SetLoops(4, LoopType.Yoyo))
			.OnComplete(jv);
		mDblFlash1.Play();
	}

	private void BeBulletDodge() {
		GameObject stab = mBtFrame.GetSTab_d(mBtCmd.act);
		// The dodge text uses the local position alone, without mBasedOnRoot.
		Vector3 sPos = mTrans.localPosition;

		CombatText.CombatText_Create(stab, sPos, "dodge");

		int ct = mBtCmd.byType; //type range:0~8.
		int pos = 1;
		if (BeCastTrigger(ct, out pos)) {
			PlaySound(28);
		}
	}

	public void BeBtD1() {
		/******************************
		 * foreach BACIC task.
		 ******************************/
		int ct = mBtCmd.byType; //type range:0~8.
		int pos = 1;
		if (BeCastTrigger(ct, out pos)) {
			FleetSCard_zd zd = M3CC_zd.GetFleet_zd(ct);
			if (zd == null) {
				return;
			}

			EventDelegate.Callback cb = new EventDelegate.Callback(BulletBehitPhase1Complete);
			// When at is 0, the bullet's arrival shows a dodge instead of applying damage.
			if (mBtCmd.at == 0) {
				cb = new EventDelegate.Callback(BeBulletDodge);
			}

			Vector3 sPos = mTrans.localPosition + mBasedOnRoot;
			mBtFrame.BulletAni_Bomb(pos, mBtCmd.act, mBtCmd.byBt, sPos, ref zd, cb);
		}
	}

	/* 士兵防御种族类型. */
	public void BeBtD1_zd() {
		/******************************
		 * foreach BACIC task.
		 ******************************/
		int ct_dmg = mBtCmd.byType;
		// The bomb receives 2 where BeBtD1 passes byBt.
		int ct_wild = 2; //UINT_ANY.
		int pos = 1;
		Vector3 sPos = mTrans.localPosition + mBasedOnRoot;
		if (BeCastTrigger(ct_dmg, out pos)) {
			FleetSCard_zd zd = M3CC_zd.GetFleet_zd(ct_dmg);
			if (zd == null) {
				return;
			}

			mBtFrame.BulletAni_Bomb(pos, mBtCmd.act, ct_wild, sPos, ref zd, new EventDelegate.Callback(onBulletBehitComplete_zd));
		}
	}

	private void onBulletBehitComplete_zd() {
		/******************************
		 * foreach BACIC task.
		 ******************************/
		int ct = mBtCmd.byType;
		int pos = 1;
		if (BeCastTrigger(ct, out pos)) {
			//加个打中人物的声音
			PlaySound(sBulletHitSndFX[mBtFleetType]);
			// The crater is anchored to the resting position, not the current one.
			Vector3 sRoot = mBasedOnPos + mBasedOnRoot;
			GameObject stab = mBtFrame.GetSTab_d(mBtCmd.act);
			BulletCrater.BulletCrater_Spin(stab, mBtCmd.act, mBtCmd.byPosD, sRoot);
		}
	}

	private void BtD1_BulletBehitEffect (int s, Vector3 sPos) {
		if (AS_btd1 == null) {
			return;
		}

		bool isAir = (mFleetSubtype == 4);
		bool isMech = (mFleetSubtype == 128);
		// Ground units at zero ships die here. Planes at zero take the hit branch and blow up
		// later in onBtAnimationCompleted.
		if (isAir == false && mBtCmd.wNumD < 1) {
			M3CC_LABEL.SetAnimatorFX(AS_btd1, false);
			M3CC_LABEL.SetAnimatorFX(AS_dust1, false);
			PlaySound(sTankDieSndFX);

			// 留下爆炸坑
			Init();

			// Init has already hidden the whole unit, so only the wreck remains in its place.
			GameObject stab = mBtFrame.GetSTab_d(mBtCmd.act);
			FleetWrecks.FleetWrecks_Create(stab, mBtCmd.act, mBtCmd.byPosD, sPos, isMech);
		}
		else {
			PlaySound(sBulletHitSndFX[mBtFleetType]);

			int pos = 1;
			if (BeCastTrigger(s, out pos)) {
				// pos is 1 to 8; for example, s = 8 gives index 4, "blast2".
				string csAni = sTankHitAniFX[pos];
				M3CC_LABEL.SetAnimatorFX(AS_btd1, true);

				// Assignment replaces any earlier completion handler on this animator.
				AS_btd1.AnimationCompleted = onBtAnimationCompleted;
				AS_btd1.PlayFrom(csAni, 0.0f);

				if (!isAir) {
				// The hit pushes the sprite opposite to its own firing recoil. Planes don't move.
				Vector3 sFarE = M3CC_zd.Backlash_zd[(int)mBtCmd.act] * -7.18f;
				Backlash_Tweener(sFarE);
				}
			}
		}
	}

	/* BT_FLEET_PHASE1.*/
	private void BulletBehitPhase1Complete() {
		if (AS_btd1 == null) {
			return;
		}

		int pos = mBtCmd.byType;
		// byBt 15 or 7 forces type 8, which BeCastTrigger maps to position 4.
		if ( mBtCmd.byBt == 15
			|| mBtCmd.byBt == 7 ) {
			pos = 8; //see index, shell.
		}
		bool isAir = (mFleetSubtype == 4);
		bool isMech = (mFleetSubtype == 128);

		//先生成损伤效果
		Vector3 sPos = mTrans.localPosition + mBasedOnRoot;
		// Effects play before the count is shown. The death check reads wNumD from the command,
		// not from mShipCount.
		BtD1_BulletBehitEffect(pos, sPos);
		BeBtDmgWordAnim(sPos);

		M3FleetAni.UpdateShip_now(this, mBtCmd.wNumD);
	}

	private void onBtAnimationCompleted(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac) {
		/******************************
		 * foreach BACIC task.
		 ******************************/
		M3CC_LABEL.SetAnimatorFX(s, false);
		// Only the damage animator continues past this point. Any other animator is just hidden.
		if (AS_btd1 != s) {
			return;
		}

		bool isEnd = (mBtCmd.byBt == 2
			|| mBtCmd.byBt == 7
			|| mBtCmd.byBt == 17);
		// For byBt 2, 7 or 17 at zero ships only planes blast, because ground units were already
		// handled in BtD1_BulletBehitEffect.
		if (isEnd && mBtCmd.wNumD == 0) {
			M3CC_LABEL.SetAnimatorFX(AS_dust1, false);
			bool isAni = (mFleetSubtype == 4);
			if (isAni) {
				BePlaneToBlast();
			}
		}
	}

	public void BeBtBuffOnCheck(List<BUFFCmd> uBuffs) {
		int sState = 0; // STATE.
		int n = uBuffs.Count;
		// Entries are handled in list order, so for the same id the later add or delete wins.
		for (int i = 0; i < n; ++i) {
			BUFFCmd r = uBuffs[i];

			if (r.byBt == 11) { // delBUFF.
				sState = r.byBuffID;
				BeBtBuff_del(sState);
			} else if (r.byBt == 10) { // addBUFF.
				sState = r.byBuffID;
				BeBtBuff_add(sState);
			}
		}
	}

	private void onASColorFinished() {
		Init();
	}

	/// <summary>
	/// A downed plane flashes red and back, then blasts (PlaneToBlastPhase1CompletedCallback).
	/// </summary>
	private void BePlaneToBlast() {
		if (mDieFlash != null) {
			mDieFlash.Kill();
			mDieFlash = null;
		}
		// Flashes red and back in 0.24 s, as two 0.12 s yoyo loops.
		mDieFlash = DOTween.To(() => AS.color, c => AS.color = c, Color.red, 0.12f)
			.SetLoops(2, LoopType.Yoyo)
			.SetAutoKill(true)
			.SetUpdate(UpdateType.Fixed, true)
			.SetEase(Ease.Linear)
			.OnComplete(PlaneToBlastPhase1CompletedCallback);
		mDieFlash.Play();
	}

	private void PlaneToBlastPhase1CompletedCallback() {
		// The main sprite is hidden while the blast plays on the damage animator, whose completion
		// calls Init.
		M3CC_LABEL.SetTk2DSpriteInst(AS, false);
		M3CC_LABEL.SetAnimatorFX(AS_btd1, true);

		AS_btd1.AnimationCompleted = onBlastCompletedCallback;
		AS_btd1.Play(sTankDieAniFX[1]);

		SetShipCountCtrl(this, false);

		PlaySound(sTankDieSndFX);
	}

	private void onBlastCompletedCallback(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac) {
		M3CC_LABEL.SetAnimatorFX(s, false);
		Init();
	}

	private void BeBtDmgWordAnim(Vector3 sPos) {
		// Only positive values show text. When at is 1, the text grows from 1.15 to 1.85 and Spin
		// gets 0.21 instead of 0.
		if (mBtCmd.fini_val > 0) {
			M3UICombat f = mBtFrame;
			CombatText ct = f.CombatText_Spin(mBtCmd.act, mBtCmd.fini_val);
			if ( null != ct ) {
				if (mBtCmd.at == 1) {
					Vector3 a = new Vector3(1.15f, 1.15f, 1.0f);
					Vector3 b = new Vector3(1.85f, 1.85f, 1.0f);
					ct.Scale(a, b);
					ct.Spin(sPos, 0.210f);
				} else {
					ct.Spin(sPos, 0.0f);
				}
			}
		}

		BeBtBuffOnCheck(mBtCmd.uBuffs);

		// byHP 6 sends both sides' HP totals to the scene.
		if (mBtCmd.byHP == 6) {
			mBtFrame.StatsHP(mBtCmd.A_side_HP, mBtCmd.D_side_HP);
		}
	}

	private void BeBtBuff_add(int BUFF) {
		bool isValid = (BUFF > 0 && BUFF < k_debuff_num);
		if (!isValid) {
			return;
		}

		tk2dSpriteAnimator anim = AS_debuff[BUFF];
		if (anim == null) {
			return;
		}

		// Hidden first so the clip restarts from frame 0. A missing row or an empty FX name leaves
		// the slot hidden.
		M3CC_LABEL.SetAnimatorFX(anim, false);
		if (mb.ship_buff_map.ContainsKey(BUFF)) {
			mb_ship_buff row = mb.ship_buff_map[BUFF];
			if (string.IsNullOrEmpty(row.szFX)) {
				return;
			}

			M3CC_LABEL.SetAnimatorFX(anim, (BUFF > 0));
			anim.PlayFrom(row.szFX, 0);
		}
	}

	public void BeBtBuff_del(int BUFF) {
		bool isValid = (BUFF > 0 && BUFF < k_debuff_num);
		if (!isValid) {
			return;
		}

		tk2dSpriteAnimator anim = AS_debuff[BUFF];
		if (anim == null) {
			return;
		}

		M3CC_LABEL.SetAnimatorFX(anim, false);
	}

	public void BeBtD1_Buff_dmg() {
		bool isAir = (mFleetSubtype == 4);
		bool isMech = (mFleetSubtype == 128);
		Vector3 sPos = mTrans.localPosition + mBasedOnRoot;
		// Damage without a bullet: at zero ships, ground units leave wrecks and planes blast, and
		// otherwise only text and count update.
		if (mBtCmd.wNumD < 1) { //, BeType.HP
			M3CC_LABEL.SetAnimatorFX(AS_btd1, false);
			M3CC_LABEL.SetAnimatorFX(AS_dust1, false);
			if (isAir == false) {
				PlaySound(sTankDieSndFX);
				Init();

				GameObject stab = mBtFrame.GetSTab_d(mBtCmd.act);
				FleetWrecks.FleetWrecks_Create(stab, mBtCmd.act, mBtCmd.byPosD, sPos, isMech);
			} else {
				// 飞机爆炸动画
				BePlaneToBlast();
			}
		} else {
		}

		BeBtDmgWordAnim(sPos);
		UpdateShip_now(this, mBtCmd.wNumD);
	}

	public void BeBtD1_Prop_dmg() {   //使用普通道具
		// An airstrike plays its clip and then enters the normal hit path. An EPB bomb only
		// applies buffs, and any other prop id does nothing.
		if (mBtCmd.wPropID == M3CC_UID.ITEM_AIRSTRIKE) {
			M3CC_LABEL.SetAnimatorFX(AS_behit, true);

			AS_behit.AnimationCompleted = onBtPropDmgAnimationCompleted;
			AS_behit.Play("air-support");
		} else if (mBtCmd.wPropID == M3CC_UID.ITEM_EPB_BOMB) {
			BeBtBuffOnCheck(mBtCmd.uBuffs);
		}
	}

	public void BeBtA1_Cannon_dmg() {
		// Fixed type 8, which is position 4, with kind 2. Without a card the hit is applied at
		// once.
		int at = 2;
		int ct = 8;
		int pos = 1;
		M3CC_LABEL.SetAnimatorFX(AS_behit, false);
		if (BeCastTrigger(ct, out pos)) {
			FleetSCard_zd zd = M3CC_zd.GetFleet_zd(ct);
			if (zd != null) {
				EventDelegate.Callback cb = new EventDelegate.Callback(BulletBehitPhase1Complete);
				Vector3 sPos = mTrans.localPosition + mBasedOnRoot;
				mBtFrame.BulletAni_Bomb(pos, mBtCmd.act, at, sPos, ref zd, cb);
			} else {
				BulletBehitPhase1Complete();
			}
		} else {
			BulletBehitPhase1Complete();
		}
	}
	
	private void onBtPropDmgAnimationCompleted(tk2dSpriteAnimator s, tk2dSpriteAnimationClip ac) {
		if (AS_behit == s) {
			M3CC_LABEL.SetAnimatorFX(AS_behit, false);
			BulletBehitPhase1Complete();
		}
	}

	public void BeBtD1_Extra_dmg(M3FleetAni BtFrom_PosD) {
		/******************************
		 * foreach BACIC task.
		 ******************************/
		int ct = mBtCmd.byType; //type range:0~8.
		int pos = 1;
		if (BeCastTrigger(ct, out pos)) {
			FleetSCard_zd zd = M3CC_zd.GetFleet_zd(ct);
			if (zd == null) {
				return;
			}

			EventDelegate.Callback cb = new EventDelegate.Callback(BeBtExtra_onBulletBehitComplete);
			// The splash starts at the other unit's local position, which carries no root offset.
			Vector3 dPos = BtFrom_PosD.GetExtraPos();
			Vector3 sPos = mTrans.localPosition + mBasedOnRoot;
			mBtFrame.BulletAni_Splash(pos, mBtCmd.act, dPos, sPos, ref zd, cb);
		}
	}

	public Vector3 GetExtraPos() {
		return mTrans.localPosition;
	}

	private void BeBtExtra_onBulletBehitComplete() {
		if (AS_btd1 == null) {
			return;
		}
		/******************************
		 * foreach BACIC task.
		 ******************************/
		int pos = mBtCmd.byType;
		// byBt 17 forces type 4, which is position 3 and the "blast1" animation.
		if (mBtCmd.byBt == 17) {
			pos = 4; //see index, EXPLOSION.
		}

		Vector3 sPos = mTrans.localPosition + mBasedOnRoot;
		BtD1_BulletBehitEffect(pos, sPos);
		BeBtDmgWordAnim(sPos);
		UpdateShip_now(this, mBtCmd.wNumD);
	}
}
