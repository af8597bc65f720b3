/*
 * Builds a 4x4 grid of M3CheckPoint instances from the prefab under root, numbers each by creation
 * order, and keeps them in the array GetTab returns; before Init that array is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class CheckPointList {
	public Transform root;
	public GameObject prefab;
	private M3CheckPoint[] STab = new M3CheckPoint[0];
	public void Init() {
		float dy = -87.0f;
		float[] Ox = new float[4]{ -120.0f, -40.0f, 40.0f, 120.0f };
		STab = new M3CheckPoint[16];
		int index = 0;
		for (int i = 0; i < 4; i++) {
			for (int j = 0; j < 4; j++) {
				GameObject ins = NGUITools.AddChild(this.root.gameObject, prefab);
				ins.name = "Point-" + index.ToString("D3");
				Transform tf = ins.transform;
				// Row i sets y to i * -87 and column j takes x from Ox, so index 5 (i=1, j=1)
				// lands at (-40, -87).
				tf.localPosition = new Vector3(Ox[j], i * dy, 0.0f);
				M3CheckPoint Cur = ins.GetComponent<M3CheckPoint>();
				Cur.AutoItemID = index;
				Cur.Init();
				STab[index++] = Cur;
			}
		}
	}
	public M3CheckPoint[] GetTab() {
		return STab;
	}
}
