/*
 * Builds one resource readout per entry of proIDs, placed left to right, and ToBuild_pub fills
 * them with the player's current amounts from ChaID.sData. Each resource number is also the index
 * into M3MoneyPro's icon names.
 */
using UnityEngine;
using System;

public class M3TabMoney : MonoBehaviour
{
	public GameObject proPrefab;
	M3MoneyPro[] STabPro = new M3MoneyPro[5];

	static int[] proIDs = new int[] {
		1, 2, 3,
		4, 5,
	};

	public void Init()
	{
		int max = proIDs.Length;
		STabPro = new M3MoneyPro[max];

		float outX = 60.0f;
		float outY = -20.0f;

		int ri = 0, ci = 0;
		int[] ci6 = new int[] { 1, 2, 3, 4, 5, };
		for (int i = 0; i < max; ++i) {
			GameObject goR = NGUITools.AddChild(gameObject, proPrefab);
			goR.name = "Pro-" + proIDs[i].ToString("D2");
			// Rows wrap every 6 items. For i = 4, DivRem gives row 0 and column 4, so x = (5 - 1)
			// * 60 = 240 and y = 0.
			ri = Math.DivRem(i, 6, out ci);
			Transform pT1 = goR.transform;
			pT1.localPosition = new Vector3((ci6[ci]-1) * outX, ri * outY, 0);
			M3MoneyPro mTabRes = goR.GetComponent<M3MoneyPro>();
			mTabRes.Init();
			STabPro[i] = mTabRes;
		}
	}

	public void ToBuild_pub()
	{
		int[] proIDs = new int[] {
			1, 2, 3,
			4, 5,
		};
		// The order must match proIDs 1 to 5: metal, oil, silicon, uranium, gold, which are the
		// same positions in M3MoneyPro.IconNames.
		int[] nums = new int[] {
			(int)ChaID.sData.nMetal15, (int)ChaID.sData.nOil16, (int)ChaID.sData.nSilicon17,
			(int)ChaID.sData.nUranium18, (int)ChaID.sData.nGold14,
		};
		int max = STabPro.Length;
		for (int i = 0; i < max; ++i) {
			M3MoneyPro mTabRes = STabPro[i];
			mTabRes.ToBuild(proIDs[i], nums[i]);
		}
	}
}
