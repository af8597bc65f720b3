/*
 * Scrolls a road endlessly. On Awake all three sprites take the map name chosen by M3CC_shift, and
 * Start begins a looping linear move toward Distance.
 */
using UnityEngine;
using DG.Tweening;

public class M3ShiftRoad : MonoBehaviour {
	public Vector3 Distance;
	public tk2dSprite S2dR1;
	public tk2dSprite S2dR2;
	public tk2dSprite S2dR3;
	private Transform mTrans;
	private Tweener SRScroll;

	private void Awake() {
		mTrans = transform;
		InitRoadMaps();
	}

	private void OnDestroy() {
		if (SRScroll != null) {
			SRScroll.Kill();
			SRScroll = null;
		}
	}

	private void InitRoadMaps() {
		// IDs_ShiftMap must stay within ShiftMaps' five entries.
		string MapsID = M3CC_shift.ShiftMaps[M3CC_shift.IDs_ShiftMap];
		S2dR3.spriteId = S2dR3.GetSpriteIdByName(MapsID);
		S2dR1.spriteId = S2dR1.GetSpriteIdByName(MapsID);
		S2dR2.spriteId = S2dR2.GetSpriteIdByName(MapsID);
	}

	private void Start() {
		ToShift();
	}

	private void ToShift() {
		float MoveSpeed = M3CC_shift.ShiftSpeed;
		if (SRScroll != null) {
			SRScroll.Kill();
			SRScroll = null;
		}

		// Speed-based, so ShiftSpeed is units per second rather than a duration. Loops of -1
		// repeat forever, restarting from the start position each time.
		SRScroll = mTrans.DOLocalMove(Distance, MoveSpeed)
			.SetAutoKill(true)
			.SetDelay(0.18f) //postdelay rollback.
			.SetSpeedBased()
			.SetEase(Ease.Linear)
			.SetUpdate(UpdateType.Fixed, true)
			.SetLoops(-1);
		SRScroll.Play();
	}
}
