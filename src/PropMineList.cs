/*
 * A serializable holder that builds three prop rows from a prefab under root and keeps their
 * M3StatusProp components for lookup.
 */
using System;
using UnityEngine;

[Serializable]
public class PropMineList
{
    public Transform root;
    public GameObject prefab;

    IconAtlasList STabPropIcon;
    M3StatusProp[] sProps = new M3StatusProp[3];

    public void Init()				//2014/05/28 Bak Method
    {
        // Rows sit at y 0, -112 and -224. Each row binds whatever STabPropIcon holds at that
        // moment, so the atlas is null unless InitSTabPropAtlas ran first.
        float offset = -112;

        for (int i = 0; i < 3; i++)
        {
            GameObject go = NGUITools.AddChild(root.gameObject, prefab);
            go.name = "Prop-" + i.ToString("D3");

            Transform tran = go.transform;
            tran.localPosition = new Vector3(0, i * offset, 0);

            M3StatusProp sProp = go.GetComponent<M3StatusProp>();
            sProp.BindAtlas(STabPropIcon);
            sProp.Init();
            sProps[i] = sProp;
        }
    }

    public void InitSTabPropAtlas()				//2013/12/05
    {
        GameObject go = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
        if (go == null)
        {
            return;
        }

        GameObject tra = NGUITools.AddChild(root.gameObject, go);
        tra.name = "IconAtlas";
        STabPropIcon = tra.GetComponent<IconAtlasList>();
    }

    public M3StatusProp[] GetProps()				//2014/09/09	Guide
    {
        return sProps;
    }

} // End Class
