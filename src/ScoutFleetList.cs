/*
 * Creates six fleet slot controls under root, indexed 1 to 6 by byPos with slot 0 left null, and
 * lays them out in a two-column grid. SetScoutCtrl shows or hides one slot.
 */
using UnityEngine;

[System.Serializable]
public class ScoutFleetList
{
	public Transform        root;
	public GameObject       prefab;

	static int[] IDs = new int[]{ 0, 1, 2, 3, 4, 5, 6 };
	M3FleetScout[] sFleets = new M3FleetScout[0];
	public void Init()
	{
		sFleets = new M3FleetScout[IDs.Length];
		for(int i=1; i< IDs.Length; ++i)
		{
			GameObject MarchGO = NGUITools.AddChild(root.gameObject, prefab);
			MarchGO.name = "M3Fleet-" + IDs[i].ToString("D3");
			M3FleetScout pCtrl = MarchGO.GetComponent<M3FleetScout>();
			pCtrl.byPos = IDs[i];
			pCtrl.Init();
			sFleets[pCtrl.byPos] = pCtrl;
		}
	}
	public void ToSetCols(ref float[] cols, float spacing)
	{
		int ID = 1;
		// X picks the column and Y the row, so slots 1-3 go in cols[0] and 4-6 in cols[1]. Rows
		// sit at y = 0, spacing and 2*spacing, which is 0, -120 and -240 as called.
		for(int X=0; X<2; ++X) 
		{
			for(int Y=0; Y<3; ++Y) 
			{
				Transform FleetTranform = sFleets[ID].transform;
				FleetTranform.localPosition = new Vector3(cols[X], Y*spacing, 0);
				++ID;
			}
		}
	}
	public M3FleetScout[] GetTab()
	{
		return sFleets;
	}
	public static void SetScoutCtrl(M3FleetScout s, bool inst)
	{
		M3CC_LABEL.SetButtonIcon(s.GE, inst);
		if(!inst) s.ToBuild_n0();
	}
}
