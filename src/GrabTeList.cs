/*
 * Creates the grab rows under root, each bound to one shared icon atlas, and stores a base
 * position below them. Init must run before GetTab or GetBasedOnPos.
 */
using UnityEngine;


[System.Serializable]
public class GrabTeList
{
	public Transform        root;
	public GameObject       prefab;

	static int[] IDs = new int[]{ 0, 1, 2, 3, 4, 5 };
	IconAtlasList           STabAtlas;
	M3GrabItem[]            STab = new M3GrabItem[0];
	Vector3                 mBasedOnPos = Vector3.zero;
	public void Init()
	{
		InitTabAtlas();

		int cnt = IDs.Length;
		STab = new M3GrabItem[cnt];
		// The loop starts at 1, so rows fill indexes 1 to 5 and index 0 stays null. Row i sits at
		// y = -32*(i-1), which puts row 5 at -128.
		for(int i=1; i<cnt; ++i)
		{
			GameObject GainGO = NGUITools.AddChild(root.gameObject, prefab);
			GainGO.name = "Grab-" + IDs[i].ToString("D3");
			Transform Ts = GainGO.transform;
			Ts.localPosition = new Vector3(-130.0f, -32.0f*(i-1), 0);
			M3GrabItem pCtrl = GainGO.GetComponent<M3GrabItem>();
			pCtrl.BindAtlas(STabAtlas);
			pCtrl.Init();
			STab[i] = pCtrl;
		}
		Vector3 vLocal = root.localPosition;
		mBasedOnPos = vLocal + new Vector3(0, (cnt-1)*-32.0f, 0);
	}
	public Vector3 GetBasedOnPos()
	{
		return mBasedOnPos;
	}
	public M3GrabItem[] GetTab()
	{
		return STab;
	}

	void InitTabAtlas()
	{
		GameObject preGO = M3CC_LABEL.LoadUI("Icon/GrabIconAtlas");
		if(preGO==null) return;
		GameObject IntroGO = NGUITools.AddChild(root.gameObject, preGO);
		STabAtlas = IntroGO.GetComponent<IconAtlasList>();
	}
}
