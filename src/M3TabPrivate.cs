/*
 * One scrollable bookmark tab, used for both the private and guild lists: it filters CollectData
 * into IDs_data, then either resizes the roll or redraws its existing rows.
 */
using UnityEngine;

public class M3TabPrivate : MonoBehaviour
{

    public M3SV_cr TeSV;//SV里面进行操作

    public M3UIRollObjects TeRoll;//设置list数据的一些操作

    // fader
    TabFader SFader = new TabFader();

    public void Init()
    {
        TeSV.Init( 10 );
        TeRoll.Init();

        // Every surface from the roll must be an M3CollectItem, since each one is cast and
        // initialized here.
        ScrollSurface[] ss = TeRoll.GetTab();
        int listLength = ss.Length;
        for (int i = 0; i < listLength; i++)
        {
            M3CollectItem bp = ss[i] as M3CollectItem;
            bp.Init();
        }

        SFader.Init(gameObject);
    }

    // type, 收藏本类型
    public void ToBuild_guild( int byTag )
    {
        CollectData.CopyCollectToList_guild( byTag );

        int budget = Mathf.Max(0, CollectData.GetMAX());
        // A changed count resets the scroll position and capacity. An unchanged count leaves the
        // rows in place, so ToBuild_mark makes each one redraw the card now at its index.
        if ( budget != TeRoll.Capa )
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity( budget );
        }
        else
        {
            ToBuild_mark();
        }
    }

    //强制更新mark
    void ToBuild_mark()
    {
        ScrollSurface[] ss = TeRoll.GetTab();

        int listLength = ss.Length;
        for (int i = 0; i < listLength; i++)
        {
            M3CollectItem bp = ss[i] as M3CollectItem;
            bp.ToBuild_now();
        }
    }

    public void ToBuild_private( int byTag )
    {
        CollectData.CopyCollectToList_private( byTag );

        int budget = Mathf.Max(0, CollectData.GetMAX());
        if ( budget != TeRoll.Capa )
        {
            TeRoll.ResetPosition();
            TeRoll.SetCapacity( budget );
        }
        else
        {
            ToBuild_mark();
        }
    }

    public void LightFader() {
        M3CC_LABEL.FadeTo( ref SFader );
    }
}
