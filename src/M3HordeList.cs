/*
 * Pages the horde list from the server and fills a pool of M3HordeItem rows. The paging control
 * calls M3UI_onGetPaging_callback, which requests a page of 10 filtered by the search text. The
 * reply calls Build, which either resizes the roll or rebuilds each row. A static hashtable maps
 * horde IDs to the rows showing them: Build and OnDestroy clear it, rows re-register while
 * building, and StatsUpdateSetHorde uses it to refresh one row. Each row's operate button fetches
 * that horde's data and opens M3HordeSmp.
 */
using UnityEngine;
using System.Collections;

public class M3HordeList : MonoBehaviour
{
    public static int SET = 1;
    public M3SV_cr TeSV;
    public M3UIRollObjects TeRoll;
    public TabPaging Pag;
    static Hashtable S_HordeTeMap = new Hashtable();
    M3HordeSearch Finder;
    IconAtlasList mAtlas;

    TabFader SFader = new TabFader();
    public void Init()
    {
        mAtlas = GCBetter.X_GetComponent<IconAtlasList>(this);
        SFader.InitTk2dSprite(gameObject);
	
        InitTabBiaoTi();
   
        TeSV.Init(27);
        TeRoll.Init();
        InitTabItem();
        Finder = GCBetter.X_GetComponent<M3HordeSearch>(this);

        if (Finder != null)
        {
            Finder.Init();
        }
        Pag.SetOnPaging(M3UI_onGetPaging_callback);
        Pag.Init();
    }
    /// <summary>
    /// The map and IDs_horde are static and outlive this object, so they are cleared here to drop
    /// references to the destroyed list's rows.
    /// </summary>
    void OnDestroy()
    {
        S_HordeTeMap.Clear();
        M3CC_HORDE.IDs_horde.Clear();
    }
    public static Hashtable GetFastMap()
    {
        return S_HordeTeMap;
    }
    /// <summary>
    /// Each tab gets its data type, atlas and Init in that order. Operate clicks go to a static
    /// handler that finds the row from the clicked button's parent.
    /// </summary>
    void InitTabItem()
    {
        ScrollSurface[] arr = TeRoll.GetTab();
        int num = arr.Length;
	
        for(int i=0;i<num;i++)
        {
            M3HordeItem c =arr[i] as M3HordeItem;
            c.SetDataType(SET);
            c.SetBindAtlas(mAtlas);
            c.Init();
            UIEventListener.Get(c.operaButton).onClick = M3UI_onOperateHandler; 
        }
    }
  
 
    void M3UI_onGetPaging_callback()
    {
        // Without a search component the key stays empty, so the request is unfiltered by name.
        string key = string.Empty;
        if (Finder != null)
        {
            key = Finder.nameInputor.text;
        }
        int pid = Pag.ID_set();
        HordeData.SetOnGetHordeListRst(Build);
        HordeData.ReqGetHordeList(pid, 10, key);
    }  
    public void UpdateToFader()
    {
        SFader.alpha = 0;
        Pag.pagingLabel.text = "";
    }
    void InitTabBiaoTi( )
    {
	
    }
    static void M3UI_onOperateHandler(GameObject go)
    {
        M3HordeItem sc = go.GetComponentInParent<M3HordeItem>();
        if (sc == null)
        {
            return;
        }

        HordeSCard s2 = M3CC_HORDE.GetHorde(sc.gid);
        int operate = 0;
        HordeData.SetOnGetHordeRst(M3UI_onAckGetHordeRst);
        HordeData.ReqGetHordeData(s2.qwHordeID1, operate);
    }
    static void M3UI_onAckGetHordeRst()
    {
        M3HordeSmp doc2 = M3UI2DParent.GetOrCreateFrame<M3HordeSmp>();
        if (doc2 == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        doc2.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateFader);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateScaler);
        doc2.Build(SET == 1);

        doc2.Popup(M3UI2DParent.DEPTH_TOP2);
    }

    public void Set1stPage()
    {
        Pag.SET_1st();
    }
    /// <summary>
    /// Example: going from a page of 10 hordes to a last page of 3 changes the count, so the roll
    /// is reset and resized to 3. With the same count the rows are rebuilt directly, but only while
    /// the list is active.
    /// </summary>
    public void Build()
    {
        Pag.Bind(HordeData.HordePageMaxNum);
	
        S_HordeTeMap.Clear();
        M3CC_HORDE.CopyHordeToList();
        int siz = M3CC_HORDE.IDs_horde.Count;
        if (siz != TeRoll.Capa)
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity(siz);
        }
        else
        {
            if (NGUITools.GetActive(gameObject))
            {
                ToBuild_horde();
            }
        }
    }
    public void LightFader()
    {
        M3CC_LABEL.FadeTo(ref SFader);
    }
    void ToBuild_horde()
    {
        ScrollSurface[] arr = TeRoll.GetTab();
        int num = arr.Length;
	
        for(int i=0;i<num;i++)
        {
            M3HordeItem c = arr[i] as M3HordeItem;
            c.ToBuild_now();
        }
    }
   /// <summary>
   /// Only rows registered by M3HordeItem.ToBuild are refreshed; rows register only while the
   /// player has no horde, and other IDs are ignored.
   /// </summary>
   public static void StatsUpdateSetHorde(ulong qwID1)
    {
        Hashtable hash_map = S_HordeTeMap;
        if (hash_map.ContainsKey(qwID1))
        {
            M3HordeItem c1 = (M3HordeItem)hash_map[qwID1];
            c1.ToBuild_now();
        }
    }
}
