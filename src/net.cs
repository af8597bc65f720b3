/*
 * Runs the client side of the login handshake and the game connection over a single shared
 * xd_client owned by a persistent singleton component. FixedUpdate ticks the client, fires a
 * scheduled device-token upload, then drains every received message into one shared buffer and
 * dispatches on its first byte: connection result, account check, account login, world list, queue
 * position, game server login, and character creation or lookup. The connection counts as usable
 * only once the game server login or character creation succeeds, and the Send helpers drop data
 * unless that flag is set and login is in the working state. After a long pause the connection is
 * closed and reset, and the user is asked to reconnect.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices; // dllimport

using stc_unit = System.UInt32;

public class net : MonoBehaviour
{
    /// <summary>
    /// Set before every locally started disconnect or close, and cleared when the disconnect
    /// message is processed, so it tells that handling whether the drop was requested here.
    /// </summary>
    public static bool call_self_disconn = false;

    /// <summary>
    /// Created when the type is initialised and never reassigned in this class; every static helper
    /// talks to this one instance.
    /// </summary>
    static xd_client client = new xd_client();
    /// <summary>
    /// Receive buffer reused for every message: dealmsg overwrites it, byte 0 holds the command,
    /// structs are decoded from offset 0 and record arrays start right after the header struct.
    /// </summary>
    static byte[] msg = new byte[102400];
    /// <summary>
    /// Becomes true only after a successful game server login or character creation; cleared by
    /// Init, by a disconnect message and by a long pause.
    /// </summary>
    static bool connectok = false;

    private static net mInst = null;
    /// <summary>
    /// Millisecond tick of the last pause or resume; zero after Init means there is no earlier tick
    /// to measure the gap from.
    /// </summary>
    private static int pausetick = 0;

    /// <summary>
    /// Absolute millisecond deadline for sending the device token; zero means nothing is scheduled.
    /// </summary>
    static int m_sendtoken = 0;
    static int m_ticknow = 0;
    /// <summary>
    /// Delay in milliseconds used each time the token upload is scheduled or retried.
    /// </summary>
    static int m_sendtokentimeout = 5000;

    /// <summary>
    /// Set to 1 after account login and game server login, and to 2 for the guest reply; the client
    /// version check applies only while it is 1.
    /// </summary>
    public static byte m_mode = 1;

    public static bool notStarted()
    {
        // unsychro
        return net.client == null;
    }

    //disconnect
    public static bool checkConnect()
    {
        return connectok;
    }

    /// <summary>
    /// The first instance becomes the singleton, initialises the client and survives scene loads;
    /// any later copy destroys itself, so only one component ever ticks the shared client.
    /// </summary>
    void Awake()
    {
        if (mInst == null)
        {
            mInst = this;
            Init();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Only the owning instance disconnects, so duplicates destroyed in Awake never touch the
    /// connection.
    /// </summary>
    void OnDestroy()
    {
        if (mInst == this)
        {
            mInst = null;
            Disconnect();
        }
    }

    /// <summary>
    /// On pause only the tick is recorded; on resume the gap since that tick is compared with the
    /// keep-alive idle setting. Example: paused at 1000 and resumed at 61000 gives a gap of 60000,
    /// and if the setting is at most 60000 the connection is closed, all state reset and the
    /// reconnect prompt shown.
    /// </summary>
    void OnApplicationPause(bool state)
    {
        int tick = xd_time.xd_getmsfromsystem();

        if (state == true)
        {
            M3Debuger.Log("OnApplicationPause true, {0}, {1}",
                GCBetter.X_IntToString(tick), GCBetter.X_IntToString(pausetick));
        }
        else
        {
            M3Debuger.Log("OnApplicationPause false, {0}, {1}",
                GCBetter.X_IntToString(tick), GCBetter.X_IntToString(pausetick));

            // Skipped when no earlier tick exists, such as the first resume after Init.
            if (0 < pausetick)
            {
                int dt = xd_time.xd_tickdiff(tick, pausetick);

                M3Debuger.Log("{0},{1},{2},{3}",
                    GCBetter.X_IntToString(tick), GCBetter.X_IntToString(pausetick),
                    GCBetter.X_IntToString(dt), GCBetter.X_IntToString(xd_tcp.cfg.keepaliveidle5));

                if (xd_tcp.cfg.keepaliveidle5 <= dt)
                {
                    //reconnect net
                    Close();
                    Reset();
                    connectok = false;

                    M3UIConfirm.M3UC_netconn_1s();
                }
            }
        }

        // Stored after any reset, so the next pause or resume is measured from this moment.
        pausetick = tick;
    }

    public static void Connect(string szHost, int nPort,
        string szAcctName, string szPassword, uint nDevice, string szDeviceID)
    {
        client.connect(szHost, nPort, szAcctName, szPassword, nDevice, szDeviceID);
    }

    public static void Disconnect()
    {
        // The flag is set before the call so the resulting disconnect message is seen as requested
        // here.
        call_self_disconn = true;
        client.disconnect();
    }

    public static void Close()
    {
        call_self_disconn = true;
        client.close();
    }

    /// <summary>
    /// Re-runs Init, which clears the connection flag, pause tick and token deadline and
    /// re-initialises the client.
    /// </summary>
    public static void Reset()
    {
        Init();
    }

    public static void GetAllWorld()
    {
        client.getallworld();
    }

    /// <summary>
    /// Tag passed to M3UIGlue.TouchGame whenever a disconnect message is processed.
    /// </summary>
    private static string login_timeout = "login_time_out";
    public static void GoToWorld(
		byte byMode,
        byte byWorldID,
        byte byPortalID)
    {
        client.gotoworld(byMode, byWorldID, byPortalID);
    }

    public static void GetAllChar()
    {
        client.getallchar();
    }

    public static void CreateChar(string szCharName, byte byIcon)
    {
        client.createchar(szCharName, byIcon);
    }

    public static void DeleteChar(ulong qwCharID)
    {
        client.deletechar(qwCharID);
    }

    /// <summary>
    /// Silently drops the object when TryCanBeSend refuses; Send uses client.sendlogic while
    /// SendRaw uses client.send.
    /// </summary>
    public static void Send<T>(T obj)
    {
        if (TryCanBeSend() == false) return;
        client.sendlogic<T>(obj);
    }

    public static void Send(ref byte[] buf)
    {
        if (TryCanBeSend() == false) return;
        client.sendlogic(ref buf);
    }

    public static void SendRaw<T>(T obj)
    {
        if (TryCanBeSend() == false) return;
        client.send<T>(obj);
    }

    public static void SendRaw(ref byte[] buf)
    {
        if (TryCanBeSend() == false) return;
        client.send(ref buf);
    }

    /// <summary>
    /// Sends without the TryCanBeSend check, so it works before login reaches working or before the
    /// connection flag is set.
    /// </summary>
    public static void RC_Send<T>(T obj)
    {
        client.sendlogic<T>(obj);
    }

    public static void RC_Send(ref byte[] buf)
    {
        client.sendlogic(ref buf);
    }

    /// <summary>
    /// Checks the connection first, so a lost connection brings up the reconnect prompt, while a
    /// live connection outside the working state just drops the send without any message.
    /// </summary>
    static bool TryCanBeSend()
    {
        if (connectok == false)
        {
            login.RC_netconn();
            return false;
        }

        if (login.m_s != login.status.working) return false;

        return true;
    }

    /// <summary>
    /// Shared by Awake and Reset; clears every per-connection value before re-initialising the
    /// client.
    /// </summary>
    static void Init()
    {
        connectok = false;
        pausetick = 0;

        m_sendtoken = 0;
        m_ticknow = 0;

        client.init();
    }

    /// <summary>
    /// Order per step: advance the client, refresh the clock, fire a due token upload, then handle
    /// every queued message before the step ends.
    /// </summary>
    void FixedUpdate()
    {
        if (client == null) return;

        client.tick();

        m_ticknow = xd_time.xd_getmsfromsystem();

        // Fires once m_ticknow reaches the deadline; zero disables it, and te_sendtoken either
        // clears it or pushes it further out.
        if (0 < m_sendtoken && m_sendtoken <= m_ticknow)
        {
            te_sendtoken();
        }

        // Each message overwrites msg, so it must be fully handled before the next dealmsg call.
        while(0 < client.dealmsg(ref msg))
        {
            switch (msg[0])
            {
                case xd_cmd.GPS_DISCONNECT:
                    M3UICreate.M3UI_DOGotoDisconn();

                    M3UIGlue.TouchGame(login_timeout);
                    // Clears the connection and local-disconnect flags and forgets the character
                    // id, so the next login starts without a character.
                    connectok = false;
                    call_self_disconn = false;
                    ChaID.qwCharID = 0;
                    g_print("disconnect");
                    break;
                case xd_cmd.GPS_CONNECT:
                    g_print("connect ok");
                    M3UIGlue.g_rept("login_connect");
                    break;

                case xd_cmd.GPC_CR_RST:
                    {
                        stc_gps_cr_rst_t st = xd_pack.ByteToStruct<stc_gps_cr_rst_t>(msg, 0);

                        // Any result other than CR_OK shows a message and disconnects; unknown
                        // codes get the generic error.
                        switch (st.byRst2)
                        {
                            case xd_cmd.CR_OK:
                                g_print("cr ok");
                                M3UIGlue.g_rept("login_cr");
                                break;
                            case xd_cmd.CR_AUTH:
                                g_print("cr fail, auth");
                                M3UIGlue.HandGame("password is wrong");
                                Disconnect();
                                break;
                            case xd_cmd.CR_WHITE:
                                g_print("cr fail, white");
                                M3UIGlue.HandGame("user is no permission");
                                Disconnect();
                                break;
                            case xd_cmd.CR_BLACK:
                                g_print("cr fail, black");
                                M3UIGlue.HandGame("user is banned");
                                Disconnect();
                                break;
                            default:
                                g_print("cr fail, unknown");
                                M3UIGlue.HandGame("unknown_error");
                                Disconnect();
                                break;
                        }
                    }
                    break;

                case xd_cmd.GPC_LOGIN_RST:
                    stc_gps_login_rst_t st_gps_login_rst
                        = xd_pack.ByteToStruct<stc_gps_login_rst_t>(msg, 0);

                    // On success the account name returned by the server is saved: a guest name
                    // goes to the guest file, while a named account clears the guest file, stores
                    // name and password in the account file and remembers the server as the recent
                    // one.
                    if (st_gps_login_rst.byRst2 == 0) //OK
                    {
                        g_print("login ok," + xd_gameware.BytesToStr(st_gps_login_rst.szAcctName4));
                        g_print("nLastLoginTime: " + xd_gameware.TimeIntToStr((int)st_gps_login_rst.nLastLoginTime5)
                            + ", nLastLoginIP: " + xd_gameware.IPToStr(st_gps_login_rst.nLastLoginIP6)
                            + ", byLastWorldID: " + st_gps_login_rst.byLastWorldID7);

                        // Called on the client directly because the connection flag is still false
                        // at this point, and Send would drop the request.
                        client.gotoworld(1, (byte)ChaID.sServerId,0);
                        m_mode = 1;

                        xd_gameware.EnsureUserPath();
                        string sz_sz_AcctName4 = xd_gameware.BytesToStr(st_gps_login_rst.szAcctName4);
                        ChaID.szAcctName = sz_sz_AcctName4;
                        if (ChaID.isGuest)
                        {
                            xd_gameware.WriteAcct("user/guest.txt",
                                sz_sz_AcctName4, string.Empty);
                        }
                        else
                        {
                            ChaID.sServerRecentId = ChaID.sServerId;
                            xd_gameware.WriteAcct("user/guest.txt",
                                string.Empty, string.Empty);

                            xd_gameware.WriteAcct("user/acct.txt",
                                sz_sz_AcctName4, ChaID.szPwd);
                        }

                        M3UIGlue.g_rept("login_gotoworld");
                    }
                    else if (st_gps_login_rst.byRst2 == xd_cmd.GPC_LOGIN_REPLACE
                        ) //OK replace
					{
						xd_gameware.EnsureUserPath();
						string sz_sz_AcctName4 = xd_gameware.BytesToStr(st_gps_login_rst.szAcctName4);
						ChaID.szAcctName = sz_sz_AcctName4;
						ChaID.sServerRecentId = ChaID.sServerId;
						xd_gameware.WriteAcct("user/guest.txt",
						                      string.Empty, string.Empty);
						
						xd_gameware.WriteAcct("user/acct.txt",
						                      sz_sz_AcctName4, ChaID.szPwd);
						//需要重新创建角色
						M3UIGlue.M3UI_BuildAcctIsDevice();
					}
                    else if (st_gps_login_rst.byRst2 == xd_cmd.GPC_LOGIN_NIL) //NIL
                    {
                        g_print("acct is null");

                        string str = mb.GetLangByTag("user not exist");
                        M3UIAck.GO_ack(str);

                        string acct = ChaID.szAcctName;
                        string nextacct = string.Empty;
                        string nextpwd = string.Empty;
                        bool isGuest = true;

                        // The count is read after RemoveAcct. Example: with one entry left, its
                        // name and password become the current login and guest is false; with none
                        // left, the account file is deleted and the player becomes a guest.
                        ACCOUNT_Select.RemoveAcct(acct);
                        int count = login.m_acct.Count;
                        isGuest = count < 1;

                        if (0 < count)
                        {
                            nextacct = login.m_acct[0][0];
                            nextpwd = login.m_acct[0][1];
                            xd_gameware.WriteAcct("user/acct.txt", nextacct, nextpwd);
                        }
                        else
                        {
                            xd_gameware.DeleteFile("user/acct.txt");
                        }

                        ChaID.sServerId = mb.server_goodest_id;
                        ChaID.sServerRecentId = 0;
                        ChaID.isGuest = isGuest;
                        ChaID.szAcctName = nextacct;
                        ChaID.szPwd = nextpwd;

                        M3UIGlue.M3UI_BuildAcctIsNull();
                        xd_gameware.DeleteFile("user/guest.txt");
                        
                        // Marked as requested here before disconnecting, so the disconnect message
                        // handler treats it accordingly.
                        call_self_disconn = true;

                        client.disconnect();
                    }
					else if(st_gps_login_rst.byRst2 == xd_cmd.GPC_LOGIN_DEVICE_FULL)//device create account full
					{
						g_print("device can't create account");
						
						string str = mb.GetLangByTag("DeviceTooMuch");
						M3UIAck.GO_ack(str);						
						
						ChaID.sServerId = mb.server_goodest_id;
						ChaID.sServerRecentId = 0;
						ChaID.isGuest = true;
						ChaID.szAcctName = string.Empty;
						ChaID.szPwd = string.Empty;
						
						M3UIGlue.M3UI_BuildAcctIsNull();
						xd_gameware.DeleteFile("user/guest.txt");
						
						call_self_disconn = true;
						
						client.disconnect();
					}
                    break;

                case xd_cmd.GPC_GETALLWORLD_RST:
                case xd_cmd.GPC_GETALLWORLD_RST_OF_SERVELIST:
                    M3UIWaiting.CheckCmdReturn(msg[0]);
                    stc_gps_getallworld_rst_t st_gps_getallworld_rst
                        = xd_pack.ByteToStruct<stc_gps_getallworld_rst_t>(msg, 0);

                    // World records start immediately after the header struct and byWorldNum2 of
                    // them are decoded; a count of zero yields no records.
                    int offset_WorldInfo
                        = xd_gameware.getsize<stc_gps_getallworld_rst_t>();

                    WorldInfo[] worldinfo
                        = xd_pack.ByteToStructArray<WorldInfo>(
                            msg, offset_WorldInfo, st_gps_getallworld_rst.byWorldNum2);

                    WorldData.AckWorldDataRst(
                        ref worldinfo,
                        st_gps_getallworld_rst.byWorldNum2);

                    for (int ixm = 0; ixm < st_gps_getallworld_rst.byWorldNum2; ++ixm)
                    {
                        g_print("byWorldID: " + worldinfo[ixm].byWOrldID1
                            + ", szKingName: " + xd_gameware.BytesToStr(worldinfo[ixm].szKingName3)
                            + ", byCharNum: " + worldinfo[ixm].byCharNum4
                            + ", byOnlineStatus: " + worldinfo[ixm].byOnlineStatus5
                            + ", szHordeNick: " + xd_gameware.BytesToStr(worldinfo[ixm].szHordeNick8)
                            + ", byFlag: " + worldinfo[ixm].byFlag9);
                    }
                    g_print("getallworld ok");
                    break;

                // The world request result is only logged; both outcomes continue the same way.
                case xd_cmd.GPC_GOTOWORLD_RST:
                    stc_gotoworld_t stc_gotoworld =
                        xd_pack.ByteToStruct<stc_gotoworld_t>(msg, 0);

                    if(stc_gotoworld.byRst2 == xd_cmd.gotoworld_fail)
                    {
                        g_print("gotoworld...");
                    }
                    else
                    {
                            g_print("gotoworld ok");
                    }
                    break;

                case xd_cmd.GPC_CAAFS_QUEUEINFO:
                    stc_caafs_queueinfo_t caafs_queueinfo =
                        xd_pack.ByteToStruct<stc_caafs_queueinfo_t>(msg, 0);

                    g_print("byQueueID: " + caafs_queueinfo.byQueueID2
                        + ", nQueueSize: " + caafs_queueinfo.nQueueSize3);

                    string q = mb.GetLangByTag("login_queue");
                    // Shows the localized queue text followed by a comma and the queue size.
                    M3UIGlue.g_rept(q + "," + caafs_queueinfo.nQueueSize3);
                    break;

                case xd_cmd.GMC_LOGIN_RST:
                    M3UIWaiting.CheckCmdReturn(msg[0]);
                    stc_gms_login_rst_t st_gms_login_rst
                        = xd_pack.ByteToStruct<stc_gms_login_rst_t>(msg, 0);

                        string gms_gameversion
                            = xd_gameware.BytesToStr(st_gms_login_rst.szVersion5);

                        // Version strings must match exactly; only the comparison result is used,
                        // and only while the mode is 1.
                        bool b_version = string.Compare(mb.k_gameversion, gms_gameversion) == 0;

                    // A version mismatch is checked before the result code, so even a successful
                    // login ends in the quit window and nothing further is handled.
                    if (m_mode == 1 && !b_version) 
                    {
                        //是热更时需检查版本
                        IAPWaiting.StopWaiting(xd_cmd.k_waitingReturn_loging);

		                string str = mb.GetLangByTag("updateClient");
		                xd_gameware.ShowQuitWindow(str, net.QuitGame);
                    }
                    else if (st_gms_login_rst.byRst2 == 0) //ok
                    {
                        g_print("loginsvr ok, last-select-char: "
                            + st_gms_login_rst.qwLastSelectChar3 + ", version: "
                            + gms_gameversion);


                        m_mode = 1; //login mode

						ChaID.sGuestServerId = ChaID.sServerId;//玩家账号进入并无死掉
						
                        //for next
                        connectok = true;
                        net.sette_sendtoken(m_sendtokentimeout);
                        // The token upload is scheduled before all characters are requested on the
                        // client.
                        client.getallchar();


                        M3UIGlue.g_rept("login_ok");
                    }
                    else if(st_gms_login_rst.byRst2 == 1) // replace dead 
                    {
                        g_print("loginsvr ok, replace");
                    }
                    else if(st_gms_login_rst.byRst2 == 2) // no char
                    {
                        g_print("loginsvr ok, need create char");

						M3GlueRoot.GLUE_GuideBlackearth1st();
                    }
                    else if(st_gms_login_rst.byRst2 == 7) // guest
                    {
                        g_print("loginsvr ok, guest");
                        // Mode 2 skips the version check on the next game server login reply.
                        m_mode = 2;
                        TiledStorgeCacheData.AckGotoGuestWorldRst();
                    }
                    else if (st_gms_login_rst.byRst2 == 8)//new server goto self
                    {
                        g_print("loginsvr ok, gotoself");
                        TiledStorgeCacheData.AckGotoGuestWorldRst();
                    }
					else
					{
                        g_print("loginsvr err, " + st_gms_login_rst.byRst2);
						// Every unlisted result code rebuilds the account UI and reports the
						// numeric code.
						M3UIGlue.M3UI_BuildAcctIsOtherDevice();
                        string errstr = string.Format("loginsvr err, {0}", st_gms_login_rst.byRst2);
                        M3UIGlue.g_rept(errstr);
                    }

                    break;

                case xd_cmd.GMC_CREATECHAR_RST:
                    stc_gms_createchar_rst_t st_gms_createchar_rst
                        = xd_pack.ByteToStruct<stc_gms_createchar_rst_t>(msg, 0);
                    g_print("create char, " + st_gms_createchar_rst.byRst2);

                    // Success mirrors the login path: schedules the token, asks for all
                    // characters, opens the connection flag, stores the new character id and saves
                    // guide point 1.
                    if (st_gms_createchar_rst.byRst2 == 0) //ok
                    {
                        //get char ok, keep alive
                        net.sette_sendtoken(m_sendtokentimeout);
                        client.getallchar();

                        connectok = true;
                        M3UICreate.M3UI_DOGotoGlue();
						ChaID.qwCharID = st_gms_createchar_rst.qwCharID3;
						ChaID.sGuestServerId = ChaID.sServerId;
						GuideData.SaveGuidePoint(1);//开启新手任务

                        M3UIGlue.g_rept("login_ok");
                    }
                    else //dup
                    {
                        // Any failure first calls M3UICreate.M3UI_Set_CreateButton_no_dis, then
                        // shows a message by code; three codes share the invalid-name text and
                        // unknown codes get the generic error.
                        M3UICreate.M3UI_Set_CreateButton_no_dis();

                        if (st_gms_createchar_rst.byRst2 == xd_cmd.GMC_CREATECHAR_RST_DUP)
                        {
                            string str_dup = mb.GetLangByTag("name has been used");
                            M3UIAck.GO_ack(str_dup);
                        }
                        else if (st_gms_createchar_rst.byRst2 == xd_cmd.GMC_CREATECHAR_RST_SENSITIVE)
                        {
                            string _str = mb.GetLangByTag("name is not valid");
                            M3UIAck.GO_ack(_str);
                        }
                        else if (st_gms_createchar_rst.byRst2 == xd_cmd.GMC_CREATECHAR_RST_ARGFAIL)
                        {
                            string str_fail = mb.GetLangByTag("name is not valid");
                            M3UIAck.GO_ack(str_fail);
                        }
                        else if (st_gms_createchar_rst.byRst2 == xd_cmd.GMC_CREATECHAR_RST_WRONGWORD)
                        {
                            string str_fail = mb.GetLangByTag("name is not valid");
                            M3UIAck.GO_ack(str_fail);
                        }
                        else
                        {
                            string str_fail = mb.GetLangByTag("unknown_error");
                            M3UIAck.GO_ack(str_fail);
                        }
                    }
                    break;

                case xd_cmd.GMC_DELETECHAR_RST:
                    stc_gms_deletechar_rst_t st_gms_deletechar_rst
                        = xd_pack.ByteToStruct<stc_gms_deletechar_rst_t>(msg, 0);
                    // The deletion result is only logged.
                    g_print("delete char, " + st_gms_deletechar_rst.byRst2);

                    break;

                case xd_cmd.GMC_GETCHARINFO_RST:
                    stc_gms_getcharinfo_rst_t st_ms_getcharinfo_rst
                        = xd_pack.ByteToStruct<stc_gms_getcharinfo_rst_t>(msg, 0);

                    int offset_CharInfo
                        = xd_gameware.getsize<stc_gms_getcharinfo_rst_t>();

                    // Exactly one character record is decoded after the header, and it replaces
                    // the stored character id and name.
                    CharInfo[] charinfo 
                        = xd_pack.ByteToStructArray<CharInfo>(
                            msg, offset_CharInfo, 1);

                    g_print("qwCharID: " + charinfo[0].qwCharID1
                        + ", szCharName: " + xd_gameware.BytesToStr(charinfo[0].szCharName3));

                    //by pc_raw_cc_log
                    { // only 1 because of about now module
                        ChaID.qwCharID = charinfo[0].qwCharID1;
                        ChaID.szCharName
                            = xd_gameware.BytesToStr(charinfo[0].szCharName3);
                    }

					M3GlueRoot.GLUE_GetGuidePoint();
                    break;

                case xd_cmd.GMC_GETALLCHAR_DONE:
                    g_print("get all char, ok");
                    //char module is done after this cmd
                    //so we can go go go

                    M3CC_RC.Init();

                    break;

                case xd_cmd.GSC_ONLINE_KICK_RST:
					// These handlers receive the raw buffer and decode it themselves.
					OnlineData.AckOnlineKickRst(msg);
                    break;

                case xd_cmd.GPC_DATABASE_CMD_RST:
                    gcmdin.AckCmdIn(msg);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Callback for the quit window shown on a version mismatch.
    /// </summary>
    static void QuitGame()
    {
        Application.Quit();
    }

  
    /// <summary>
    /// Schedules only when the command setting is FuncPer.none, which is also the value used when
    /// none is defined; other settings leave the deadline unchanged. Example: called with 5000 when
    /// m_ticknow is 20000, the deadline becomes 25000, measured from the tick of the last
    /// FixedUpdate.
    /// </summary>
    public static void sette_sendtoken(int t)
    {
        //ui thread
        int nDefineVal = (int)xd_gameware.GetCmndef((int)defineCmndef.k_setSDKUsePer, (int)xd_gameware.FuncPer.none);
        switch (nDefineVal)
        {
            case (int)xd_gameware.FuncPer.none: m_sendtoken = m_ticknow + t; break;
            case (int)xd_gameware.FuncPer.setSDKLogin: break;
            case (int)xd_gameware.FuncPer.over: break;
        }
    }

    /// <summary>
    /// A null token is retried after m_sendtokentimeout. Once a token exists it is uploaded only
    /// when a character id is known, and the deadline is cleared either way, so there is no second
    /// attempt. The bill check runs on every call.
    /// </summary>
    public static void te_sendtoken()
    {
        string s = iap.GetDevToken();
        if (s == null)
        {
            s = "null";
            g_print(login.clienttype + "," + s);
            sette_sendtoken(m_sendtokentimeout);
        }
        else
        {
            g_print(login.clienttype + "," + s);

            if (ChaID.qwCharID > 0)
            {
                client.updatetoken(login.clienttype, s);
            }
            m_sendtoken = 0;
        }

        xd_gameware.CheckBill();
    }

    public static void DumpClear()
    {
    }

    public static void g_print(string s)
    {
        M3Debuger.Log(s);
    }

    public static void Dump()
    {
    }
}
