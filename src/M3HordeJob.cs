/*
 * Shows the action panel for one alliance member and sends the member operations it offers. Build
 * picks the member from either the member list or the contribution list and stores its type and
 * ID. It then enables the post, mail, whisper and kick-style buttons by the viewer's job and by
 * whether the member is the viewer. Handlers re-fetch the member by that stored type and ID and
 * stop if it is gone. Most actions take two steps: a click shows an M3UIConfirm, and its OK
 * delegate sets a result method with HordeData and sends the request. That result method closes
 * the panel, after an ack in every case except quitting.
 */
using UnityEngine;
using System;
public class M3HordeJob : M3UI2DFrame
{
    public const int k_post_leader = 1; 
    public const int k_post_officer = 2;
    public const int k_post_member = 3; 
    public const int k_man_horde_member=1;
    public const int k_man_horde_gongxian = 2;
    /// <summary>
    /// Indexed by the post constants 1 to 3; slot 0 is not wired to any handler.
    /// </summary>
    public GameObject[] postButton = new GameObject[4];
    UILabel nameLabel;
    UILabel pointLabel;
    UILabel postLabel;
    public GameObject TopIntro;
    public UILabel biaoTi;

    UILabel sendButtonLabel;
    UILabel chatButtonLabel;
    UILabel kickButtonLabel;

    public GameObject copyButton;
    public GameObject sendButton;
    public GameObject chatButton;
    public GameObject kickButton;
    public GameObject closeButton;
    public GameObject GE;
    public GameObject MaskGE;
    int AutoItemID;
    TabScaler SScaler = new TabScaler();
    /// <summary>
    /// Selects which list GetHordeMan reads: k_man_horde_member or k_man_horde_gongxian.
    /// </summary>
    int HordeManDataType = k_man_horde_member;
    /// <summary>
    /// Static, so the post chosen by the last set-post click is the one the OK delegate sends and
    /// the result message names.
    /// </summary>
    static int SET_POST = k_post_leader;
   /// <summary>
   /// Indexed by SET_POST to name the new post in the success message; entries 1 to 3 line up with
   /// the post constants.
   /// </summary>
   static string[] sStrPost = 
   {
     "alliance_military_0",
     "alliance_military_2",
     "alliance_military_1",
     "alliance_military_0"
   };
    void Awake()
    {
        Init();
    }
    void Init()
    {
        SScaler.Init(GE);
        SFader_s.Init(MaskGE);
        InitTabBiaoTi();
        
        UIEventListener.Get(closeButton).onClick = M3UI_onCloseGUI; 
        UIEventListener.Get(sendButton).onClick = M3UI_onSendHandler; 
        UIEventListener.Get(chatButton).onClick = M3UI_onChatHandler; 
 
        UIEventListener.Get(postButton[k_post_leader]).onClick = M3UI_onSetLeaderHandler; 
        UIEventListener.Get(postButton[k_post_officer]).onClick = M3UI_onSetViceHandler; 
        UIEventListener.Get(postButton[k_post_member]).onClick = M3UI_onSetMemberHandler; 
	
        UIEventListener.Get(copyButton).onClick = M3UI_onClipboardHandler; 
	
    }
    void M3UI_onClipboardHandler(GameObject go)
    {
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
	    if(c == null)
	    {
            return;
	    }
        ClipboardManager.CopyToClipboard(c.name); 
    }
    /// <summary>
    /// Any other type yields null, which the handlers treat as nothing to act on.
    /// </summary>
    static HordeManSCard GetHordeMan(int byType, int item)
    {
        if(byType==k_man_horde_member)
        {
          return M3CC_HORDE.GetHordeMan(item);
        }
        else if(byType == k_man_horde_gongxian)
        {
           return M3CC_HORDE.GetGongXian(item);
        }
	    return null; 
    }
    void InitTabBiaoTi( )
    {
        M3CC_LABEL.SetTeLabelScale(biaoTi, M3CC_LABEL.FONT_HEAD_002);
        biaoTi.text = mb.GetLangByTag("alliance_member_setting_title");
	
        nameLabel = M3CC_LABEL.FindCall_labelX(TopIntro, "nameLabel");
        M3CC_LABEL.SetTeLabelScale(nameLabel, M3CC_LABEL.FONT_HEAD_004);

        postLabel = M3CC_LABEL.FindCall_labelX(TopIntro, "postLabel");
        M3CC_LABEL.SetTeLabelScale(postLabel, M3CC_LABEL.FONT_HEAD_004);

        pointLabel = M3CC_LABEL.FindCall_labelX(TopIntro, "pointsLabel");
        M3CC_LABEL.SetTeLabelScale(pointLabel, M3CC_LABEL.FONT_HEAD_004);
	
        sendButtonLabel = M3CC_LABEL.FindCall_labelX(sendButton, "Label");
        M3CC_LABEL.SetTeLabelScale(sendButtonLabel, M3CC_LABEL.FONT_BUTTON);
        sendButtonLabel.text = mb.GetLangByTag("alliance_member_write_email");

        chatButtonLabel = M3CC_LABEL.FindCall_labelX(chatButton, "Label");
        M3CC_LABEL.SetTeLabelScale(chatButtonLabel, M3CC_LABEL.FONT_BUTTON);
        chatButtonLabel.text = mb.GetLangByTag("alliance_member_whisper" );

        kickButtonLabel = M3CC_LABEL.FindCall_labelX(kickButton, "Label");
        M3CC_LABEL.SetTeLabelScale(kickButtonLabel, M3CC_LABEL.FONT_BUTTON);

    }
    void M3UI_onSetLeaderHandler(GameObject go)
    {
        HordeManSCard c = GetHordeMan(HordeManDataType,AutoItemID);
        if (c == null)
        {
            return;
        }
        SET_POST = k_post_leader;
        string str = mb.GetLangByTag("alliance_member_setting_set_tip_1" );
        M3UI_ConfirmToSetPost(str, c);
    }
    /// <summary>
    /// Runs on confirm OK: sets M3UI_onAckSetPostRst as the result method, then sends the post held
    /// in SET_POST for this member's ID.
    /// </summary>
    void M3UI_onSetPost_okDelegate()
    {
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if(c==null)
        {
            return;
        }
        HordeData.SetOnHordeOperateRst(M3UI_onAckSetPostRst);
	    HordeData.ReqOpHordeJob(SET_POST,c.qwID1);
        
    }
   /// <summary>
   /// Example: after setting officer, SET_POST is 2, so sStrPost[2] supplies the post name that is
   /// formatted in after the member's name.
   /// </summary>
   void M3UI_onAckSetPostRst()
   {
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if (c == null)
        {
            return;
        }
        string str1 = mb.GetLangByTag("alliance_member_setting_set_sucess" );
        string str2 = mb.GetLangByTag(sStrPost[SET_POST]);
        String str = string.Format(str1,c.name , str2);
        M3UIAck.GO_ack(str);
        M3UI_onCloseGUI(closeButton);
   }
   /// <summary>
   /// The officer cap comes from config 56 rounded up, with a default of 5. With fVal 4.2 the cap
   /// is 5, and if HordeAnnounce.IDs_boss already holds 5 entries, an ack replaces the confirm
   /// dialog. SET_POST is set before the check, so it changes even when no dialog opens.
   /// </summary>
   void M3UI_onSetViceHandler(GameObject go)
   {
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if(c==null)
        {
            return;
        }
        SET_POST = k_post_officer;
        int max = 5;
	    if(mb.cmndef_map.ContainsKey(56))
	    {
              mb_cmndef d = mb.cmndef_map[56];
              max = Mathf.CeilToInt(d.fVal);
	    }
        int cnt = HordeAnnounce.IDs_boss.Count;
	    if(cnt>=max)
	    {
		    string str = mb.GetLangByTag("alliance officer is max" );
		    M3UIAck.GO_ack(str);
		    return;
	    }
        string log = mb.GetLangByTag("alliance_member_setting_set_tip_2" );
        M3UI_ConfirmToSetPost(log, c);
   }
    /// <summary>
    /// Formats the member's name into the prompt and pops the confirm dialog at a depth near
    /// DEPTH_TOP3 relative to this panel. The dialog's fader and scaler updates are registered as
    /// its finished callbacks.
    /// </summary>
    void M3UI_ConfirmToSetPost(string sFrom, HordeManSCard newMan)
    {
        M3UIConfirm doc2 = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (doc2 == null)
        {
            return;
        }
        string str = string.Format(sFrom, newMan.name);
        doc2.Set1stOnFinished(doc2.M3UI_DOUpdateFader);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateScaler);
        doc2.M3UC_SetChoice(1);
        doc2.Build(str, M3UI_onSetPost_okDelegate);
        float near = M3UI2DParent.GetNearDEPTH<M3HordeJob>(M3UI2DParent.DEPTH_TOP3);
        doc2.Popup(near);

    }
    void M3UI_onSetMemberHandler(GameObject go)
    {
        HordeManSCard c = GetHordeMan(HordeManDataType,AutoItemID);
        if (c == null)
        {
            return;
        }
        SET_POST = k_post_member;
        string log = mb.GetLangByTag("alliance_member_setting_set_tip_3");
        M3UI_ConfirmToSetPost(log, c);

    }
    /// <summary>
    /// Touch input is blocked at once and released by the second finished callback, after
    /// DismissPanel, so no click lands on a panel that is closing.
    /// </summary>
    void M3UI_onCloseGUI(GameObject go)
    {
        M3GameTe.TouchProtect(true);
        SScaler.SetOnFinished(DismissPanel);
        SScaler.AddOnFinished(M3GameTe.TouchProtect_dis);
        M3CC_LABEL.ForceScaleOut(SScaler);
        M3CC_LABEL.ForceFadeOut(ref SFader_s);
    }
    /// <summary>
    /// Opens M3HordeImpeach one DEPTH_OFFSET above this panel and dims the background. Touch is
    /// released when it finishes, and DODepthRecovery runs when it is dismissed.
    /// </summary>
    void M3UI_onImpeachHandler(GameObject go)
    {
        M3HordeImpeach doc2 = M3UI2DParent.GetOrCreateFrame<M3HordeImpeach>();
        if (doc2 == null)
        {
            return;
        }
        float near = GetDepth() + M3UI2DParent.DEPTH_OFFSET;

        FadeInBackground();

        M3GameTe.TouchProtect(true);
        doc2.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateFader);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateScaler);
        doc2.SetOnDismissed(DODepthRecovery);
        doc2.Build();
        doc2.Popup(near);
    }
    void M3UI_onKickHandler(GameObject go)
    {
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if(c==null)
        {
            return;
        }
        M3UIConfirm doc2 = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (doc2 == null)
        {
            return;
        }
        string log1 = mb.GetLangByTag("alliance_member_setting_remove_tip");
        string str = string.Format(log1,c.name);

        M3GameTe.TouchProtect(true);
        doc2.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateFader);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateScaler);
        doc2.M3UC_SetChoice(1);
        doc2.Build(str, M3UI_OperateKick_okDelegate);
        float near = M3UI2DParent.GetNearDEPTH<M3HordeJob>(M3UI2DParent.DEPTH_TOP4);
        doc2.Popup(near);
	
    }
    /// <summary>
    /// Op 7 with the member's ID requests the removal, with M3UI_onAckHordeKickRst as the result
    /// method.
    /// </summary>
    void M3UI_OperateKick_okDelegate()
    {
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if(c==null)
        {
            return;
        }
        int operate = 7;
        HordeData.SetOnHordeOperateRst(M3UI_onAckHordeKickRst);
        HordeData.ReqHordeSingle(operate, c.qwID1);
    }
    /// <summary>
    /// The member is looked up again first; if it has already left the list, neither the ack nor
    /// the close happens. The close goes to whichever M3HordeJob M3UI2DParent.Find returns.
    /// </summary>
    void M3UI_onAckHordeKickRst()
    {
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if (c == null)
        {
            return;
        }
        string str1 = mb.GetLangByTag("alliance_member_setting_remove_sucess" );
        string str = string.Format(str1,c.name);
        M3UIAck.GO_ack(str);
        
        M3HordeJob MP = M3UI2DParent.Find<M3HordeJob>();
	    if(MP==null)
	    {
		     return;
	    }
        MP.M3UI_onCloseGUI(MP.closeButton);
    }
    /// <summary>
    /// Must follow Init, which Awake runs, because the labels written here are looked up there.
    /// </summary>
    public void Build(int DataType, int item)  
    {	
	    HordeManDataType =DataType;

        HordeManSCard c = GetHordeMan(DataType, item);
	    AutoItemID=item;
        string str1 = mb.GetLangByTag("alliance_member_setting_name");
        nameLabel.text = string.Format(str1,c.name );
        str1 = mb.GetLangByTag("alliance_member_setting_donate");
	    pointLabel.text = string.Format(str1,c.nPoint7);
        postLabel.text = mb.GetLangByTag("alliance_member_setting_military" );
	    // Post buttons are enabled only when the viewer's job is leader and the target is not, and
	    // then the target's current post button is turned off. Example: a leader viewing an
	    // officer (byJob5 2) gets buttons 1 and 3 enabled and button 2 disabled.
	    int liID =HordeAnnounce.myJob;
	    bool isLeader = c.byJob5 == k_post_leader;
	    M3CC_LABEL.SetImageButtonInst(postButton[k_post_leader], !isLeader && liID == k_post_leader);
	    M3CC_LABEL.SetImageButtonInst(postButton[k_post_officer], !isLeader && liID == k_post_leader);
	    M3CC_LABEL.SetImageButtonInst(postButton[k_post_member], !isLeader && liID == k_post_leader);
	    M3CC_LABEL.SetImageButtonInst(postButton[c.byJob5], false);
	
	    // Mail and whisper are disabled on one's own entry; the send and chat handlers also refuse
	    // self.
	    bool isSelf = ChaID.isSelf(c.name);
	    M3CC_LABEL.SetImageButtonInst(sendButton, !isSelf);
	    M3CC_LABEL.SetImageButtonInst(chatButton, !isSelf);

	    // One button serves four actions, so both its label and its click handler are reassigned
	    // on every build: dismiss on one's own leader entry, quit on one's own other entry,
	    // impeach on another leader, and remove on anyone else.
	    if(ChaID.isSelf(c.name) )
	    {
		    if(c.byJob5 == k_post_leader)
		    {
			    M3CC_LABEL.SetImageButtonInst(kickButton, true);
			    kickButtonLabel.text =mb.GetLangByTag("alliance_scene_dismiss_alliance_title");
			    UIEventListener.Get(kickButton).onClick = M3UI_onDestroyHordeHandler; 
          	}
		    else
		    {
		     	M3CC_LABEL.SetImageButtonInst(kickButton, true);
                kickButtonLabel.text = mb.GetLangByTag("alliance_scene_quit_alliance_title" );
			    UIEventListener.Get(kickButton).onClick = M3UI_onQuitHordeHandler; 
		    }
	    }
	    else
	    {	//-- if is Leader
		    if( c.byJob5 == k_post_leader)
		    {
                kickButtonLabel.text = mb.GetLangByTag("alliance_impeach_leader" );
		
		   	    // Impeaching is offered only after the leader has been offline longer than config
		   	    // 87 (as M3HordeImpeach reads it), which defaults to 7*24*60*60 = 604800 seconds (one week).
		   	    int tim = xd_gameware.GetCurTime() - HordeAnnounce.nLeaderLastLoginTime22;
                // Example: a leader last seen 6 days ago gives tim 518400, which is not above the
                // default limit, so the impeach button stays off.
                float limit1 = xd_gameware.GetCmndef(87, 7f*24f*60f*60f);
                int limit = (int)limit1;
                M3CC_LABEL.SetImageButtonInst(kickButton, tim > limit );
                UIEventListener.Get(kickButton).onClick = M3UI_onImpeachHandler;
            }
		    else
		    {
                // Remove is enabled for the leader, matched by name, or when the viewer's job
                // number is lower than the target's. So an officer (2) may remove a member (3) but
                // not another officer.
                bool isLeader1 = ChaID.isSelf(HordeAnnounce.szLeaderName);
                kickButtonLabel.text = mb.GetLangByTag("alliance_member_setting_remove");
                M3CC_LABEL.SetImageButtonInst(kickButton, isLeader1 || liID < c.byJob5);
		 	    UIEventListener.Get(kickButton).onClick = M3UI_onKickHandler; 
		    }
	    }
    }
    /// <summary>
    /// Static and public, so it needs no panel instance. Its OK delegate sends op 14 with a target
    /// ID of 0.
    /// </summary>
    public static void M3UI_onDestroyHordeHandler(GameObject go)
    {
        M3UIConfirm doc2 = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (doc2 == null)
        {
            return;
        }
        string str = mb.GetLangByTag("alliance_scene_dismiss_tip");
        M3GameTe.TouchProtect(true);
        doc2.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateFader);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateScaler);
        doc2.M3UC_SetChoice(1);
        doc2.Build(str, M3UI_OperateDestroy_okDelegate);
        float near = M3UI2DParent.GetNearDEPTH<M3HordeJob>(M3UI2DParent.DEPTH_TOP4);
        doc2.Popup(near);
    }
    static void M3UI_OperateDestroy_okDelegate()
    {
        int operate = 14;
        HordeData.SetOnHordeOperateRst(M3UI_onAckHordeDestroyRst);
        HordeData.ReqHordeSingle(operate, 0);
    }
    /// <summary>
    /// Being static, it finds the open panel through M3UI2DParent.Find and closes it only if one
    /// exists.
    /// </summary>
    static void M3UI_onAckHordeDestroyRst()
    {
        string str = mb.GetLangByTag("alliance_scene_dismiss_sucess" );
        M3UIAck.GO_ack(str);
        M3HordeJob MP = M3UI2DParent.Find<M3HordeJob>();
        if (MP == null)
        {
            return;
        }
        MP.M3UI_onCloseGUI(MP.closeButton);
    }
    /// <summary>
    /// Same flow as dismissal but with op 8. The confirm skips the M3UC_SetChoice call, and the
    /// result closes the panel without an ack.
    /// </summary>
    public static void M3UI_onQuitHordeHandler(GameObject go)
    {
        M3UIConfirm doc2 = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
        if (doc2 == null)
        {
            return;
        }
        string str = mb.GetLangByTag("alliance_scene_quit_tip" );
        M3GameTe.TouchProtect(true);
        doc2.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateFader);
        doc2.AddOnFinished(doc2.M3UI_DOUpdateScaler);
        doc2.Build(str, M3UI_OperateQuit_okDelegate);
        float near = M3UI2DParent.GetNearDEPTH<M3HordeJob>(M3UI2DParent.DEPTH_TOP4);
        doc2.Popup(near);
    }
    static void M3UI_OperateQuit_okDelegate()
    {
        int operate = 8;
        HordeData.SetOnHordeOperateRst(M3UI_onAckHordeQuitRst);
        HordeData.ReqHordeSingle(operate, 0);
    }
    static void M3UI_onAckHordeQuitRst()
    {
        M3HordeJob MP = M3UI2DParent.Find<M3HordeJob>();
        if (MP == null)
        {
            return;
        }
        MP.M3UI_onCloseGUI(MP.closeButton);	
    }
    public void M3UI_DOUpdateFader()
    {
        M3CC_LABEL.ForceFadeTo(ref SFader_s);
    }
    public void M3UI_DOUpdateScaler()
    {
        M3CC_LABEL.ForceScaleTo(SScaler);
    }
    /// <summary>
    /// Opens the mail writer addressed to the member, with touch blocked until the writer finishes;
    /// on one's own entry a tip is shown instead.
    /// </summary>
    void M3UI_onSendHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if(c==null)
        {
            return;
        }
        if(ChaID.isSelf(c.name))
        {
            string str = mb.GetLangByTag("player_message_info_tip1");
            M3UIAck.GO_ack(str);
            return;
        }
        M3MailWriter doc2 = M3UI2DParent.GetOrCreateFrame<M3MailWriter>();
        if (doc2 == null)
        {
            return;
        }
        M3GameTe.TouchProtect(true);
        doc2.Set1stOnFinished(M3GameTe.TouchProtect_dis);
        doc2.Build(0, c.name);
        float near = M3UI2DParent.GetNearDEPTH<M3HordeJob>(M3UI2DParent.DEPTH_TOP4);
        doc2.Popup(near);
    }
    /// <summary>
    /// ToWhisperName is set before ToBuild_whisper so the whisper view targets this member. The
    /// chat frame slides in instead of popping up, and touch is re-enabled when the slide ends.
    /// </summary>
    void M3UI_onChatHandler(GameObject go)
    {
        M3CC_LABEL.PlayButtonSound();
        HordeManSCard c = GetHordeMan(HordeManDataType, AutoItemID);
        if (c == null)
        {
            return;
        }
        if (ChaID.isSelf(c.name))
        {
            string str = mb.GetLangByTag("player_message_info_tip2");
            M3UIAck.GO_ack(str);
            return;
        }
        else
        {
            M3UIChat doc2 = M3UI2DParent.GetOrCreateFrame<M3UIChat>();
            if (doc2 == null)
            {
                return;
            }
            M3CC_CHAT_LIST.ToWhisperName = c.name;
            M3GameTe.TouchProtect(true);
            doc2.Set1stOnSlideTo(M3GameTe.TouchProtect_dis);
            doc2.AddOnSlideTo(doc2.M3UI_DOFrameStatusDis);
            doc2.ToBuild_whisper();
            float near = M3UI2DParent.GetNearDEPTH<M3HordeJob>(M3UI2DParent.DEPTH_TOP4);
            doc2.ToSlide(near);
        }
    }
    /// <summary>
    /// Field initialisers run when the object is constructed, so SFader_s exists by the time Init,
    /// called from Awake, uses it.
    /// </summary>
    TabFader SFader_s = new TabFader();

}
