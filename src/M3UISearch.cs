/*
 * A world-map search panel that wires its buttons once in Awake and then drives map navigation:
 * jumping to typed coordinates or the player's own city, opening the bookmark, island-center,
 * server-map and belt frames, and returning from a guest server to the home kingdom. Whether the
 * player is home or a guest is decided everywhere by comparing ChaID.sGuestServerId with
 * ChaID.sServerId. The static last-search position is shared across calls and lets a search skip
 * moving the map when the coordinates have not changed. Static entry points find the live panel
 * through M3UI2DParent.Find and return quietly when it is absent. The panel also keeps a distance
 * button that points from the view toward the player's city.
 */
using UnityEngine;
using DG.Tweening;
using ArabicSupport;

public class M3UISearch : M3UI2DFrame {
    public GameObject collectButton;
    public GameObject fixedButton;
    public GameObject backKingdom;
    public GameObject searchButton;
    public GameObject islandCenter;
    public M3TabMoney MoneyUI;
    public GameObject ButtonCard;
    GameObject serverMapBtn;
    GameObject beltButton;
    UILabel backCityBtnLabel;

    public GameObject mileBackButton;
    Transform mileBounds;
    GameObject milePointer;
    Transform mileTrans;
    UILabel mileBtnLabel;

    UILabel teCollectLabel;
    UILabel teFixedLabel;
    UILabel teSearchLabel;
    UILabel K;

    public GameObject KingGo;
    public UIInput X;
    public UIInput Y;

    /// <summary>
    /// Last coordinates searched for or focused on. The pair (0,0) counts as unset, and the search
    /// handler seeds it from the city position.
    /// </summary>
    static int sLastSearchPosX = 0;
    static int sLastSearchPosY = 0;

    /// <summary>
    /// Index 0 holds the label's normal offset and rotation, and index 1 a further offset turned
    /// 180 degrees about Z. SetMilePointer picks index 1 for angles in (90, 270] so the text under
    /// the rotated button is turned back by half a turn.
    /// </summary>
    static Vector3[] mileLabelPos = new Vector3[] { new Vector3(+26, 00, 0), new Vector3(+58, 00, 0), };
    static Quaternion[] mileLabelRot = new Quaternion[] {
        Quaternion.identity, Quaternion.AngleAxis(180, Vector3.forward),
    };

    /// <summary>
    /// Runs Init once so every click handler and label is set before Build or any static entry
    /// point uses the panel.
    /// </summary>
    void Awake() {
        this.Init();
    }

    void Init() {
        this.InitTabButtonClick();
        this.InitTabBiaoTi();
        this.MoneyUI.Init();
    }

    void InitTabButtonClick() {
        UIEventListener.Get(this.backKingdom).onClick = this.M3UI_onBackKingdomHandler;
        // Child objects are looked up by name under ButtonCard, so renaming them in the prefab
        // breaks the wiring.
        this.serverMapBtn = this.ButtonCard.FindCall_objX("serverButton");
        UIEventListener.Get(this.serverMapBtn).onClick = this.M3UI_onServerMapGUI;
        this.beltButton = this.ButtonCard.FindCall_objX("beltButton");
        UIEventListener.Get(this.beltButton).onClick = this.M3UI_onResButtonHandler;
        UIEventListener.Get(this.searchButton).onClick = this.M3SF_onSearchHandler;
        UIEventListener.Get(this.islandCenter).onClick = this.MP_onIslandCenterHandler;
        UIEventListener.Get(this.collectButton).onClick = this.M3SF_onCollectHandler;
        UIEventListener.Get(this.fixedButton).onClick = this.M3SF_onFixedHandler;
    }

    /// <summary>
    /// Refreshes the money display and toggles buttons by server. On the home server back-kingdom
    /// is hidden and collect is shown, and on a guest server it is the reverse, since is_back_city
    /// is simply !isKingdom.
    /// </summary>
    public void Build() {
        this.MoneyUI.ToBuild_pub();


        bool isKingdom = ChaID.sGuestServerId == ChaID.sServerId;
        bool is_back_city = 0 == (isKingdom ? 1 : 0);
        this.backKingdom.SetButtonIcon(is_back_city);
        this.collectButton.SetButtonIcon(isKingdom);

        // Requests the first bookmark page only while M3UIBookmark reports its first data fetch
        // has not yet happened.
        if (!M3UIBookmark.FirstGetData_private) {
            int page = 1;
            CollectData.ReqGetMapCollect(page);
        }
    }

    /// <summary>
    /// Caches labels and sets their localized texts. The mile pointer itself is wired to the same
    /// handler as the fixed button, so clicking the distance arrow jumps to the player's city. K
    /// shows the current guest server id.
    /// </summary>
    void InitTabBiaoTi() {
        this.mileBackButton.SetButtonIcon(false);
        this.milePointer = this.mileBackButton.FindCall_objX("milePointer");
        UIEventListener.Get(this.milePointer).onClick = this.M3SF_onFixedHandler;
        this.mileBtnLabel = this.milePointer.FindCall_labelX("Label");
        this.mileTrans = this.mileBackButton.transform;
        this.mileBtnLabel.SetTeLabelScale(M3CC_LABEL.FONT_COUNT_003);
        this.mileBounds = this.mileBackButton.transform.FindCall("Bounds");

        this.backCityBtnLabel = this.backKingdom.FindCall_labelX("Label");
        this.backCityBtnLabel.text = mb.GetLangByTag("back_city");
        

        this.teCollectLabel = this.collectButton.FindCall_labelX("Label");
        this.teCollectLabel.text = mb.GetLangByTag("world_scene_collect");
        this.teCollectLabel.SetTeLabelScale(M3CC_LABEL.FONT_MEMO_005);

        this.teFixedLabel = this.fixedButton.FindCall_labelX("Label");
        this.teFixedLabel.text = mb.GetLangByTag("world_scene_location");
        this.teFixedLabel.SetTeLabelScale(M3CC_LABEL.FONT_MEMO_005);

        this.teSearchLabel = this.searchButton.FindCall_labelX("Label");
        this.teSearchLabel.text = mb.GetLangByTag("world_scene_search");
        this.teSearchLabel.SetTeLabelScale(M3CC_LABEL.FONT_MEMO_005);

        this.K = this.KingGo.FindCall_labelX("Label");
        this.K.text = GCBetter.X_IntToString(ChaID.sGuestServerId);
    }

    /// <summary>
    /// Touch protection is switched on before the slide and switched off by the callback registered
    /// on slide completion, so the callback must be added before ToSlide.
    /// </summary>
    void M3SF_onCollectHandler(GameObject go) {
        M3UIBookmark bookmarkFrame = M3UI2DParent.GetOrCreateFrame<M3UIBookmark>();
        if (bookmarkFrame == null) {
            return;
        }
        M3GameTe.TouchProtect(true);
        bookmarkFrame.AddOnSlideTo(M3GameTe.TouchProtect_dis, true);
        bookmarkFrame.ToSlide(M3UI2DParent.DEPTH_TOP1);
        bookmarkFrame.Build();
    }
    /// <summary>
    /// On the home server this jumps to the city's position, but only when both parsed field values
    /// differ from the city's coordinates. With the city at (100,200) and fields reading (100,350),
    /// nothing moves. Text that does not parse reads as 0. On a guest server it runs the
    /// back-kingdom flow instead.
    /// </summary>
    void M3SF_onFixedHandler(GameObject go) {

        if (ChaID.sServerId == ChaID.sGuestServerId) {
            if (TiledStorge.CheckBorderlands()) {
                TiledStorge.sGotoGuestServerId = ChaID.sServerId;
            }
            int posX1 = ChaID.sData.wPosX1;
            int posY2 = ChaID.sData.wPosY2;
            int newX = 0;
            int newY = 0;
            int.TryParse(this.X.text, out newX);
            int.TryParse(this.Y.text, out newY);
            if (posX1 != newX
                && posY2 != newY
                ) {
                StatsToLocation(posX1, posY2);
            }
        } else {
            this.M3UI_onBackKingdomHandler(this.backKingdom);
        }
    }

    /// <summary>
    /// The callback is registered before the request, so the server-map frame is built only once
    /// the world list arrives.
    /// </summary>
    void M3UI_onServerMapGUI(GameObject go) {
        WorldData.SetOnGetAllWorldRst(this.M3UI_ServerMap_onAckGetAllWorldRst);
        WorldData.ReqGetAllWorld();
    }

    /// <summary>
    /// Touch protection stays on until the popup finishes opening. The finish callbacks then resume
    /// idle, build the frame, clear march display and update the fader, and dismissing the popup
    /// ends idle and refreshes troop stats.
    /// </summary>
    void M3UI_ServerMap_onAckGetAllWorldRst() {
        Transform parent = M3UIRoot.sSceneRoot.transform;
        M3WorldServer serverFrame = M3UI2DParent.GetOrCreateFrame<M3WorldServer>(parent);
        if (serverFrame == null) {
            return;
        }
        M3GameTe.TouchProtect(true);
        serverFrame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        serverFrame.AddOnFinished(M3GameTe.DOIdleOn, true);
        serverFrame.AddOnFinished(serverFrame.ToBuild, true);
        serverFrame.AddOnFinished(TiledMarchData.TroopsMarch_Clear, true);
        serverFrame.AddOnFinished(serverFrame.M3UI_DOUpdateFader, true);
        serverFrame.SetOnDismissed(M3GameTe.DOIdleDone, true);
        serverFrame.AddOnDismissed(TiledMarchData.UpdateStatsTroops_now, true);
        serverFrame.Popup(M3UI2DParent.DEPTH_TOP1);
    }

    void M3UI_onResButtonHandler(GameObject go) {
        WorldData.SetOnGetAllWorldRst(this.M3UI_onAckGetAllWorldRst);
        WorldData.ReqGetAllWorld();
    }

    /// <summary>
    /// Unlike the server map, the belt frame is built right away with ToBuild before Popup rather
    /// than from a finish callback.
    /// </summary>
    void M3UI_onAckGetAllWorldRst() {
        Transform parent = M3UIRoot.sSceneRoot.transform;
        M3WorldBelt beltFrame = M3UI2DParent.GetOrCreateFrame<M3WorldBelt>(parent);
        if (beltFrame == null) {
            return;
        }
        M3GameTe.TouchProtect(true);
        beltFrame.Set1stOnFinished(M3GameTe.TouchProtect_dis, true);
        beltFrame.AddOnFinished(M3GameTe.DOIdleOn, true);
        beltFrame.AddOnFinished(TiledMarchData.TroopsMarch_Clear, true);
        beltFrame.SetOnDismissed(M3GameTe.DOIdleDone, true);
        beltFrame.AddOnDismissed(TiledMarchData.UpdateStatsTroops_now, true);
        beltFrame.ToBuild();
        beltFrame.Popup(M3UI2DParent.DEPTH_TOP1);
    }

    /// <summary>
    /// Does nothing when already home. Otherwise it targets the home server, routes the goto
    /// response to M3UI_onAckGotoKingdomRst and sends the request with 0 as its second argument.
    /// </summary>
    void M3UI_onBackKingdomHandler(GameObject go) {
        if (ChaID.sGuestServerId == ChaID.sServerId) {
            return;
        }
        M3GotoWorld.CheckFrameOnOpen(ChaID.sServerId);
        TiledStorge.sGotoGuestServerId = ChaID.sServerId;
        TiledStorgeCacheData.SetOnGotoGuestRst(M3UI_onAckGotoKingdomRst);
        TiledStorgeCacheData.ReqGotoKingdomServer(ChaID.sServerId, 0); 
    }

    /// <summary>
    /// Passing true hides collect, sets the island center's inst state to false and shows
    /// back-kingdom. The mile button is hidden in both cases.
    /// </summary>
    public static void CheckResCenterEnable(bool inst) {
        M3UISearch searchFrame = M3UI2DParent.Find<M3UISearch>();
        if (searchFrame == null) {
            return;
        }
        searchFrame.collectButton.SetButtonIcon( ! inst);
        searchFrame.islandCenter.SetImageButtonInst(! inst);
        searchFrame.backKingdom.SetButtonIcon( inst);
        searchFrame.mileBackButton.SetButtonIcon(false);
    }

    /// <summary>
    /// Handles arrival back home. It closes guest-only frames and sets sGuestServerId to sServerId,
    /// so later home/guest checks see the player as home. It then clears the alliance and king-war
    /// channels, the storage and throne caches, and finally centres the map on the city.
    /// </summary>
    static void M3UI_onAckGotoKingdomRst() {
        M3GotoWorld.CheckFrameOnDis();
        CheckResCenterEnable(false);
        M3GameTe.DOIdleGuestState(false);


        M3SIDFort.CheckFrameOnDis();
        M3Isle.CheckFrameOnDis();
        M3UIPalace.CheckFrameOnDis();
        ChaID.sGuestServerId = ChaID.sServerId;
        FortressData.CleanUpAlliesWarChannel();
        KingsData.CleanUpKingwarChannel();

        TiledStorgeCacheData.Clear();
        TiledThroneData.Clear();
        int posX1 = ChaID.sData.wPosX1;
        int posY2 = ChaID.sData.wPosY2;
        StatsToLocation(posX1, posY2);
    }
    /// <summary>
    /// Build runs before ToSlide. Touch protection is released when the first slide callback fires,
    /// and the guide is notified once the slide ends.
    /// </summary>
    void MP_onIslandCenterHandler(GameObject go) {
        M3CC_LABEL.PlayButtonSound();
        M3IslandCenter islandFrame = M3UI2DParent.GetOrCreateFrame<M3IslandCenter>();
        if (islandFrame == null) {
            return;
        }
        M3GameTe.TouchProtect(true);
        islandFrame.Set1stOnSlideTo(M3GameTe.TouchProtect_dis, true);
        islandFrame.AddOnSlideTo(M3GameTe.DOIdleOn, true);
        islandFrame.SetOnDismissed(M3GameTe.DOIdleDone, true);
        islandFrame.AddOnSlideTo(M3UIGuide.AckOnGuideSlideToRstEvent, true);
        islandFrame.Build();
        islandFrame.ToSlide(M3UI2DParent.DEPTH_TOP1);
    }


    /// <summary>
    /// Searches typed coordinates. The first time, an unset (0,0) last position is seeded with the
    /// city position, so searching for the city's own coordinates does not move the map. TryParse
    /// always overwrites posX1 and posY2, and text that does not parse becomes 0, which still
    /// passes the range check.
    /// </summary>
    void M3SF_onSearchHandler(GameObject go) {
        int posX1 = ChaID.sData.wPosX1;
        int posY2 = ChaID.sData.wPosY2;
        if (sLastSearchPosX == 0
          && sLastSearchPosY == 0) {
            // init with my position
            sLastSearchPosX = posX1;
            sLastSearchPosY = posY2;
        }
        int.TryParse(this.X.text, out posX1);
        int.TryParse(this.Y.text, out posY2);

        // The range 0 to map_maxnum is inclusive. Out-of-range input shows a warning and leaves
        // the last-search position unchanged.
        if (posX1 < 0
            || posX1 > TiledConst.map_maxnum
            || posY2 < 0
            || posY2 > TiledConst.map_maxnum
            ) {

            string warning_msg = mb.GetLangByTag("islandMoveInputError");
            M3CC_LABEL.SimpConfirmOkOnly(warning_msg);
            return;
        }

        if (TiledStorge.CheckBorderlands()) {
            TiledStorge.sGotoGuestServerId = ChaID.sGuestServerId;
        }

        // Moves only on a change. If the last search was (120,80), typing (120,80) does nothing
        // while (121,80) moves the map.
        if (sLastSearchPosX != posX1
            || sLastSearchPosY != posY2
            ) {
            StatsToLocation(posX1, posY2);
        }
        sLastSearchPosX = posX1;
        sLastSearchPosY = posY2;
    }

    /// <summary>
    /// Does nothing without a world map frame. March display is cleared before the GPS location is
    /// set.
    /// </summary>
    public static void StatsToLocation(int X, int Y) {


        M3UIWorld mapFrame = M3UI2DParent.Find<M3UIWorld>();
        if (mapFrame == null) {
            return;
        }

        TiledMarchData.TroopsMarch_Clear();
        mapFrame.GPS.SetLocation(X, Y);
    }
    public static void UpdateMilePointer(int X, int Y) {
        M3UISearch searchFrame = M3UI2DParent.Find<M3UISearch>();
        if (searchFrame == null) {
            return;
        }
        searchFrame.SetMilePointer(X, Y);
    }

    /// <summary>
    /// Places the pointer where a ray at the given angle leaves the Bounds rectangle. Each half
    /// size is floored, the half diagonal is projected on both axes, and each part is capped at its
    /// half size. With Bounds scaled 200 by 100 and angle 0, the half diagonal is about 111.8,
    /// deltaX 111 is capped to 100 and deltaY is 0, giving distance 100 and an x offset of 25.
    /// </summary>
    void CheckMilePointerRaidus(int angle) {
        Vector3 boundScale = this.mileBounds.localScale;
        int halfW = Mathf.FloorToInt( boundScale.x * 0.5f );
        int halfH = Mathf.FloorToInt( boundScale.y * 0.5f );
        float dist = Mathf.Sqrt(halfW * halfW + halfH * halfH);
        float anglePi = angle * Mathf.Deg2Rad;
        int deltaX = Mathf.FloorToInt(dist * Mathf.Cos(anglePi));
        int deltaY = Mathf.FloorToInt(dist * Mathf.Sin(anglePi));
        deltaX = Mathf.Min(Mathf.Abs(deltaX), halfW);
        deltaY = Mathf.Min(Mathf.Abs(deltaY), halfH);
        dist = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
        Transform label_trans = this.milePointer.transform;
        label_trans.localPosition = new Vector3(dist - 75, 0, 0);
    }

    /// <summary>
    /// Hides the button on a guest server, in the borderlands, or when CheckCanNotSeeMe returns
    /// false.
    /// </summary>
    void SetMilePointer(int X, int Y) {
        if (ChaID.sGuestServerId != ChaID.sServerId) {
            this.mileBackButton.SetButtonIcon(false);
            return;
        }
        if (TiledStorge.CheckBorderlands()) {
            this.mileBackButton.SetButtonIcon(false);
            return;
        }
        if ( ! TiledStorge.CheckCanNotSeeMe() ) {
            this.mileBackButton.SetButtonIcon(false);
            return;
        }

        // Floored Euclidean distance from the city. For a city at (100,100) and a target of
        // (103,104) it is 5, and a distance of 0 hides the button.
        int deltaX = X - ChaID.sData.wPosX1;
        int deltaY = Y - ChaID.sData.wPosY2;
        int mileInt = Mathf.FloorToInt(Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY) );
        this.mileBackButton.SetButtonIcon(mileInt > 0);
        string playspace = mb.GetLangByTag("my_city_distance");
        mileBtnLabel.text = string.Format(playspace, mileInt);

        // The direction comes from MyLand's local position when that exists, else from
        // TiledConst.MyLandDist. The button is rotated from the right axis onto that direction.
        Vector3 land_vec = Vector3.right;
        if(TiledStorge.MyLand!=null){
            land_vec = TiledStorge.MyLand.transform.localPosition.normalized;
        }else{
        	land_vec= TiledConst.MyLandDist.normalized;
        }
        Quaternion rotAngle = Quaternion.FromToRotation(Vector3.right, land_vec);
        this.mileTrans.localRotation = rotAngle;
        Transform label_trans = this.mileBtnLabel.transform;

        int angle1 = TIledMarch.MileRotation(land_vec);
        CheckMilePointerRaidus(angle1);
        // Angles above 270 or at most 90 keep the label upright at its near offset. Angles in (90,
        // 270] use the far, flipped entry.
        if (angle1 > 270) {
            label_trans.localPosition = mileLabelPos[0];
            label_trans.localRotation = mileLabelRot[0];
        } else if (angle1 > 90) {
            label_trans.localPosition = mileLabelPos[1];
            label_trans.localRotation = mileLabelRot[1];
        } else {
            label_trans.localPosition = mileLabelPos[0];
            label_trans.localRotation = mileLabelRot[0];
        }
    }


    /// <summary>
    /// Records the focus point in GlobeMapLocation even when the panel is missing or in the
    /// background. Otherwise it fills the fields and stores the point as the last search, so
    /// pressing search without editing does not move the map.
    /// </summary>
    public static void SetMidFocus1(int X, int Y) {
        GlobeMapLocation.byFocusMid = 1;
        GlobeMapLocation.MidX = X;
        GlobeMapLocation.MidY = Y;

        M3UISearch searchFrame = M3UI2DParent.Find<M3UISearch>();
        if (searchFrame == null) {
            return;
        }
        if (searchFrame.DepthInBackground) {
            return;
        }

        searchFrame.X.text = GCBetter.X_IntToString(X);
        searchFrame.Y.text = GCBetter.X_IntToString(Y);
        searchFrame.K.text = GCBetter.X_IntToString(ChaID.sGuestServerId);
        M3UISearch.sLastSearchPosX = X;
        M3UISearch.sLastSearchPosY = Y;
    }

    public void UpdateMineralNum_now() {
        this.MoneyUI.ToBuild_pub();
    }
    /// <summary>
    /// When already a guest, or when a pending goto response is valid, it redirects that response
    /// to the home-return handler targeting the home server. It then closes the world, belt, goto
    /// and guest-only frames in every case.
    /// </summary>
    public static void RC_net4guest_1st() {

        bool goto_world_from_other_wolrd = (ChaID.sGuestServerId != ChaID.sServerId);
        bool is_rsp_valid = TiledStorgeCacheData.GotoGuestRstIsValid();
        if (is_rsp_valid || goto_world_from_other_wolrd) {
            TiledStorge.sGotoGuestServerId = ChaID.sServerId;
            TiledStorgeCacheData.SetOnGotoGuestRst(M3UI_onAckGotoKingdomRst);
        }


        M3WorldServer.M3UI_CheckFrameOnDis();
        M3WorldBelt.M3UI_CheckFrameOnDis();
        M3GotoWorld.CheckFrameOnDis();
        M3UIPalace.CheckFrameOnDis();
        M3Isle.CheckFrameOnDis();
        M3SIDFort.CheckFrameOnDis();


    }
    /// <summary>
    /// Targets the home server and registers the arrival handler before reloading the character
    /// through M3CC_RC. net.m_mode is set before RC_netloadchar_1st runs.
    /// </summary>
    public static void RC_backToKingdom_1st() {
        TiledStorge.sGotoGuestServerId = ChaID.sServerId;
        TiledStorgeCacheData.SetOnGotoGuestRst(M3UI_onAckGotoKingdomRst);
        M3UIWaiting.AddWaitingCmd(1);
        net.m_mode = 1;
        M3CC_RC.RC_netloadchar_1st();
        M3CC_RC.Init();
    }
}
