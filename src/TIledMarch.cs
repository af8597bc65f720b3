using UnityEngine;

/// <summary>
/// A fleet marching on the world map, made by TiledMarchData from a MarchSCard: an airship that
/// flies from its start tile (wPosXA3, wPosYA4) to its target tile (wPosXD5, wPosYD6) over
/// nTotalTime7 seconds, nCurTime8 of them already flown. BasePos is where the start tile is drawn;
/// TiledMarchData moves it along when the map is dragged.
/// </summary>
public class TIledMarch : MonoBehaviour
{
	public tk2dSpriteAnimator AS_cp;

	/// <summary>
	/// The card's index in TiledStorgeCacheData.s_MarchList; also gives each ship its own z.
	/// </summary>
	[HideInInspector]
	public int AutoID;
	[HideInInspector]
	public Vector3 BasePos;

	private Transform mTrans;
	private MarchSCard mCard;
	private Vector3 F_Distance;
	private bool mMarching = false;

	/// <summary>
	/// Thresholds of the clockwise angle from up that pick one of the eight airship directions,
	/// the same table TutMarch uses for the same ship.
	/// </summary>
	private static int[] sAngleRange = new int[] {
		337, 293, 248, 203, 158,
		113, 65, 20, -1
	};

	private static int[] sIdx = new int[] {
		0, 7, 6, 5, 4,
		3, 2, 1, 0
	};

	private static int[] sRotAngle = new int[] {
		360, 295, 270, 240, 180,
		135, 90, 60, 0
	};

	private static string[] TsAirship = new string[] {
		"feiting_1_2",
		"feiting_1_3",
		"feiting_1_4",
		"feiting_1_5",
		"feiting_1_6",
		"feiting_1_7",
		"feiting_1_8",
		"feiting_1_1"
	};

	/// <summary>
	/// The angle of dir in whole degrees, counter-clockwise from the right: right 0, up 90, left
	/// 180, down 270, always in 0..359.
	/// </summary>
	public static int MileRotation(Vector3 dir)
	{
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		int a = Mathf.FloorToInt(angle + 0.5f);
		if (a < 0)
		{
			a += 360;
		}
		if (a >= 360)
		{
			a -= 360;
		}
		return a;
	}

	public void Init(ref MarchSCard newCard)
	{
		mTrans = transform;
		mCard = newCard;
		BasePos = TiledStorge.GetTiledPos(newCard.wPosXA3, newCard.wPosYA4);
		int x = newCard.wPosXD5 - newCard.wPosXA3;
		int y = newCard.wPosYD6 - newCard.wPosYA4;
		// The isometric projection of the tile offset, as the map lays its tiles out.
		F_Distance.x = (x - y) * TiledStorge.spBaseX * 0.5f;
		F_Distance.y = (x + y) * TiledStorge.spBaseY * -0.5f;
		F_Distance.z = 0f;
		SetAirship();
	}

	/// <summary>
	/// Turns the airship towards its target: the nearest of the eight drawn directions, rotated by
	/// the rest.
	/// </summary>
	private void SetAirship()
	{
		if (AS_cp == null || F_Distance.sqrMagnitude < 0.0001f)
		{
			return;
		}
		// Clockwise from up: right is 90 and up 360.
		int ceil = 450 - MileRotation(F_Distance);
		if (ceil > 360)
		{
			ceil -= 360;
		}
		for (int i = 0; i < sAngleRange.Length; ++i)
		{
			if (ceil > sAngleRange[i])
			{
				AS_cp.Play(TsAirship[sIdx[i]]);
				int qpo = sRotAngle[i] - ceil;
				AS_cp.transform.localRotation = Quaternion.AngleAxis(qpo, new Vector3(0f, 0f, 1f));
				break;
			}
		}
	}

	/// <summary>
	/// Puts the ship where it is on its way: the share of the march flown, from the start tile
	/// towards the target, stopping there.
	/// </summary>
	public void ToBuild()
	{
		if (mTrans == null)
		{
			mTrans = transform;
		}
		float fsp = 1f;
		if (mCard != null && mCard.nTotalTime7 > 0f)
		{
			fsp = Mathf.Clamp01(mCard.nCurTime8 / mCard.nTotalTime7);
		}
		Vector3 posRst = new Vector3(0f, 0f, AutoID * -0.1f);
		mTrans.localPosition = BasePos + F_Distance * fsp + posRst;
	}

	/// <summary>
	/// Starts the flight: from now on the ship moves on every frame until it is at its target.
	/// </summary>
	public void StatsMarchTe()
	{
		mMarching = mCard != null;
	}

	void Update()
	{
		if (!mMarching)
		{
			return;
		}
		mCard.nCurTime8 += Time.deltaTime;
		if (mCard.nCurTime8 >= mCard.nTotalTime7)
		{
			mCard.nCurTime8 = mCard.nTotalTime7;
			mMarching = false;
		}
		ToBuild();
	}

	public void Del()
	{
		mMarching = false;
		Destroy(gameObject);
	}
}
