/*
 * Builds six defend slots from a prefab under root and returns them through GetTab. Init sets each
 * slot's byPos from IDs. Drop releases the array, so GetTab returns null after it.
 */
using UnityEngine;

[System.Serializable]
public class DefendList {
	public Transform root;
	public GameObject prefab;
	
	/// <summary>
	/// Holds six entries, so IDs must have at most six values or Init writes past the end.
	/// </summary>
	private M3DefendItem[] STab = new M3DefendItem[6];
	
	public static int[] IDs = new int[] {1, 2, 3, 4, 5, 6};

	#region . FIRST MakeGUIs
	public void Init()
	{
		float ySpace = -62f;
		
		System.Array.Clear(this.STab, 0, 6);

		int j = 0;
		int i = IDs.Length;
		// With six IDs, i/2 is 3. Slots 0 to 2 go at y 0, -62 and -124 with x=82. The while loop
		// then places slots 3 to 5 at the same heights with x=-82, because k restarts from 0.
		for (j = 0; j < i / 2; j++ ) {
			GameObject alloc = NGUITools.AddChild(root.gameObject, prefab);
			alloc.name = "M3Defend-" + j.ToString("D3");
			
			Transform NpcAttr = alloc.transform;
			NpcAttr.localPosition = new Vector3(82, j * ySpace, 0f);
			
			M3DefendItem each = alloc.GetComponent<M3DefendItem>();
			each.byPos = IDs[j];
			each.Init();
			
			STab[j] = each;
		}
		
		int k = 0;
		while (j < i) {
			GameObject alloc = NGUITools.AddChild(root.gameObject, prefab);
			alloc.name = "M3Defend-" + j.ToString("D3");
			
			Transform NpcAttr = alloc.transform;
			NpcAttr.localPosition = new Vector3(-82, k * ySpace, 0f);
			
			M3DefendItem each = alloc.GetComponent<M3DefendItem>();
			each.byPos = IDs[j];
			each.Init();

			STab[j] = each;
			
			j++;
			k++;
		}
	}
	
	public M3DefendItem[] GetTab()
	{
		return STab;
	}
	#endregion
	
	#region -- Drop
	public void Drop()
	{
		STab = null;
	}
	#endregion
}
