using UnityEngine;

/// <summary>
/// One page of the VIP carousel in M3TabVip: the values of one VIP level, one M3VipTrait per row,
/// in the order of the row titles (text "VIP9", split at '|').
/// </summary>
public class M3VipRow : ScrollSurface
{
	/// <summary>
	/// Rows of a column; the same count as M3TabVip's title column.
	/// </summary>
	public const int row_maxnum = 14;

	public GameObject	TraitRoot;

	/// <summary>
	/// Index into M3CC_vip.IDs of the level this page shows.
	/// </summary>
	[HideInInspector]
	public int			AutoVipID;

	M3VipTrait[]		STab = new M3VipTrait[row_maxnum];
	bool				hasChanged;

	public override int gid
	{
		get { return AutoVipID; }
		set
		{
			AutoVipID = value;
			hasChanged = true;
		}
	}

	public override void ResetItem()
	{
		hasChanged = true;
	}

	/// <summary>
	/// ob is the trait prefab; the rows are stacked 22 units apart like the title column.
	/// </summary>
	public void Init(GameObject ob)
	{
		GameObject root = (TraitRoot != null) ? TraitRoot : gameObject;
		float Gap = -22.0f;
		for (int i = 0; i < row_maxnum; ++i)
		{
			GameObject mob = NGUITools.AddChild(root, ob);
			mob.name = "VipNum-" + i.ToString();
			Transform mT = mob.transform;
			mT.localPosition = new Vector3(0, i * Gap, 0);

			STab[i] = mob.GetComponent<M3VipTrait>();
			STab[i].Init();
		}
		ForceNoMatch();
	}

	/// <summary>
	/// Empties the page until a level is drawn on it. The page itself stays active, so it still
	/// redraws when the roll hands it a new gid.
	/// </summary>
	public void ForceNoMatch()
	{
		for (int i = 0; i < row_maxnum; ++i)
		{
			if (STab[i] != null)
			{
				STab[i].ToValue(string.Empty);
			}
		}
	}

	void LateUpdate()
	{
		if (hasChanged)
		{
			hasChanged = false;
			ToBuild();
		}
	}

	//! Draws the level at AutoVipID; a page past the list stays hidden.
	public void ToBuild()
	{
		ForceNoMatch();
		if (AutoVipID < 0 || AutoVipID >= M3CC_vip.IDs.Count)
		{
			return;
		}
		SetVipStr(ref STab, M3CC_vip.GetVipID(AutoVipID));
	}

	/// <summary>
	/// Writes the values of VIP level iVip into s, one a row: the level, then the gems it takes,
	/// the free queues and daily times, the free speed-up in minutes and the bonuses in percent.
	/// A level missing from the table leaves every row empty.
	/// </summary>
	public static void SetVipStr(ref M3VipTrait[] s, int iVip)
	{
		string[] szVals = new string[row_maxnum];
		for (int i = 0; i < row_maxnum; ++i)
		{
			szVals[i] = string.Empty;
		}

		mb_vip v = null;
		if (mb.vip_map.TryGetValue(iVip, out v))
		{
			string szPct = "+{0}%";
			szVals[0] = string.Format(M3MoneyPro.GetVIPDesc(), iVip);
			szVals[1] = GCBetter.X_IntToString(v.payGem);
			szVals[2] = GCBetter.X_IntToString(v.nBuildTE);
			szVals[3] = GCBetter.X_IntToString(v.nWaitForTE);
			szVals[4] = GCBetter.X_IntToString(v.nMarchTE);
			szVals[5] = GCBetter.X_IntToString(v.nPayEnergyTimes);
			szVals[6] = GCBetter.X_IntToString(v.nEveryDayArenaTimes);
			// Seconds are shown in minutes, e.g. 300 shows 5.
			szVals[7] = GCBetter.X_IntToString(v.nSpeedUpFree / 60);
			szVals[8] = string.Format(szPct, v.nResGrowUp);
			szVals[9] = string.Format(szPct, v.nMarchSpeedUp);
			szVals[10] = string.Format(szPct, v.nBuildSpeedUp);
			szVals[11] = string.Format(szPct, v.nShipMadeUp);
			szVals[12] = string.Format(szPct, v.nTechDevUp);
			szVals[13] = string.Format(szPct, v.nPropMadeUp);
		}

		int iL = Mathf.Min(s.Length, row_maxnum);
		for (int i = 0; i < iL; ++i)
		{
			if (s[i] != null)
			{
				s[i].ToValue(szVals[i]);
			}
		}
	}
}
