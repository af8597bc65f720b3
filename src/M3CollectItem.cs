/*
 * Drives one row of the bookmark list. The row holds an index into CollectData.IDs_data, rebuilds
 * its labels and three mark icons when that index changes, and turns clicks into server requests.
 * Each mark icon flips one bit of the card's tag and shows the new state at once. It then sends
 * ReqSetMapCollect with this row's reply handler, which copies the echoed values back into the
 * card on success. Delete sends a tag of 0 and removes the card once the reply succeeds. The
 * location button closes the frame and moves the world view to the card's position.
 */
using UnityEngine;

public class M3CollectItem : ScrollSurface
{
    public UILabel namedLabel;

    public UILabel locateLabel;

    public GameObject stateAni;

    public GameObject enemyAni;

    public GameObject amityAni;

    public GameObject location;

    public GameObject deleteMe;

    /// <summary>
    /// Set by the gid setter and ResetItem, and consumed by LateUpdate, so a row rebuilds at most
    /// once per frame however often it is reassigned.
    /// </summary>
    private bool hasChanged = false;
    /// <summary>
    /// An index into IDs_data, not a bookmark key. mPendingItemID keeps the index a request was
    /// sent for, and AutoCollectID receives the card's nID1 on each rebuild.
    /// </summary>
    private int mAutoItemID;
    private int mPendingItemID;

    public int AutoCollectID = 0;
   
	/// <summary>
	/// The state each mark icon shows; the click handlers compare it with the card's tag before
	/// acting.
	/// </summary>
	bool isBooState = false;
    bool isBooOppose = false;
    bool isBooAmity = false;
    
	/// <summary>
	/// Each odd index is a normal sprite and the next even index is its _Down form: 1/2 mine, 3/4
	/// enemy, 5/6 friend.
	/// </summary>
	static string[] BookStrings = { 
        "...",
        "worldBtnSelf", "worldBtnSelf_Down",
        "worldBtnEnemy", "worldBtnEnemy_Down",
        "worldBtnFriend", "worldBtnFriend_Down" };

    /// <summary>
    /// Bits of byTag6, matching the filter masks 1, 2, 4 and 7 that M3UIBookmark passes to the
    /// tabs.
    /// </summary>
    private const byte byMine = 1;
    private const byte byOppose = 4;
    private const byte byFriend = 2;

    /// <summary>
    /// Wires the five buttons to this row's handlers, so it must run before any click arrives.
    /// </summary>
    public void Init()
    {
        M3CC_LABEL.SetTeLabelScale(namedLabel, M3CC_LABEL.FONT_MEMO_004);
        M3CC_LABEL.SetTeLabelScale(locateLabel, M3CC_LABEL.FONT_MEMO_004);

        UIEventListener.Get(location).onClick = MSFU_onLocationHandler;
        UIEventListener.Get(deleteMe).onClick = MSFU_onDeleteMeHandler;
        UIEventListener.Get(stateAni).onClick = MSFU_onMineStateHandler;
        UIEventListener.Get(enemyAni).onClick = MSFU_onOpposeStateHandler;
        UIEventListener.Get(amityAni).onClick = MSFU_onAmityStateHandler;
    }

    // 用来标记,类似ID
    public override int gid
    {
        get{
            return mAutoItemID;
        }
        set{
            mAutoItemID = value;
            hasChanged = true;
        }
    }

    public override void ResetItem()
    {
        hasChanged = true;
    }

    void ForceNoMatch()
    {
        M3CC_LABEL.SetTeLabelInst(namedLabel, false);
    }

    /// <summary>
    /// The labels come from the passed card, while the icon states are read from the card at this
    /// row's current index. For a tag of 3, friend and mine show _Down and enemy shows normal.
    /// </summary>
    public void ToBuild(CollectSCard newCard)
    {
        namedLabel.text = newCard.name2;
        M3CC_LABEL.SetTeLabelInst(namedLabel, true);

        string tmpStr = mb.GetLangByTag("collect_scene_loc");

        locateLabel.text = string.Format(tmpStr, newCard.wPosX4, newCard.wPosY5);


        int curIdx = 0;
		CollectSCard newBookCard = CollectData.GetCollect(mAutoItemID);
        
		isBooAmity = (newBookCard.byTag6 & byFriend) == byFriend;
        curIdx = isBooAmity ? 6 : 5;
        SetSpriteState(amityAni, BookStrings[curIdx]);

        isBooState = (newBookCard.byTag6 & byMine) == byMine;
        curIdx = isBooState ? 2 : 1;
        SetSpriteState(stateAni, BookStrings[curIdx]);

        isBooOppose = (newBookCard.byTag6 & byOppose) == byOppose;
        curIdx = isBooOppose ? 4 : 3;
        SetSpriteState(enemyAni, BookStrings[curIdx]);
    }

    private static void SetSpriteState(GameObject s, string spriteName)
    {
		// If no UISprite child is found, the row is left unchanged.
		UISprite sprite = s.GetComponentInChildren<UISprite>();
		if ( sprite == null )
		{
            return;
		}
		sprite.spriteName = spriteName;
    }


    void MSFU_onAmityStateHandler( GameObject go ) {
        CollectSCard card = CollectData.GetCollect( mAutoItemID );
        if ( card == null )
        {
            return;
        }
        
        // If the icon shows on but the tag lacks the bit, or shows off but already has it, the
        // click is ignored. Otherwise the bit is cleared with a mask: 2 ^ 0xFF is 0xFD, and a tag
        // of 7 becomes 5.
        byte byTag = card.byTag6;
        if ( isBooAmity ) {
            if ( ( card.byTag6 & byFriend ) == 0 ) {
                return;
            }
            byTag &= ( byFriend ^ 0xFF );
        }
        else {
            if ( ( card.byTag6 & byFriend ) == byFriend ) {
                return;
            }
            byTag |= ( byFriend );
        }

        // The icon flips before the server answers and is not reverted if the request fails.
        isBooAmity = !isBooAmity; 
        int curIdx = isBooAmity ? 6 : 5;
        SetSpriteState( go, BookStrings[curIdx] );

        // The pending index and handler must be set before sending, because the reply finds the
        // card by this index in IDs_data.
        mPendingItemID = mAutoItemID;
        CollectData.onAckSetCollectDataRst = MSFU_onAckSetCollectDataRst;
		CollectData.ReqSetMapCollect(card.bySrcType, card.byObjType, card.qwID, byTag);
    }

    private void MSFU_onAckSetCollectDataRst(int bySrcType, int byTag, int byObjType, ulong qwID, int nTime)
    {
        // Writes the echoed values into the shared card object and stores it again under its
        // position key, so the list and the dictionary both reflect the reply.
        CollectSCard card = CollectData.GetCollect(mPendingItemID);
        if (card == null)
        {
            return;
        }
        card.bySrcType = (byte)bySrcType;
        card.qwID = qwID;
        card.byObjType = (byte)byObjType;
        card.byTag6 = (byte)byTag;
        card.nTime = nTime;
        CollectData.SetMapCollect(card.bySrcType, card.nID1, card);
        string tmpStr = mb.GetLangByTag("collect_scene_save_ok");
        M3UIAck.GO_ack(tmpStr);
    }

    /// <summary>
    /// Same check-then-flip sequence as the friend icon, for bit 4.
    /// </summary>
    void MSFU_onOpposeStateHandler( GameObject go ) {
        CollectSCard card = CollectData.GetCollect( mAutoItemID );
        if ( card == null )
        {
            return;
        }

        byte byTag = card.byTag6;
        if ( isBooOppose ) {
            if ( ( card.byTag6 & byOppose ) == 0 ) {
                return;
            }
            byTag &= ( byOppose ^ 0xFF );
        }
        else {
            if ( ( card.byTag6 & byOppose ) == byOppose ) {
                return;
            }
            byTag |= ( byOppose );
        }

        mPendingItemID = mAutoItemID;
        isBooOppose = !isBooOppose;
        int curIdx = isBooOppose ? 4 : 3;
        SetSpriteState( go, BookStrings[curIdx] );

        CollectData.onAckSetCollectDataRst = MSFU_onAckSetCollectDataRst;
		CollectData.ReqSetMapCollect( card.bySrcType, card.byObjType, card.qwID, byTag );

    }

    /// <summary>
    /// Same check-then-flip sequence as the friend icon, for bit 1.
    /// </summary>
    void MSFU_onMineStateHandler( GameObject go ) {
        CollectSCard card = CollectData.GetCollect( mAutoItemID );
		if ( card == null )
		{
            return;
		}

        byte byTag = card.byTag6;
        if ( isBooState ){   // 关键，如果现在checkIt是on，下个tag需要清除掉
            if ((card.byTag6 & byMine) == 0){   // 当前byTag中没有记录这个需要清除tag
                return;
            }
            byTag &= (byMine ^ 0xFF);    // ^ FF is ~
        } else {
          if ((card.byTag6 & byMine) == byMine){   // 当前byTag中有这个tag增加tag
                return;
            }
            byTag |= byMine;
        }

        mPendingItemID = mAutoItemID;
        isBooState = !isBooState;
        int curIdx = isBooState ? 2 : 1;
        SetSpriteState( go, BookStrings[curIdx] );

        CollectData.onAckSetCollectDataRst = MSFU_onAckSetCollectDataRst;
		CollectData.ReqSetMapCollect( card.bySrcType, card.byObjType, card.qwID, byTag );
    }
    /// <summary>
    /// An index past the list end leaves the row's old content in place.
    /// </summary>
    void LateUpdate()
    {
        if ( hasChanged )
        {
            hasChanged = false;
            CollectSCard tmp_card = CollectData.GetCollect( mAutoItemID );

            if ( tmp_card == null )
            {
                return;
            }

            // auto写
            AutoCollectID = tmp_card.nID1;
            
            ToBuild( tmp_card );
        }
        
    }
    
    /// <summary>
    /// Rebuilds at once without waiting for the change flag; this is used when the list length
    /// stays the same.
    /// </summary>
    public void ToBuild_now()
    {
        CollectSCard tmp_card = CollectData.GetCollect( mAutoItemID );
        if ( tmp_card == null )
        {
            return;
        }

        // auto写
        AutoCollectID = tmp_card.nID1;

        ToBuild( tmp_card );
    }

    /// <summary>
    /// The card stays in the data until M3UI_onAckSetNullRst runs on a successful reply.
    /// </summary>
    public void MSFU_onDeleteMeHandler(GameObject go) {
        CollectSCard card = CollectData.GetCollect(mAutoItemID);
        if (card == null)
        {
            return;
        }

        mPendingItemID = mAutoItemID;
        CollectData.onAckSetCollectDataRst = M3UI_onAckSetNullRst;
		CollectData.ReqSetMapCollect(card.bySrcType, card.byObjType, card.qwID, 0);
    }
    private void M3UI_onAckSetNullRst(int bySrcType, int byTag, int byObjType, ulong qwID, int nTime)
    {
        CollectSCard card = CollectData.GetCollect(mPendingItemID);
        if (card == null)
        {
            return;
        }
        // Deletes by the key of the item that sent the request, then refreshes whichever list the source
        // belongs to.
        CollectData.SetMapCollect_del(bySrcType, card.nID1);
        if (bySrcType == 1)
        {
            M3UIBookmark.UpdateBookmark_private_now();
        }
        else if (bySrcType == 2)
        {
            M3UIBookmark.UpdateBookmark_guild_now();
        }
    }

    /// <summary>
    /// The bookmark frame is dismissed first. If no world frame is found, nothing more happens;
    /// otherwise march data is cleared and the view moves to the card's coordinates.
    /// </summary>
    public void MSFU_onLocationHandler(GameObject go) {

        CollectSCard card = CollectData.GetCollect(mAutoItemID);
        if (card == null)
        {
            return;
        }
        
        M3UI2DParent.DismissFrame<M3UIBookmark>();
        M3UIWorld m31 = M3UI2DParent.Find<M3UIWorld>();
        if (m31 == null)
        {
            return;
        }
        TiledMarchData.TroopsMarch_Clear();
        m31.GPS.SetLocation(card.wPosX4, card.wPosY5);
    }



}
