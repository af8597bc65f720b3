/*
 * Controls one horde building marker. On Awake it finds the main sprite, the muzzle sprite and the
 * two slider bars, and passes false to SetButtonIcon for both bars, the same call
 * SetHealthBarFalse and SetBuildBarFalse make. Callers then choose a look with SetIcon,
 * SetFortbase or SetFortress and show progress with SetHealthBar or SetSliderBar. Markers live in
 * TiledHordeBuild.sStates, and GetFree returns one whose Tile is null, so setting Tile is what
 * marks a marker as taken.
 */
using System;
using UnityEngine;

public class HordeBuildState : MonoBehaviour
{
	public tk2dSpriteAnimation AS_fort;

	private tk2dSprite muzzle;

	private tk2dSpriteAnimator AS_muzzle;

	/// <summary>
	/// SetIcon uses byBuildType as the index here, so valid values are 0 to 4; any other value
	/// throws IndexOutOfRangeException.
	/// </summary>
	private static string[] sBuildTypeNas = new string[]
	{
		"allianceFort",
		"11outcity",
		"ce0024",
		"6outcity",
		"ce0021"
	};

	/// <summary>
	/// Each entry is the muzzle offset for the clip at the same index in sMuzzleTypeNas. Both
	/// arrays have two entries, so muzzle indexes must be 0 or 1.
	/// </summary>
	private static Vector3[] sPos = new Vector3[]
	{
		new Vector3(-2f, 20f, -0.5f),
		new Vector3(0f, 24f, -0.5f)
	};

	private static string[] sMuzzleTypeNas = new string[]
	{
		"fort-dj1",
		"fort-dj2"
	};

	private tk2dSprite AS;

	private TiledStorgeSlot mSlot;

	private GameObject healthBar;

	private UISlider healthSlider;

	private GameObject buildBar;

	private UISlider buildSlider;

	public TiledStorgeSlot Tile
	{
		get
		{
			return this.mSlot;
		}
		set
		{
			this.mSlot = value;
		}
	}

	private void Awake()
	{
		this.Init();
	}

	public void Init()
	{
		this.AS = M3CC_LABEL.Tk2D_FindCall_imgX(base.gameObject, "AS");
		this.muzzle = M3CC_LABEL.Tk2D_FindCall_imgX(base.gameObject, "Muzzle");
		this.AS_muzzle = this.muzzle.gameObject.GetComponent<tk2dSpriteAnimator>();
		// An animator is added only when the muzzle has none, so a second Init call keeps the
		// existing animator and its clip.
		if (this.AS_muzzle == null)
		{
			this.AS_muzzle = tk2dSpriteAnimator.AddComponent(this.muzzle.gameObject, this.AS_fort, 0);
			this.AS_muzzle.Stop();
			// Mathf.Min caps the random pick at 1, which keeps the index inside the two-entry sPos
			// and sMuzzleTypeNas arrays.
			int num = Mathf.Min(1, xd_rand.g_rand(0, 2));
			this.PlayMuzzle(num);
			Transform transform = this.AS_muzzle.transform;
			transform.localPosition = HordeBuildState.sPos[num];
		}
		this.healthBar = M3CC_LABEL.FindCall_objX(base.gameObject, "HealthBar");
		this.healthSlider = this.healthBar.GetComponent<UISlider>();
		M3CC_LABEL.SetButtonIcon(this.healthBar, false);
		this.buildBar = M3CC_LABEL.FindCall_objX(base.gameObject, "SliderBar");
		this.buildSlider = this.buildBar.GetComponent<UISlider>();
		M3CC_LABEL.SetButtonIcon(this.buildBar, false);
	}

	/// <summary>
	/// Moves the muzzle to the offset paired with the clip before playing it, so each clip shows at
	/// its own position.
	/// </summary>
	private void PlayMuzzle(int byMuzzle)
	{
		string clipName = HordeBuildState.sMuzzleTypeNas[byMuzzle];
		Transform transform = this.AS_muzzle.transform;
		transform.localPosition = HordeBuildState.sPos[byMuzzle];
		this.AS_muzzle.Play(clipName);
	}

	public void SetIcon(int byBuildType)
	{
		string spriteName = HordeBuildState.sBuildTypeNas[byBuildType];
		this.AS.spriteId = this.AS.GetSpriteIdByName(spriteName);
		M3CC_LABEL.SetButtonIcon(this.AS_muzzle.gameObject, false);
	}

	public void SetFortbase()
	{
		this.AS.spriteId = this.AS.GetSpriteIdByName("ce0024");
		M3CC_LABEL.SetButtonIcon(this.AS_muzzle.gameObject, true);
		// The int overload of Random.Range excludes its upper bound, so this picks 0 or 1.
		this.PlayMuzzle(UnityEngine.Random.Range(0, 2));
	}

	public void SetFortress()
	{
		this.AS.spriteId = this.AS.GetSpriteIdByName("11outcity");
		M3CC_LABEL.SetButtonIcon(this.AS_muzzle.gameObject, false);
	}

	public void SetHealthBar(int nVal, int nCurVal)
	{
		M3CC_LABEL.SetButtonIcon(this.healthBar, true);
		// Float division gives the fill fraction: 30 of 120 gives 0.25. An nVal of 0 gives
		// infinity or NaN instead of throwing an exception.
		this.healthSlider.sliderValue = (float)nCurVal / (float)nVal;
	}

	public void SetSliderBar(int nVal, int nCurVal)
	{
		M3CC_LABEL.SetButtonIcon(this.buildBar, true);
		this.buildSlider.sliderValue = (float)nCurVal / (float)nVal;
	}

	public void SetHealthBarFalse()
	{
		M3CC_LABEL.SetButtonIcon(this.healthBar, false);
	}

	public void SetBuildBarFalse()
	{
		M3CC_LABEL.SetButtonIcon(this.buildBar, false);
	}

	/// <summary>
	/// Scans the twelve shared markers in order and returns the first one with no Tile. Every entry
	/// must already be set. When all markers are taken, it logs and returns entry 0 even though
	/// that marker is in use.
	/// </summary>
	public static HordeBuildState GetFree()
	{
		int num = 12;
		for (int i = 0; i < num; i++)
		{
			HordeBuildState hordeBuildState = TiledHordeBuild.sStates[i];
			if (hordeBuildState.Tile == null)
			{
				return hordeBuildState;
			}
		}
		M3Debuger.Log("HordeBuildState: no enough for use", new object[0]);
		return TiledHordeBuild.sStates[0];
	}
}
