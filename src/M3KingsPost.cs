/*
 * Builds the kingdom posts panel. On wake it attaches a board and an icon atlas, finds its labels
 * and tab roots, lays out sixteen post icons across two tabs and wires their clicks. Build then
 * gives each icon an ID from KingsData.IDs_officer and shows the holder of post 1 on the king's
 * card. Clicking an icon opens an appoint frame when M3XAppoint.CanBeSetPost allows it, or an
 * officer intro otherwise; clicking the king's card opens the intro for post 1.
 * ForceUpdatePostIcon lets other code refresh one icon, or the whole panel for post 1, while this
 * panel is open and in front.
 */
using UnityEngine;

public class M3KingsPost : M3UI2DFrame
{
    public const int post_maxnum = 19;
    private M3UIBoard boardUI;
    public GameObject kingCard;
    private UILabel kingsName;
    public UISprite kingsPhoto;
    private GameObject kingsTeCol;
    private IconAtlasList STabAtlas;
    public M3SV_cr TeSV;
    private M3UIScrollObjects TeScroll;
    public Transform tabOfficer;
    private GameObject mPostRoot;
    private UILabel biaoTiPost;
    public Transform tabSlave;
    private GameObject mSlaveRoot;
    private UILabel biaoTiSlave;
    public GameObject prefab;

    /// <summary>
    /// Indexed from 1: InitTabPostItem fills slots 1 to 8 with officer-tab icons and slots 9 to 16
    /// with slave-tab icons, and slots 0, 17 and 18 stay empty. Build and ForceUpdatePostIcon read
    /// the items by these indexes.
    /// </summary>
    private KingsPostItem[] mTabPost = new KingsPostItem[post_maxnum];
    /// <summary>
    /// Local position of tabOfficer, read before layout so that the slave tab can be placed
    /// relative to it.
    /// </summary>
    private Vector3 mBasedOnPos;

    void Awake()
	{
        Init();
    }

    void Init()
    {
        // Order matters. InitTabBiaoTi does nothing until InitTabBoard has set boardUI.
        // InitTabPostItem parents icons under the roots that InitTabBiaoTi finds and binds the
        // atlas that InitSTabAtlas loads. mBasedOnPos must also be read before InitTabPostItem
        // moves tabSlave.
        InitTabBoard();
        InitTabBiaoTi();
		InitSTabAtlas ();
        mBasedOnPos = tabOfficer.localPosition;
        InitTabPostItem();
        SSlide_s.Init(gameObject);
        TeSV.Init(57);
        // The scroll component is fetched from the scroll view's root after TeSV.Init has run;
        // ToSetTop depends on it.
        TeScroll = TeSV.root.GetComponent<M3UIScrollObjects>();
        TeScroll.Init();
    }
    void InitTabBoard()
    {
        GameObject prefab = M3CC_LABEL.LoadUI("board/M3UIBoard");
        // If the board prefab fails to load, boardUI stays null and InitTabBiaoTi skips all of its
        // lookups.
        if (prefab == null)
        {
            return;
        }
        GameObject clone = NGUITools.AddChild(gameObject, prefab);
        clone.name = "M3UIBoard";
        boardUI = clone.GetComponent<M3UIBoard>();
        UIEventListener.Get(boardUI.closeButton).onClick = M3UI_onCloseGUI;
    }
    void M3UI_onCloseGUI(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        FrameOnDismissed();
        // Touch input stays blocked for the slide-out. The slide's finished callbacks first
        // dismiss the panel and then re-enable touch.
        M3GameTe.TouchProtect(true);
        SSlide_s.SetOnFinished(DismissPanel, true);
        SSlide_s.AddOnFinished(M3GameTe.TouchProtect_dis, true);
		M3UI2DFrame.FrameSlideOut (SSlide_s);
    }
    void InitTabBiaoTi()
    {
        if (boardUI == null)
        {
            return;
        }
        boardUI.biaoTi.text = mb.GetLangByTag("kingdom_post_title");
        M3CC_LABEL.SetTeLabelScale(boardUI.biaoTi, M3CC_LABEL.FONT_HEAD_002);
        biaoTiPost = M3CC_LABEL.FindCall_labelX(tabOfficer.gameObject, "Label");
        biaoTiPost.text = mb.GetLangByTag("kingdom_post_title");
        M3CC_LABEL.SetTeLabelScale(biaoTiPost, M3CC_LABEL.FONT_DESC_002);
        biaoTiSlave = M3CC_LABEL.FindCall_labelX(tabSlave.gameObject, "Label");
        biaoTiSlave.text = mb.GetLangByTag("kingdom_slave_title");
        M3CC_LABEL.SetTeLabelScale(biaoTiSlave, M3CC_LABEL.FONT_DESC_002);
        mPostRoot = M3CC_LABEL.FindCall_obj(tabOfficer, "Root");
        mSlaveRoot = M3CC_LABEL.FindCall_obj(tabSlave, "Root");
        kingsName = M3CC_LABEL.FindCall_labelX(kingCard, "kingsName");
        // Until Build finds a king, the name shows placeholder text through the same style pattern
        // used for a king's name.
        SetNoKingStyle(kingsName);
        M3CC_LABEL.SetTeLabelScale(kingsName, M3CC_LABEL.FONT_STATUS);
        kingsTeCol = M3CC_LABEL.FindCall_objX(kingCard, "kingsTeCol");
        // Clicking the king's card area opens the officer intro for post 1.
        UIEventListener.Get(kingsTeCol).onClick = M3UI_onKingsTeColHandler;
    }
    /// <summary>
    /// Formats the kingdom_content_null text into the kingdom_content_style pattern as its single
    /// argument.
    /// </summary>
    static void SetNoKingStyle(UILabel s)
    {
        string outline = mb.GetLangByTag("kingdom_content_style");
        string desc = mb.GetLangByTag("kingdom_content_null");
        s.text = string.Format(outline, desc);
    }
	void InitSTabAtlas()
	{
		GameObject prefab = M3CC_LABEL.LoadUI ("Icon/KingsPostAtlas");
		if (prefab == null) {
			return;
		}
		GameObject clone = NGUITools.AddChild (gameObject, prefab);
		clone.name = "IconAtlas";
		STabAtlas = clone.GetComponent<IconAtlasList> ();
	}
    void InitTabPostItem()
    {
        GameObject clone = null;
        // Icons sit in rows of four. Multiplying the table by 82 gives x values of -123, -41, 41
        // and 123, and each row is 110 lower. For example, outerX 5 (i 1, j 1) lands at (-41,
        // -110).
        float lineOfYoff = -27f;
        float intervalOfX = 82f;
        float intervalOfY = -110f;
        float helpUnitOfSlaveLine = -15f;
        float[] table = new float[] { -1.5f, -0.5f, 0.5f, 1.5f };
        // Starts at 1 and runs on through both loops, so the sixteen items take slots 1 to 16.
        int index = 1;
        for (int outerX = 0; outerX < 8; ++outerX)
        {
            clone = NGUITools.AddChild(mPostRoot, prefab);
            clone.name = "PostIcon-" + outerX.ToString("D2");
            int i = outerX % 4;
            int j = outerX / 4;
            Transform trans = clone.transform;
            trans.localPosition = new Vector3(table[i] * intervalOfX, j * intervalOfY, 0f);
            KingsPostItem tt = clone.GetComponent<KingsPostItem>();
            // Each item gets the shared atlas before its own Init runs.
            tt.BindSAtlas(STabAtlas);
            tt.Init();
            mTabPost[index++] = tt;
            UIEventListener.Get(clone).onClick = M3UI_onKingsPostHandler;
        }
        // Moves the slave tab below the two officer rows: 2 × -110 - 27 - 15 gives an offset of
        // -262 from tabOfficer's original position.
        tabSlave.localPosition = mBasedOnPos + new Vector3(0f, 2 * intervalOfY + lineOfYoff + helpUnitOfSlaveLine, 0f);
        for (int outerX = 0; outerX < 8; ++outerX)
        {
            clone = NGUITools.AddChild(mSlaveRoot, prefab);
            clone.name = "SlaveIcon-" + outerX.ToString("D2");
            int i = outerX % 4;
            int j = outerX / 4;
            Transform trans = clone.transform;
            trans.localPosition = new Vector3(table[i] * intervalOfX, j * intervalOfY, 0f);
            KingsPostItem tt = clone.GetComponent<KingsPostItem>();
            tt.BindSAtlas(STabAtlas);
            tt.Init();
            mTabPost[index++] = tt;
            UIEventListener.Get(clone).onClick = M3UI_onKingsPostHandler;
        }
    }
    public void ToSetTop()
    {
        // Does nothing if called before Init has found the scroll component.
        if (TeScroll == null)
        {
            return;
        }
        TeScroll.ResetPosition(false);
    }
    public void Build()
    {
        int amOfData = KingsData.IDs_officer.Length;
        // Starts at 1 because slot 0 holds no item. The loop count comes from IDs_officer, so its
        // length can be at most 17, since slots past 16 hold no item.
        for (int i = 1; i < amOfData; ++i)
        {
            KingsPostItem tt = mTabPost[i];
            tt.AutoPostID = KingsData.IDs_officer[i];
            tt.ToBuild();
        }

        // Post 1 is shown on the king's card rather than in the grid. A null card means nobody
        // holds the post, and the card's icon is turned off.
        KingsPostSCard card = KingsData.GetKingsPost(1);
        if (card != null)
        {
            M3CC_LABEL.SetButtonIcon(kingCard, true);
            string outline = mb.GetLangByTag("kingdom_content_style");
            kingsName.text = string.Format(outline, card.szName);
            M3CC_PHOTO.SetKingsPhoto(kingsPhoto, STabAtlas, card.byIcon4);
        }
        else
        {
            M3CC_LABEL.SetButtonIcon(kingCard, false);
        }
    }
    void M3UI_onKingsPostHandler(GameObject go)
    {
        KingsPostItem tag = go.GetComponent<KingsPostItem>();
        // The post ID comes from the clicked item, as set by Build or ForceUpdatePostIcon.
        int officerID = tag.AutoPostID;
        bool canBeKingsRole = M3XAppoint.CanBeSetPost(officerID);
        // Posts that can be assigned open the appoint frame; all other posts open the officer
        // intro.
        if (canBeKingsRole)
        {
            M3XAppoint frame = M3UI2DParent.GetOrCreateFrame<M3XAppoint>();
            if (frame == null)
            {
                return;
            }
            // Touch stays blocked until the frame's first finished callback runs. The other two
            // callbacks run its fade and scale-in, and the frame pops up just above this panel's
            // depth.
            M3GameTe.TouchProtect(true);
            frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
            frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);
            frame.AddOnFinished(frame.M3UI_DOUpdateScalar, true);
            frame.SetOfficer(officerID);
            frame.Build(); 
            float depthOut = M3UI2DParent.GetNearDEPTH<M3KingsPost>(M3UI2DParent.DEPTH_TOP3);
            frame.Popup(depthOut);
        }
        else
        {
            M3OfficerIntro frame = M3UI2DParent.GetOrCreateFrame<M3OfficerIntro>();
            if (frame == null)
            {
                return;
            }
            M3GameTe.TouchProtect(true);
            frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
            frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);
            frame.AddOnFinished(frame.M3UI_DOUpdateScaler, true);
            frame.SetOfficer(officerID);
            // An empty name makes the intro show the holder's name from KingsData, or nothing if
            // the post is vacant.
            frame.Build(string.Empty);
            float depthOut = M3UI2DParent.GetNearDEPTH<M3KingsPost>(M3UI2DParent.DEPTH_TOP3);
            frame.Popup(depthOut);
        }
    }
    void M3UI_onKingsTeColHandler(GameObject go)
    {
        M3OfficerIntro frame = M3UI2DParent.GetOrCreateFrame<M3OfficerIntro>();
        if (frame == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        frame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        frame.AddOnFinished(frame.M3UI_DOUpdateFader, true);
        frame.AddOnFinished(frame.M3UI_DOUpdateScaler, true);
        frame.SetOfficer(1);
        frame.Build(string.Empty); 
        float depthOut = M3UI2DParent.GetNearDEPTH<M3KingsPost>(M3UI2DParent.DEPTH_TOP3);
        frame.Popup(depthOut);
    }

	public static void ForceUpdatePostIcon(int byPostID)
	{		
		M3KingsPost kpost = M3UI2DParent.Find<M3KingsPost>();
		// Skips the refresh when the panel is not open or sits behind another frame.
		if (kpost==null || kpost.DepthInBackground)
		{
			return;
		}
		// Slot i holds post i+1 (see Build), so posts 2 to 17 sit in slots 1 to 16; post 1 is the
		// king's card, which Build redraws.
		if (byPostID == 1)
		{
			kpost.Build();
			return;
		}
		// For example, post 5 is redrawn in slot 4.
		int pos = byPostID-1;
		kpost.mTabPost[pos].ToBuild();
	}

}
