/*
 * Keeps map bookmarks in two static dictionaries, private and guild, keyed by an ID built from
 * each bookmark's position. It also keeps one shared list, IDs_data, that the UI reads.
 * ReqGetMapCollect and ReqSetMapCollect send requests. The matching Ack methods parse the reply
 * and then either refill a dictionary and refresh the frame, or pass the result to the single
 * pending onAckSetCollectDataRst handler. The CopyCollectToList methods rebuild IDs_data from one
 * dictionary, filtered by a tag mask and sorted. GetCollect and GetMAX then index into that list,
 * so a UI index is only meaningful until the next copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One bookmark on the client. byTag6 is a bit mask of the mine (1), friend (2) and oppose (4)
/// marks used by the filters and toggles, and nTime sets the order of the displayed list.
/// </summary>
public class CollectSCard {
	public int nID1;
	public string name2;
	public byte byLevel3;
	public int wPosX4;
	public int wPosY5;
	public byte byTag6;
	public byte byObjType;
	public byte bySrcType;
	public ulong qwID;
	public int nTime;
   
}

public class CollectData : MonoBehaviour
{
    public delegate void F_AckSetCollectDataRst( int bySrcType, int byTag, int byObjType, ulong qwID, int nTime );

    /// <summary>
    /// Source type 1 selects the private dictionary and 2 selects the guild one, through the lookup
    /// arrays built in the Ack and SetMapCollect methods.
    /// </summary>
    private static Dictionary<int, CollectSCard> s_CollectMap_guild = new Dictionary<int, CollectSCard>(10);
    public static Dictionary<int, CollectSCard> s_CollectMap_private = new Dictionary<int, CollectSCard>(10);

    /// <summary>
    /// Holds at most one pending handler: each caller assigns it before ReqSetMapCollect, and
    /// AckSetMapCollectRst clears it after every reply.
    /// </summary>
    public static F_AckSetCollectDataRst onAckSetCollectDataRst = null;

    /// <summary>
    /// Both tabs share this list, so building one tab replaces what the other indexed. Its entries
    /// are the same objects as in the dictionaries, so edits made to a card through it show up
    /// there too.
    /// </summary>
    public static List<CollectSCard> IDs_data = new List<CollectSCard>(6);
    /// <summary>
    /// 根据比较的值进行排序
    /// </summary>
    private class CollectLowToHighComparer : IComparer<CollectSCard> {
        /// <summary>
        /// Sorts by nTime descending, so a card with nTime 50 comes before one with 20. Equal times
        /// compare as 0, and List.Sort may leave those in any order.
        /// </summary>
        public int Compare(CollectSCard x1, CollectSCard y1) {
            if (x1.nTime < y1.nTime) {
                return 1;
            } else if (x1.nTime == y1.nTime) {
                return 0;
            }
            return -1;
        }
    }

    /// <summary>
    /// Keeps each card sharing at least one bit with byTag, then sorts newest first. With byTag 2,
    /// a card tagged 5 (mine plus oppose) is dropped because 5 &amp; 2 is 0; with byTag 7 it is
    /// kept. A card tagged 0 never passes.
    /// </summary>
    public static void CopyCollectToList_guild(int byTag) {
        List<CollectSCard> tmpList = new List<CollectSCard>();
        Dictionary<int, CollectSCard>.Enumerator it = s_CollectMap_guild.GetEnumerator();
        while (it.MoveNext())
        {
            tmpList.Add(it.Current.Value);
        }
        // src
        IDs_data.Clear();
        int count = tmpList.Count;
        for (int i = 0; i < count; i++) {
            CollectSCard card = tmpList[i];
            if ((card.byTag6 & byTag) > 0) {
                IDs_data.Add(card);
            }
        }
        IDs_data.Sort(new CollectLowToHighComparer());
    }

    public static void CopyCollectToList_private(int byTag) {
        List<CollectSCard> tmpList = new List<CollectSCard>();
        Dictionary<int, CollectSCard>.Enumerator it = s_CollectMap_private.GetEnumerator();
        while (it.MoveNext())
        {
            tmpList.Add(it.Current.Value);
        }
        // src
        IDs_data.Clear();
        int count = tmpList.Count;
        for (int i = 0; i < count; i++) {
            CollectSCard card = tmpList[i];
            if ((card.byTag6 & byTag) > 0) {
                IDs_data.Add(card);
            }
        }
        IDs_data.Sort(new CollectLowToHighComparer());
    }

    /// <summary>
    /// Any index outside 0..Count-1 gives null, including every index when the list is empty, so
    /// callers test for null instead of checking the range.
    /// </summary>
    public static CollectSCard GetCollect(int item) {
        int count = IDs_data.Count;
        if (item < 0 || item > count - 1) {
            return null;
        }
        return IDs_data[item];
    }

    public static int GetMAX() {
        return IDs_data.Count;
    }

    #region 收藏条目
    /// <summary>
    /// Command 24 is registered with the waiting indicator before sending; the reply arrives in
    /// AckGetMapCollectRst.
    /// </summary>
    public static void ReqGetMapCollect( int byType )
    {
        cts_map_collect_get_t tmp;
        tmp.byCmd1 = 24;
        tmp.bySrcType2 = ( byte )byType;

        M3UIWaiting.AddWaitingCmd( 24 );
        net.Send<cts_map_collect_get_t>( tmp );
    }

    public static void AckGetMapCollectRst( byte[] data )
    {
        // The header is read starting after the first byte. The Collect entries follow it at
        // header size plus one, and byNum4 gives how many there are.
        stc_map_collect_get_rst_t tmp = xd_pack.ByteToStruct<stc_map_collect_get_rst_t>( data, 1 );
        if ( tmp.byRst2 == 0 )
        {
            int sizeof_stc_map_collect_get_rst_t = xd_gameware.getsize<stc_map_collect_get_rst_t>();
            int num = tmp.byNum4;
            Collect[] tmps = xd_pack.ByteToStructArray<Collect>( data, sizeof_stc_map_collect_get_rst_t + 1, num );

            // Rst
            Dictionary<int, CollectSCard>[] vrt_collects = { null, CollectData.s_CollectMap_private, CollectData.s_CollectMap_guild };
            // SrcType
            Dictionary<int, CollectSCard> tmp_collects = vrt_collects[tmp.bySrcType3];
            // The chosen map is emptied so the reply fully replaces it. Add throws if two entries
            // in one reply produce the same position key.
            tmp_collects.Clear();

            for ( int i = 0; i < num; i++ )
            {
                CollectSCard book = new CollectSCard();
                // The key comes from the X/Y position through ToSID; SetMapCollect and the delete
                // path later use the same key.
                book.nID1 = M3CC_COMBAT.ToSID( tmps[i].wPosX4, tmps[i].wPosY5 );
                book.name2 = xd_gameware.BytesToStr( tmps[i].szName2 );
                book.wPosX4 = tmps[i].wPosX4;
                book.wPosY5 = tmps[i].wPosY5;
                book.byLevel3 = tmps[i].byLevel3;
                book.byTag6 = tmps[i].byTag6;
                book.bySrcType = tmp.bySrcType3;
                book.qwID = tmps[i].qwID7;
                book.byObjType = tmps[i].byType8;
                book.nTime = tmps[i].nTime9;
                tmp_collects.Add( book.nID1, book );
            }

            // A private reply marks the private data as loaded, so later tab clicks rebuild
            // locally. The guild branch only refreshes; its flag is set inside
            // UpdateBookmark_guild_now.
            if ( tmp.bySrcType3 == 1 )
            {
                M3UIBookmark.FirstGetData_private = true;
                M3UIBookmark.UpdateBookmark_private_now();
            }
            else if ( tmp.bySrcType3 == 2 )
            {
                M3UIBookmark.UpdateBookmark_guild_now();
            }
        }
        M3Debuger.Log("stc_map_collect_get_rst_t:{0}", GCBetter.X_SByteToString(tmp.byRst2));
    }

    /// <summary>
    /// A byTag of 0 is the delete request sent by M3CollectItem.
    /// </summary>
    public static void ReqSetMapCollect( int byType, int byObjType, ulong qwObjID, int byTag )
    {
        cts_map_collect_set_t tmp;
        tmp.byCmd1 = 25;
        tmp.bySrcType2 = ( byte )byType;
        tmp.qwObjID3 = qwObjID;
        tmp.byObjType4 = ( byte )byObjType;
        tmp.byTag5 = ( byte )byTag;

        M3UIWaiting.AddWaitingCmd(25);
        net.Send<cts_map_collect_set_t>(tmp);
    }

    /// <summary>
    /// On success the echoed source, tag, object type, ID and time go to the pending handler.
    /// Results -3, -4 and -5 show localized messages, the last formatted with a count from
    /// GetCmndef. Any other nonzero result is only logged.
    /// </summary>
    public static void AckSetMapCollectRst( byte[] data )
    {
        stc_map_collect_set_rst_t tmp = xd_pack.ByteToStruct<stc_map_collect_set_rst_t>( data, 1 );
        if ( tmp.byRst2 == 0 )
        {
            //添加收藏是handler有数据发下来
            if ( onAckSetCollectDataRst != null )
            {
                onAckSetCollectDataRst( tmp.bySrcType3, tmp.byTag6, tmp.byObjType5, tmp.qwObjID4, tmp.nTime7 );
            }
        }
        else if (tmp.byRst2 == -3)
        {
            string msg = mb.GetLangByTag("no vplayer");
            M3UIAck.GO_ack(msg);
        }
        else if (tmp.byRst2 == -4)
        {
            string msg = mb.GetLangByTag("no battle ground");
            M3UIAck.GO_ack(msg);
        }
        else if (tmp.byRst2 == -5)
        {
            int tmpCount = (int)xd_gameware.GetCmndef(701, 10f);
            string borderIsMax = mb.GetLangByTag("collect_border_max_num");
            M3UIAck.GO_ack(string.Format(borderIsMax, tmpCount));
        }

        // The handler is cleared on every result, so a failed request can never fire a later
        // success callback.
        onAckSetCollectDataRst = null;

        M3Debuger.Log("stc_map_collect_set_rst_t:{0}", GCBetter.X_SByteToString(tmp.byRst2));
    }

    public static void SetMapCollect( int bySrcType, int gID, CollectSCard newBookmark  ) {
        Dictionary<int, CollectSCard>[] vrt_collects = { null, CollectData.s_CollectMap_private, CollectData.s_CollectMap_guild };
        Dictionary<int, CollectSCard> tmp_collects = vrt_collects[bySrcType];
        if ( !tmp_collects.ContainsKey( gID ) ) {
            tmp_collects.Add( gID, newBookmark );
        }
        else {
            tmp_collects[gID] = newBookmark;
        }
    }

    public static void SetMapCollect_del( int bySrcType, int gID ) {
        Dictionary<int, CollectSCard>[] vrt_collects = { null, CollectData.s_CollectMap_private, CollectData.s_CollectMap_guild };
        Dictionary<int, CollectSCard> tmp_collects = vrt_collects[bySrcType];
        if ( tmp_collects.ContainsKey( gID ) ) {
            tmp_collects.Remove( gID );
        }
    }

    #endregion
}
