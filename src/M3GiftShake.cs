/*
 * Drives a panel with a shake gift button, a rewarded video button and a task shortcut. The video
 * side keeps its state in nStatus. A press while free asks the server, and the server's reply
 * calls StatsReqGoogleADRst to start loading. The ad SDK callbacks then move the state, and Update
 * turns each change into icon and spinner updates and reports any earned reward amount to the
 * server. Both buttons show cooldowns from server-supplied end times, each run by a named
 * coroutine that is stopped before it restarts. The static Stats methods reach the live panel
 * through M3GameTe.shakeUI and do nothing when it is null.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using GoogleMobileAds.Api;

public class M3GiftShake : M3UI2DFrame
{
    /// <summary>
    /// The values double as indexes into googleAD, so the order of the members must match that
    /// array.
    /// </summary>
    enum status
    {
        free = 0,
        load = 1, waitplay = 2, play = 3,
    }
    public GameObject TaskGoto;
    public GameObject shareIcon;
    public GameObject spinner;
    public GameObject shake;

    private UILabel sTimeCd;
    private UISprite sIcon;
    private UISprite sShareIcon;
    private IconAtlasList STabAtlas;
    private M3TaskGoto mTaskGoto;
    private M3UIRotateAxis spinAxis;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// nStatus is the current video state, written by SDK callbacks and by input. nSprite is the
    /// state last shown on screen, and Update acts only when the two differ.
    /// </summary>
    private int nStatus;
    private int nSprite;
    /// <summary>
    /// Reward amount from the last rewarded callback. It is held until the state is free, then sent
    /// once and cleared.
    /// </summary>
    private int nDone;
    /// <summary>
    /// Indexed by a status value to choose the share icon's sprite.
    /// </summary>
    private string[] googleAD = new string[4] { "ads_free", "ads_load", "ads_load", "ads_play" };

    void Awake()
    {
        Init();
    }
	
    void Start()
    {
        string GoogleMobileADState_appid = "YOUR_ADMOB_APP_ID";
        MobileAds.SetiOSAppPauseOnBackground(true);

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(GoogleMobileADState_appid);
        // SDK setup and event wiring happen once here. The callbacks only write fields, and Update
        // applies them on a later frame.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    private void RequestRewardBasedVideo()
    {
        string GoogleMobileADState_unitID = "YOUR_ADMOB_REWARDED_UNIT_ID";
        this.rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), GoogleMobileADState_unitID);
    }

    private void ShowRewardBasedVideo()
    {
        // Called after nStatus has already been set to play. If no ad is loaded, the state drops
        // back to free so the next press requests again.
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
        else
        {
            M3Debuger.Log("Reward based video ad is not ready yet");
            nStatus = (int)status.free;
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        M3Debuger.Log("HandleRewardBasedVideoLoaded event received");
        // Update switches the icon to the play sprite when it next sees this change.
        nStatus = (int)status.waitplay;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        M3Debuger.Log(
            "HandleRewardBasedVideoFailedToLoad event received with message: {0}", args.Message);
        nStatus = (int)status.free;
    }
   
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        M3Debuger.Log("HandleRewardBasedVideoOpened event received");
    }
    
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        M3Debuger.Log("HandleRewardBasedVideoStarted event received");
    }
    
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        M3Debuger.Log("HandleRewardBasedVideoClosed event received");
        nStatus = (int)status.free;
    }
    
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        M3Debuger.Log(
            "HandleRewardBasedVideoRewarded event received for {0} {1}", amount, type);
        nStatus = (int)status.free;
        // The amount is truncated to int; for example, 2.0 becomes 2 and is later sent as
        // ReqGoogleAD(2, 2).
        nDone = (int)amount;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        M3Debuger.Log("HandleRewardBasedVideoLeftApplication event received");
    }

    // Update is called once per frame
    void Update()
    {
        // A stored reward is reported once the status is free, whichever callback arrived last.
        if (nStatus == (int)status.free && nDone > 0)
        {
            OnlineData.ReqGoogleAD(2, nDone);
            nDone = 0;
        }

        if (nSprite != nStatus)
        {
            nSprite = nStatus;

            switch (nSprite)
            {
                case (int)status.waitplay:
                    SetShareIconName((int)status.play);
                    break;
                case (int)status.free:
                    SetShareIconName((int)status.free);
                    if (nDone > 0)
                    {
                        OnlineData.ReqGoogleAD(2, nDone);
                        nDone = 0;
                    }
                    break;
                default:
                    break;
            }


            // The spinner is visible and rotating only in the load state; any other state hides it
            // and cancels the rotation.
            bool bSet = nStatus == (int)status.load;
            M3CC_LABEL.SetButtonIcon(spinner, bSet);
            if (spinAxis != null)
            {
                if (false == bSet)
                {
                    spinAxis.UpdateTECancel();
                }
                else
                {
                    spinAxis.Begin();
                }
            }
        }
    }

    void Init()
    {
        InitTabAtlas();
        InitTabBiaoTi();
        InitTaskGoto();
        SFader_s.InitTk2dSprite(gameObject);

        UIEventListener.Get(shareIcon).onClick = M3UI_onShareHandler;
        UIEventListener.Get(shake).onClick = M3UI_onShakeGotHandler;
        nStatus = (int)status.free;
        // nSprite starts equal to nStatus, so the first Update makes no change.
        nSprite = nStatus;
    }

    private void InitTaskGoto()
    {
        mTaskGoto = TaskGoto.GetComponent<M3TaskGoto>();
        if (mTaskGoto == null) return;
        mTaskGoto.Init();
    }

    void InitTabBiaoTi()
    {
        M3CC_LABEL.SetButtonIcon(spinner, false);
        spinAxis = GCBetter.X_GetComponent<M3UIRotateAxis>(spinner);
        if (spinAxis != null)
        {
            // Rotation speed for the loading spinner.
            spinAxis.speed = 270;
        }

        sShareIcon = M3CC_LABEL.FindCall_imgX(shareIcon, "Background");
        sIcon = M3CC_LABEL.FindCall_imgX(shake, "Background");
        sTimeCd = M3CC_LABEL.FindCall_labelX(shake, "Label");
        M3CC_LABEL.SetTeLabelScale(sTimeCd, M3CC_LABEL.FONT_COUNT_005);
    }

    void InitTabAtlas()
    {
        GameObject atlasPrefab = M3CC_LABEL.LoadUI("Icon/PropIconAtlas");
        if (atlasPrefab == null) return;
        GameObject atlasObj = NGUITools.AddChild(gameObject, atlasPrefab);
        atlasObj.name = "IconAtlas";
        STabAtlas = atlasObj.GetComponent<IconAtlasList>();
    }

    void OnDestroy()
    {
        STabAtlas = null;
    }

    void M3UI_onShakeGotHandler(GameObject go)
    {
        OnlineData.ReqGiftShake();
    }

    public static void StatsReqGoogleADRst()
    {
        if (M3GameTe.shakeUI == null) return;
        M3GiftShake frame = M3GameTe.shakeUI;
        // nSprite is set together with nStatus so Update sees no change and does not hide the
        // spinner shown below. The icon and spinner are set here directly instead.
        frame.nStatus = (int)status.load;
        frame.nSprite = frame.nStatus;
        frame.SetShareIconName(frame.nStatus);
        frame.RequestRewardBasedVideo();

        M3CC_LABEL.SetButtonIcon(frame.spinner, true);
        if (frame.spinAxis != null)
        {
            frame.spinAxis.Begin();
        }
    }

    void M3UI_onShareHandler(GameObject go)
    {
        switch(nStatus)
        {
            case (int)status.free:
                    // While free, the server is asked first, and loading starts only when its
                    // reply reaches StatsReqGoogleADRst. Presses in load and play do nothing, and
                    // waitplay shows the loaded ad.
                    OnlineData.ReqGoogleAD(1, 0);
                break;
            case (int)status.load:
                break;
            case (int)status.waitplay:
                // The state moves to play before Show, so a second press during playback is
                // ignored.
                nStatus = (int)status.play;
                ShowRewardBasedVideo();
                break;
            case (int)status.play:
                break;
        }
    }

    public void FadeTo()
    {
        ToBuild_shake();
        // The current state is passed in, so reopening the panel keeps the matching share icon.
        ToBuild_share(nStatus);
        ToBuild_Task_goto();
        
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }

    private void ToBuild_Task_goto()
    {
        if (mTaskGoto == null) return;
        M3TaskGoto.StatsSignNewbieGoto();
        mTaskGoto.UpdateTaskGoto();
    }

    /// <summary>
    /// Parses the first element from load_string_dot as ints. A first int of 2 returns the first
    /// name in M3StatusMine.sImgNamed; otherwise the third int is taken as an item id and that
    /// item's icon is returned. A short list or an unknown id gives an empty string, which the
    /// caller swaps for a default icon.
    /// </summary>
    private static string GetGiftIconAddr(string szGifts)
    {
        string[] jLists1 = xd_gameware.load_string_dot(szGifts);
        if (jLists1.Length < 1) return string.Empty;
        int[] jListx = xd_gameware.load_int(jLists1[0]);
        if (jListx.Length < 1) return string.Empty;
        int jRandom = jListx[0];

        if (2 == jRandom)
        {
            return M3StatusMine.sImgNamed[0];
        }
        
        if (jListx.Length < 3) return string.Empty;
        int PropID = jListx[2];
        if (mb.item_app_map.ContainsKey(PropID))
        {
            mb_item_app IdRow = mb.item_app_map[PropID];
            return IdRow.szIconAddr;
        }

        return string.Empty;
    }

    void ToBuild_share(int ads)
    {
        // The share button shows only once the cooldown has passed (secs < 1). While time remains,
        // the coroutine shows the button when the cooldown ends.
        int EndTimeSecs = RESOURCE_GrowTe.BUFF_GoogleAdTimeSecs;
        int secs = EndTimeSecs - xd_gameware.GetCurTime();
        M3CC_LABEL.SetButtonIcon(shareIcon, secs < 1);

        if (secs > 0)
        {
            BeginGoogleAD(EndTimeSecs);
        }
        else
        {
            UpdateGoogleTECancel();
        }

        SetShareIconName(ads);
    }

    void SetShareIconName(int ads)
    {
        sShareIcon.spriteName = googleAD[ads];
    }

    void UpdateGoogleTECancel()
    {
        StopCoroutine("GoogleADCooldown");
    }

    void BeginGoogleAD(int EndTimeSecs)
    {
        // Coroutines are started and stopped by name, so the string must match the method name
        // exactly. Stopping first keeps only one cooldown running.
        StopCoroutine("GoogleADCooldown");
        StartCoroutine("GoogleADCooldown", EndTimeSecs);
    }

    IEnumerator GoogleADCooldown(int EndTimeSecs)
    {
        int now = xd_gameware.GetCurTime();
        int secs = EndTimeSecs - now;
        while (secs > 0)
        {
            secs = EndTimeSecs - xd_gameware.GetCurTime();
            // Polls every 60 seconds while more than an hour is left, then every second; with 7200
            // s left, it steps by minutes until 3600 or less. secs is recomputed before each wait,
            // so the loop ends one wait after the end time passes.
            if (secs > 3600)
            {
                yield return CoroutineTool.waitForSeconds_60;
            }
            else
            {
                yield return CoroutineTool.waitForSeconds_1;
            }
        }

        M3CC_LABEL.SetButtonIcon(shareIcon, true);
        yield return null;
    }

    void ToBuild_shake()
    {
        // Today's claim count is the key into the gift table. With no row for it, the shake button
        // is hidden and its timer stopped.
        int GotNum109 = (int)ChaID.sData.nGotToday109;
        if (mb_fund_sp.got_gift_map.ContainsKey(GotNum109))
        {
            M3CC_LABEL.SetButtonIcon(shake, true);
            mb_got_gift mIdRow = mb_fund_sp.got_gift_map[GotNum109];
            // The end time is the last claim tick plus the row's wait. For example, last tick
            // 1000, wait 300 and now 1200 give secs = 100, so the button is inactive and a
            // countdown starts.
            int EndTimeSecs = (int)ChaID.sData.nGotLastTick110 + mIdRow.nTimeSecs;
            int secs = EndTimeSecs - xd_gameware.GetCurTime();
            M3CC_LABEL.SetImageButtonInst(shake, secs < 1);

            string szIconAddr = GetGiftIconAddr(mIdRow.szGifts);
            if (string.IsNullOrEmpty(szIconAddr))
            {
                szIconAddr = "item_libao_01";
            }

            STabAtlas.SetSprite(sIcon, szIconAddr);

            // 开始计时
            if (secs > 0)
            {
                Begin(EndTimeSecs);
            }
            else
            {
                UpdateTECancel();
                sTimeCd.text = mb.GetLangByTag("daily_scene_get");
            }
        }
        else
        {
            UpdateTECancel();
            M3CC_LABEL.SetButtonIcon(shake, false);
        }
    }

    void UpdateTECancel()
    {
        StopCoroutine("ShakeCooldown");
    }

    void Begin(int EndTimeSecs)
    {
        StopCoroutine("ShakeCooldown");
        StartCoroutine("ShakeCooldown", EndTimeSecs);
    }

    IEnumerator ShakeCooldown(int EndTimeSecs)
    {
        int now = xd_gameware.GetCurTime();
        int secs = EndTimeSecs - now;
        while (secs > 0)
        {
            secs = EndTimeSecs - xd_gameware.GetCurTime();
            // The label shows the remaining time each second. After the loop it switches to the
            // get text and enables the button.
            sTimeCd.text = StringTime.getStringFromSecs(secs);
            yield return CoroutineTool.waitForSeconds_1;
        }
        sTimeCd.text = mb.GetLangByTag("daily_scene_get");
        M3CC_LABEL.SetImageButtonInst(shake, true);
        yield return null;
    }

    public static void StatsGiftShadeUpdate()
    {
        if (M3GameTe.shakeUI == null) return;
        M3GameTe.shakeUI.ToBuild_shake();
    }

    public static void StatsGoogleADUpdate()
    {
        if (M3GameTe.shakeUI == null) return;
        // Passes free, so the share icon is reset to the free sprite whatever the current state
        // is.
        M3GameTe.shakeUI.ToBuild_share((int)status.free);
    }

    public static void StatsUpdateTaskGoto()
    {
        if (M3GameTe.shakeUI == null) return;
        M3GameTe.shakeUI.ToBuild_Task_goto();
    }
}
