/*
 * Shows up to ten production queue entries. PropTeList creates a fixed set of M3PropTeItem rows at
 * Init and binds each to one shared icon atlas. M3TabPropTe.Build sorts the PropData.s_ItemTeMap
 * entries, assigns the first ten to rows and hides the rest. Entries past the tenth are not shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PropTeList
{
	public const int PROP_ITEM_NUM = 10;

	public Transform root;

	public GameObject prefab;

	private IconAtlasList STabAtlas;

	private M3PropTeItem[] mTabPropTeItem = new M3PropTeItem[0];

	public M3PropTeItem[] GetTab()
	{
		return this.mTabPropTeItem;
	}

	public void Init()
	{
		this.InitTabAtlas();
		this.mTabPropTeItem = new M3PropTeItem[PropTeList.PROP_ITEM_NUM];
		// Rows stack downward 72 units apart, so row 3 sits at y -216.
		float num = -72f;
		for (int i = 0; i < PropTeList.PROP_ITEM_NUM; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.root.gameObject, this.prefab);
			// Names are padded to three digits, for example M3PropTe-007.
			gameObject.name = "M3PropTe-" + i.ToString("D3");
			Transform transform = gameObject.transform;
			transform.localPosition = new Vector3(0f, (float)i * num, 0f);
			M3PropTeItem component = gameObject.GetComponent<M3PropTeItem>();
			component.BindAtlas(this.STabAtlas);
			component.Init();
			this.mTabPropTeItem[i] = component;
		}
	}

	private void InitTabAtlas()
	{
		GameObject gameObject = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
		if (gameObject == null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(this.root.gameObject, gameObject);
		this.STabAtlas = go.GetComponent<IconAtlasList>();
	}
}

public class M3TabPropTe : MonoBehaviour
{
	public PropTeList tabPropTeRoot;

	public M3SV_cr TeSV;

	private TabFader SFader = new TabFader();

	public void Init()
	{
		this.TeSV.Init(11);
		this.tabPropTeRoot.Init();
		this.SFader.Init(base.gameObject);
	}

	public void Build()
	{
		ArrayList arrayList = new ArrayList(PropData.s_ItemTeMap.Values);
		arrayList.Sort(new M3TabPropTe.UnlockLowToHighComparer());
		M3PropTeItem[] tab = this.tabPropTeRoot.GetTab();
		int i = 0;
		// The count is capped at PROP_ITEM_NUM, and every row past it is deactivated.
		int num = Mathf.Min(PropTeList.PROP_ITEM_NUM, arrayList.Count);
		for (i = 0; i < num; i++)
		{
			M3PropTeItem m3PropTeItem = tab[i];
			M3TabPropTe.SetPropTeCtrl(m3PropTeItem, true);
			m3PropTeItem.AutoPropTEID = ((TEMadeItem)arrayList[i]).qwID1;
			m3PropTeItem.ToBuild();
		}
		for (i = num; i < PropTeList.PROP_ITEM_NUM; i++)
		{
			M3PropTeItem s = tab[i];
			M3TabPropTe.SetPropTeCtrl(s, false);
		}
	}

	public void LightFader()
	{
		M3CC_LABEL.FadeTo(ref this.SFader);
	}

	private static void SetPropTeCtrl(M3PropTeItem s, bool inst)
	{
		NGUITools.SetActive(s.gameObject, inst);
	}

	/// <summary>
	/// Orders by byTEType5 ascending and breaks ties by ascending qwID1, so type 0 entries come
	/// before type 1 entries, which rows show as waiting.
	/// </summary>
	private class UnlockLowToHighComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			TEMadeItem tEMadeItem = (TEMadeItem)x;
			TEMadeItem tEMadeItem2 = (TEMadeItem)y;
			if (tEMadeItem.byTEType5 == tEMadeItem2.byTEType5)
			{
				return tEMadeItem.qwID1.CompareTo(tEMadeItem2.qwID1);
			}
			return (int)(tEMadeItem.byTEType5 - tEMadeItem2.byTEType5);
		}
	}
}
