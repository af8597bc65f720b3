/*
 * Moves one airship sprite in a straight line from the map centre toward a destination tile and
 * destroys it on arrival. Init converts the tile offset to a local offset, adds a random head
 * start, and picks one of eight directional clips plus a small rotation for the heading.
 * FixedUpdate then advances time by the fixed step and places the ship at the matching fraction of
 * the offset.
 */
using UnityEngine;

public class TutMarch : MonoBehaviour
{
	private const float TotalMarchTime = 80f;
	public tk2dSpriteAnimator AS_cp;
	
	private te_t mTe;
	private Transform mTrans;
	private Vector3 F_Distance;
	[HideInInspector]
	public int AutoID;
	private float mCurTime = 2f;
	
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
	
	private void Ts0(int DstPosX, int DstPosY)
	{
		float SpBaseX = TiledStorge.spBaseX;
		float SpBaseY = TiledStorge.spBaseY;
		
		int midx = TiledConst.map_ccp;
		int midy = TiledConst.map_ccp;
		int x = DstPosX - midx;
		int y = DstPosY - midy;
		
		// Isometric projection of the tile offset: dx 10 and dy 0 give (5 × spBaseX, -5 ×
		// spBaseY).
		F_Distance.x = (x - y) * SpBaseX * 0.5f;
		F_Distance.y = (x + y) * SpBaseY * -0.5f;
	}
	
	public void Init(int DstPosX, int DstPosY)
	{
		mTrans = transform;
		Ts0(DstPosX, DstPosY);
		// Random.Range with ints excludes 10, so the head start is 0.27 to 2.43, and the march
		// begins between 2.27 and 4.43 of 80.
		float rnd = UnityEngine.Random.Range(1, 10) * 0.27f;
		mCurTime += rnd;
		
		Vector3 dir = F_Distance.normalized;
		Quaternion q = Quaternion.FromToRotation(Vector3.right, dir);
		float angle = 0f;
		// The int cast truncates, so only a dot of exactly -1 counts as straight down; every other
		// heading is measured from up about z.
		int downCheck = (int)Vector3.Dot(Vector3.up, dir);
		if (downCheck == -1)
		{
			angle = 180f;
		}
		else
		{
			q = Quaternion.FromToRotation(Vector3.up, dir);
			q.ToAngleAxis(out angle, out dir);
			angle = 360f - dir.z * angle;
		}
		
		int ceil = Mathf.CeilToInt(angle);
		if (ceil > 360) ceil -= 360;
		
		// Takes the first bucket the angle exceeds and rotates by the gap to that bucket's base
		// angle. For example, 300 exceeds 293, plays clip index 7 and rotates by 295 - 300 = -5
		// degrees; 0 falls through to the -1 bucket.
		for (int i = 0; i < 9; ++i)
		{
			if (ceil > sAngleRange[i])
			{
				int pidx = sIdx[i];
				AS_cp.Play(TsAirship[pidx]);
				int qpo = sRotAngle[i] - ceil;
				Transform tsTrans = AS_cp.transform;
				tsTrans.localRotation = Quaternion.AngleAxis(qpo, new Vector3(0f, 0f, 1f));
				break;
			}
		}
	}
		
	void Start()
	{
	}

	void Update()
	{
	}
	
	public void ToBuild()
	{
		// Each AutoID step moves a ship 0.1 further toward -z, so ships drawn together do not
		// share a depth.
		Vector3 posRst = new Vector3(0f, 0f, AutoID * -0.1f);
		
		float fsp = mCurTime / TotalMarchTime;
		mTrans.localPosition = F_Distance * fsp + posRst;
	}
	
	public void StatsMarchTe()
	{
		mCurTime += Time.fixedDeltaTime;
		ToBuild();
	}

	void FixedUpdate()
	{
		// Keeps moving while ceil(mCurTime) is below 80, then destroys the object.
		int low = Mathf.FloorToInt(TotalMarchTime);
		int ceil = Mathf.CeilToInt(mCurTime);
		if (ceil < low)
		{
			StatsMarchTe();
		}
		else
		{
			Del();
		}
	}
	
	public void Del()
	{
		Destroy(gameObject);
	}
}
