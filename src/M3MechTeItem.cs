/*
 * Drives one row of the mech build queue: it shows a queued entry's ship name, count and icon,
 * runs a countdown coroutine that fills the progress bar, and offers finish-now and cancel
 * buttons. ToBuild_mech reads the entry named by AutoMechTEID from MechSData.s_TEMechSMap and
 * picks the waiting or counting display. Both buttons open a confirm dialog whose callback
 * registers an UpgradeData result handler and then sends the request. A cancel result removes the
 * entry locally and triggers a reload that rebuilds the factory's queue tab and city icon.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class M3MechTeItem : MonoBehaviour 
{
    //机械照片上的每个物品条目
    public UInt64 AutoMechTEID;
    /// <summary>
    /// Entry type copied from the queue entry; 1 marks an entry that is waiting rather than
    /// counting down, and the value is sent back with a cancel request.
    /// </summary>
    private int AutoTEType;

    public UISprite mechIcon;       //底图
    public UISlider timectrl;       //进度条
    public UILabel mechCountLabel;       //工厂建造的数量
    public UILabel mechCountdown;        //倒计时
    public GameObject opFinite;    //加速按钮
	public GameObject opCancel;    //取消按钮

    //倒计时
    private int BuildEndTimeSec;
    /// <summary>
    /// Total accelerated build time used as the progress denominator; the default of 1 keeps the
    /// division in Countdown defined when the ship has no build-time data.
    /// </summary>
    private int BuildTimeout = 1;

    public void Init()
    {
        UIEventListener.Get(opFinite).onClick = M3UI_onFiniteHandler;       //[加速] 立即完成
        UIEventListener.Get(opCancel).onClick = M3UI_onCancelHandler;        //[取消] 

        this.MSUF_SetState( 0 );
    }

    //建造界面
    public void ToBuild_mech()
    {
        // The indexer requires AutoMechTEID to be present in the map.
        TEMech A = MechSData.s_TEMechSMap[AutoMechTEID];
        this.AutoTEType = A.byTEType5;

        int sID = A.wShipID2;

        if ( mb.ship_app_map.ContainsKey( sID ) )
        {
            mb_ship_app S = mb.ship_app_map[ sID ];
            string shipname = mb.GetLangByTag(S.szName);
	        mechCountLabel.text = string.Format("{0}*{1}", shipname, A.wNum3);
            mechIcon.spriteName = S.szIconAddr;
        }

        BuildTimeout = 1;
        if ( mb_mech_sp.mech_made_map.ContainsKey( sID ) )
        {
            mb_mech_made M = mb_mech_sp.mech_made_map[ sID ];
            BuildTimeout = M3CC_MECH_ACCEL.ACCEL_MechMadeTime(A.wNum3, M.nTimeCount);
        }

        // Absolute end time, compared against xd_gameware.GetCurTime() in Countdown.
        BuildEndTimeSec = A.nTimeout4;


        if ( 1 == this.AutoTEType )
        {	//正在建造
            UpdateTECancel( true );
		    mechCountdown.text = mb.GetLangByTag("waiting");

            this.MSUF_SetState(3);
            timectrl.sliderValue = 0;
        }
        else
        {
            this.MSUF_SetState(1);
            UpdateTE();
        }
    }

    //-1 禁用
    //0  初始状态
    //1  正常
    //2  Ack 等待;
    //3  建造状态
    public void MSUF_SetState(int val)
    {
        // States 1 to 3 pass true to SetButtonIcon for the progress bar and cancel button, the
        // finish button only for 1 and 2; state 2 passes false to SetImageButtonInst for both
        // buttons while a result is awaited.
        bool bSet = 1 == val || 2 == val || 3 == val;
        bool bState = 3 == val;   //建造状态

        this.SetTimectrl( bSet );

        M3CC_LABEL.SetButtonIcon(opFinite, ( bSet && !bState ));
        M3CC_LABEL.SetButtonIcon(opCancel, bSet);


        bool bWaiting = ( 2 == val );   //等待ack结果中

        M3CC_LABEL.SetImageButtonInst(opFinite, (0==( bWaiting?1:0)));
        M3CC_LABEL.SetImageButtonInst(opCancel, (0 == (bWaiting?1:0)));

    }

    //建造倒计时
    private void UpdateTE()
    {
        SetTimectrl(true);
        Begin(BuildEndTimeSec);
    }

    private void Begin(int EndTimeSec)
    {
        // Starting by name lets StopCoroutine(string) stop the previous run, so only one countdown
        // drives the row.
        StopCoroutine( "Countdown" );
        StartCoroutine("Countdown",EndTimeSec);
    }

    private IEnumerator Countdown(int EndTimeSec)
    {
        int secs = EndTimeSec - xd_gameware.GetCurTime();

        if (secs < 0)
        {
            secs = 0;
        }

        // Elapsed time is clamped at 0 when more remains than BuildTimeout. Example: BuildTimeout
        // 600 with 150 seconds left gives 450 / 600 = 0.75 on the slider.
        int nLastSecs = Mathf.Max(0, this.BuildTimeout - secs);

        while (secs > 0)
        {
            secs = EndTimeSec - xd_gameware.GetCurTime();
            nLastSecs = Mathf.Max(0, this.BuildTimeout - secs);

            timectrl.sliderValue = (float)(nLastSecs) / (float)(this.BuildTimeout);
	        mechCountdown.text = StringTime.getStringFromSecs(secs);

            // Ticks on waitForSeconds_60 while over 3600 seconds remain, then on waitForSeconds_1.
            if ( secs > 3600 ) { yield return CoroutineTool.waitForSeconds_60; }
            else { yield return CoroutineTool.waitForSeconds_1; }
        }
        
        mechCountdown.text = StringTime.getStringFromSecs(0);
        timectrl.sliderValue = 1;


        M3CC_LABEL.SetImageButtonInst(opFinite, false);
        M3CC_LABEL.SetImageButtonInst(opCancel, false);
    }

    private void SetTimectrl(bool b)
    {
        M3CC_LABEL.SetButtonIcon(timectrl.gameObject, b);
    }


    ////////////////////////////////////////////
    //[加速] 立即完成
    private void M3UI_onAckTEMadeFiniteRst()
    {
        //返回结果 ----
        this.MSUF_SetState(2);
    }

    private void M3UI_onFiniteHandler(GameObject o)
    {
        M3CC_LABEL.PlayButtonSound();

        // A result of -1 selects the free speed-up text, showing vip_SpeedUpFree as whole minutes;
        // otherwise acceleration props take precedence over gems and return early, and too few
        // gems ends at a buy-gem notice.
        int t = xd_gameware.GetGemsFiniteNoFree(BuildEndTimeSec);
        int gemHav = (int)ChaID.sData.nGem13;

	    string speedupgemStr = mb.GetLangByTag("speedUp");
        string szSpeedGemStr = string.Format(speedupgemStr, t);

        if (t == -1)
        {
            speedupgemStr = mb.GetLangByTag("speedUpFree");

	        int nTimeout = M3CC_vip.vip_SpeedUpFree;
            int nMinute  = nTimeout / 60;
            szSpeedGemStr = string.Format(speedupgemStr, nMinute);
        }
        else
        {
            if (M3CC_ACCEL_PROP.NoEmpty())
            {
                M3AccelProps.AutoBuildTEID = AutoMechTEID;
                M3AccelProps.BuildTimeout = BuildTimeout;

                M3AccelProps.ACCEL_PROP_Frame_X1(M3UI2DParent.DEPTH_TOP3);
                return;
            }
            else
            {
                if (gemHav < t)
                {
                    string str = mb.GetLangByTag("pleaseBuyGem");
                    M3UIAck.GO_ack(str, null);
                    return;
                }
            }
        }


        M3UIConfirm conUI = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (conUI == null) { return; }

        // Touch protection stays on until the dialog finishes, when the first callback lifts it
        // before the fader and scaler run.
        M3GameTe.TouchProtect(true);

        conUI.Set1stOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        conUI.AddOnFinished(new EventDelegate.Callback(conUI.M3UI_DOUpdateFader), true);
        conUI.AddOnFinished(new EventDelegate.Callback(conUI.M3UI_DOUpdateScaler), true);

        conUI.M3UC_SetChoice(1);
        conUI.Build(szSpeedGemStr, new Action(this.M3UI_onFinite_callback));
        conUI.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    private void M3UI_onFinite_callback()
    {
        // The result handler is set before the request goes out so the reply has a receiver.
        UpgradeData.onAckTEBuildFiniteRst = new UpgradeData.F_AckTEBuildFiniteRst(M3UI_onAckTEMadeFiniteRst);
        UpgradeData.ReqTEBuildFinite(AutoMechTEID);
    }

    ////////////////////////////////////////////
    //[取消]
    private void M3UI_onCancelHandler(GameObject go)
    {
        M3UIConfirm conUI = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (conUI == null) { return; }

        M3CC_LABEL.PlayButtonSound();
        string str = mb.GetLangByTag("ship_produce_cancel_prompt");

        M3GameTe.TouchProtect(true);

        conUI.Set1stOnFinished(new EventDelegate.Callback(M3GameTe.TouchProtect_dis), true);
        conUI.AddOnFinished(new EventDelegate.Callback(conUI.M3UI_DOUpdateFader), true);
        conUI.AddOnFinished(new EventDelegate.Callback(conUI.M3UI_DOUpdateScaler), true);

        conUI.Build(str, new Action(this.M3UI_TECancelRst_callback));
        conUI.Popup(M3UI2DParent.DEPTH_TOP3);
    }

    private void M3UI_TECancelRst_callback()
    {
            UpgradeData.onAckTEBuildCancelRst = new UpgradeData.F_AckTEBuildCancelRst(M3UI_onAckTEMadeCancelRst);
            UpgradeData.ReqTEBuildCancel(AutoMechTEID, AutoTEType);
    }

    private void UpdateTECancel( bool inst )
    {
	    SetTimectrl( inst );
        StopCoroutine("Countdown");
    }	

    private void M3UI_onAckTEMadeCancelRst()
    {
        // Removes the entry, stops its countdown and passes false for the progress bar, then asks
        // for a reload; once the character load reports back, the queue tab and working icon are
        // rebuilt.
        if ( MechSData.s_TEMechSMap.ContainsKey(AutoMechTEID) )
	    {
		    TEMech A = MechSData.s_TEMechSMap[AutoMechTEID];
		    M3GameTe.Withdraw_Mech( A.wShipID2, A.wNum3 );

		    MechSData.s_TEMechSMap.Remove(AutoMechTEID);

		    UpdateTECancel( false );

            UpgradeData.SetOnChaLoadRst(new EventDelegate.Callback(this.MadeTe_onAckMechListRst), true);
            BoostData.ReqTEBoostList();
        }
    }

    private void MadeTe_onAckMechListRst()
    {
        M3UIMechFactory.UpdateMechTe_now();
        M3UIMechFactory.UpdateWorkingIcon();
    }
}
