/*
 * Runs the client side of a staged login over one TCP link through xd_tcp. The client connects to
 * a GPS server, trades a hello and a challenge-response, and picks a world. It then moves to a
 * CAAFS server for queueing and finally to a CLS server for play. For each status, setstatus
 * rebinds ten handler delegates, so tick's dispatch by first byte reaches only handlers valid in
 * that stage. Handlers change the status, send replies and queue messages in m_msgqueue, which the
 * caller drains with dealmsg. tick must be called repeatedly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class xd_client
{
    /// <summary>
    /// Every delegate is first reset to handlemsg_ignore and only then are the ones for s bound, so
    /// a handler from an earlier stage never fires later. For example, byte 0x35 reaches
    /// handlemsg_gpsgotoworld in stayingps but handlemsg_clsgotoworld in working. In nothing and
    /// disconnect, all delegates ignore.
    /// </summary>
    void setstatus(xd_client.status s)
    {
        this.m_s = s;
        this.m_handlemsg_connect = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_waitforhello = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_gpscr = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_gpslogin = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_queueinfo = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_clsinfo = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_getallworld = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_gotoworld = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        this.m_handlemsg_working = new xd_client.handlemsg_pt(this.handlemsg_ignore);
        switch (s)
        {
            case xd_client.status.nothing:
                break;
            case xd_client.status.connectinggps:
                this.m_handlemsg_connect = new xd_client.handlemsg_pt(this.handlemsg_gpsconnect);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_gpsdisconnect);
                break;
            case xd_client.status.waitforgpshello:
                this.m_handlemsg_waitforhello = new xd_client.handlemsg_pt(this.handlemsg_waitforgpshello);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_gpsdisconnect);
                break;
            case xd_client.status.crtogps:
                this.m_handlemsg_gpscr = new xd_client.handlemsg_pt(this.handlemsg_gpscr);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_gpsdisconnect);
                break;
            case xd_client.status.waitforgpslogin:
                this.m_handlemsg_gpslogin = new xd_client.handlemsg_pt(this.handlemsg_gpslogin);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_gpsdisconnect);
                break;
            case xd_client.status.stayingps:
                this.m_handlemsg_getallworld = new xd_client.handlemsg_pt(this.handlemsg_gpsgetallworld);
                this.m_handlemsg_gotoworld = new xd_client.handlemsg_pt(this.handlemsg_gpsgotoworld);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_gpsdisconnect);
                break;
            // The leave states bind only disconnect. Its handler opens the next connection, so
            // dropping the old link is what moves the client to the next server.
            case xd_client.status.leavefromgps:
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_leavegpstocaafs);
                break;
            case xd_client.status.connectingcaafs:
                this.m_handlemsg_connect = new xd_client.handlemsg_pt(this.handlemsg_caafsconnect);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_caafsdisconnect);
                break;
            case xd_client.status.waitforcaafshello:
                this.m_handlemsg_waitforhello = new xd_client.handlemsg_pt(this.handlemsg_waitforcaafshello);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_caafsdisconnect);
                break;
            case xd_client.status.stayincaafs:
                this.m_handlemsg_queueinfo = new xd_client.handlemsg_pt(this.handlemsg_caafsqueueinfo);
                this.m_handlemsg_clsinfo = new xd_client.handlemsg_pt(this.handlemsg_caafsclsinfo);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_caafsdisconnect);
                break;
            case xd_client.status.leavefromcaafs:
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_leavecaafstocls);
                break;
            case xd_client.status.connectingcls:
                this.m_handlemsg_connect = new xd_client.handlemsg_pt(this.handlemsg_clsconnect);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_clsdisconnect);
                break;
            case xd_client.status.waitforclshello:
                this.m_handlemsg_waitforhello = new xd_client.handlemsg_pt(this.handlemsg_waitforclshello);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_clsdisconnect);
                break;
            case xd_client.status.working:
                this.m_handlemsg_getallworld = new xd_client.handlemsg_pt(this.handlemsg_clsgetallworld);
                this.m_handlemsg_gotoworld = new xd_client.handlemsg_pt(this.handlemsg_clsgotoworld);
                this.m_handlemsg_working = new xd_client.handlemsg_pt(this.handlemsg_working);
                this.m_handlemsg_disconnect = new xd_client.handlemsg_pt(this.handlemsg_clsdisconnect);
                break;
            case xd_client.status.disconnect:
                break;
        }
    }

    /// <summary>
    /// Sets the status to nothing, which connect requires. The delegates stay unassigned until
    /// connect calls setstatus.
    /// </summary>
    public void init()
    {
        this.m_s = xd_client.status.nothing;
        xd_tcp.init();
        this.m_onlyip = false;
    }

    public void onlyip()
    {
        this.m_onlyip = true;
    }

    public void connect(string szHost, int nPort, string szAcctname, string szPassword, uint nDevice, string szDeviceID)
    {
        // The call is ignored unless the client is idle or already disconnected, so calling it
        // again mid-handshake does nothing.
        if ((xd_client.status.nothing != this.m_s) && (xd_client.status.disconnect != this.m_s))
        {
            return;
        }
        this.m_acctname = szAcctname;
        // Only the MD5 digest of the password is kept, inside the challenge-response object that
        // later answers the GPS hello.
        xd_md5 md5 = new xd_md5();
        byte[] passwordBytes = xd_gameware.StrToBytes(szPassword);
        byte[] passwordDigest = md5.digest(ref passwordBytes);
        this.m_cr = new xd_challengeresponse_md5(ref passwordDigest);
        this.m_device = nDevice;
        this.m_deviceid = szDeviceID;
        // The status is set before connecting so that the connect event seen in tick reaches
        // handlemsg_gpsconnect.
        this.setstatus(xd_client.status.connectinggps);
        this.m_ip = szHost;
        // login.asyncrecv chooses a blocking or an asynchronous connect. The same switch appears
        // at each server hop.
        if (!login.asyncrecv)
        {
            xd_tcp.connect(this.m_ip, nPort, false);
        }
        else
        {
            xd_tcp.connect_async(this.m_ip, nPort, false);
        }
    }

    public void disconnect()
    {
        xd_tcp.disconnect();
        // Only in synchronous mode is the disconnect handler called directly here. Otherwise it
        // runs when tick gets event 2 from xd_tcp.dealcmd.
        if (!login.asyncrecv && (this.m_handlemsg_disconnect != null))
        {
            this.m_handlemsg_disconnect();
        }
    }

    public void close()
    {
        xd_tcp.close();
    }

    public void getallworld()
    {
        cts_gps_getallworld_t obj = new cts_gps_getallworld_t
        {
            byCmd1 = 0x22
        };
        byte[] buf = xd_pack.StructToByte<cts_gps_getallworld_t>(obj);
        // On GPS the request is sent raw. While working it goes through send's two-byte prefix. In
        // any other state it is built and then dropped.
        if (this.m_s == xd_client.status.stayingps)
        {
            xd_tcp.send(ref buf);
        }
        else if (this.m_s == xd_client.status.working)
        {
            this.send(ref buf);
        }
    }

    public void gotoworld(byte byMode, byte byWorldID, byte byPortalID)
    {
        // The mode, world and portal IDs travel with command 0x23. The reply is handled by
        // whichever gotoworld delegate is bound at that time.
        cts_gps_gotoworld_t obj = new cts_gps_gotoworld_t
        {
            byCmd1 = 0x23,
            byWorldID2 = byWorldID,
            byPortalID3 = byPortalID,
            byMode4 = byMode
        };
        byte[] buf = xd_pack.StructToByte<cts_gps_gotoworld_t>(obj);
        if (this.m_s == xd_client.status.stayingps)
        {
            xd_tcp.send(ref buf);
        }
        else if (this.m_s == xd_client.status.working)
        {
            this.send(ref buf);
        }
    }

    public void createchar(string szCharName, byte byIcon)
    {
        // Character commands go out only while working. Command bytes are 11 to create, 12 to
        // delete and 13 to list, all sent through send.
        if (this.m_s != xd_client.status.working)
        {
            return;
        }
        cts_gms_createchar_t t;
        t = new cts_gms_createchar_t();
        t.byCmd1 = 11;
        t.szCharName3 = xd_gameware.StrToBytes(szCharName);
        t.byIcon4 = byIcon;
        this.send<cts_gms_createchar_t>(t);
    }

    public void deletechar(ulong qwCharID)
    {
        if (this.m_s != xd_client.status.working)
        {
            return;
        }
        cts_gms_deletechar_t t;
        t = new cts_gms_deletechar_t();
        t.byCmd1 = 12;
        t.qwCharID2 = qwCharID;
        this.send<cts_gms_deletechar_t>(t);
    }

    public void updatetoken(int clienttype, string token)
    {
        if (this.m_s != xd_client.status.working)
        {
            return;
        }
        cts_char_updatetoken_t t = new cts_char_updatetoken_t();
        t.byCmd1 = 0x7b;
        t.nClientType2 = clienttype;
        byte[] bytes = xd_gameware.StrToBytes(token);
        // The cast keeps only the low 8 bits of the length, and exactly that many token bytes are
        // appended after the struct.
        t.bySize3 = (byte)bytes.Length;
        byte[] sourceArray = xd_pack.StructToByte<cts_char_updatetoken_t>(t);
        byte[] destinationArray = new byte[sourceArray.Length + t.bySize3];
        Array.Copy(sourceArray, 0, destinationArray, 0, sourceArray.Length);
        Array.Copy(bytes, 0, destinationArray, sourceArray.Length, t.bySize3);
        // Unlike the character commands, this goes through sendlogic, so it gets the three-byte
        // prefix and the guest filter.
        this.sendlogic(ref destinationArray);
    }

    public void getallchar()
    {
        if (this.m_s != xd_client.status.working)
        {
            return;
        }
        cts_gms_getallchar_t t;
        t = new cts_gms_getallchar_t();
        t.byCmd1 = 13;
        this.send<cts_gms_getallchar_t>(t);
    }

    /// <summary>
    /// The struct is serialized only while working, so no work is done in other states.
    /// </summary>
    public void sendlogic<T>(T obj)
    {
        if (this.m_s == xd_client.status.working)
        {
            byte[] buf = xd_pack.StructToByte<T>(obj);
            this.sendlogic(ref buf);
        }
    }

    /// <summary>
    /// Adds the prefix 6, 30, 17 before the payload, so a 5-byte payload goes out as 8 bytes.
    /// buf[0] is the command byte checked by send4guest, so buf must not be empty. Filtered
    /// commands, and anything sent outside working, are dropped without notice.
    /// </summary>
    public void sendlogic(ref byte[] buf)
    {
        if (this.m_s == xd_client.status.working)
        {
            if (!send4guest(buf[0]))
            {
                return;
            }
            byte[] destinationArray = new byte[buf.Length + 3];
            destinationArray[0] = 6;
            destinationArray[1] = 30;
            destinationArray[2] = 17;
            Array.Copy(buf, 0, destinationArray, 3, buf.Length);
            xd_tcp.send(ref destinationArray);
        }
    }

    //guest区别
    static bool send4guest(byte c)
    {
        // Mode 1 allows every command. Mode 2 allows only the seven listed command bytes, and any
        // other mode allows none.
        if (net.m_mode == 1)
            return true;
        else if (net.m_mode == 2)
        {
            if(c == 150 || //CMD_TV_GETLIST
               c == 21 || //GMS_CMD_ENTERWORLD
               c == 113 || //GMS_CMD_GETALLCRED
               c == 141 || //GMS_CMD_CHARINFO
               c == 125 || //GMS_CMD_GETGUIDEINFO
               c == 155 || //GMS_CMD_READ_MAIL
               c == 149 //GMS_CMD_GET_MAILDETAIL
               ) {
                return true;
            }
            return false;
        }
        else{
            return false;
        }
    }

    /// <summary>
    /// First drains connection events from xd_tcp.dealcmd (1 connect, 2 disconnect), then every
    /// received message. Both loops read into m_recvbuf, which the bound handler parses from offset
    /// 0.
    /// </summary>
    public void tick()
    {
        xd_tcp.tick();
        while (xd_tcp.dealcmd(ref this.m_recvbuf) > 0)
        {
            switch (this.m_recvbuf[0])
            {
                case 1:
                    this.m_handlemsg_connect();
                    break;

                case 2:
                    this.m_handlemsg_disconnect();
                    break;
            }
        }
        while (xd_tcp.recv(ref this.m_recvbuf) > 0)
        {
            // Several bytes share one delegate, e.g. 1, 5 and 50 all call the hello handler, and
            // the status decides which one actually runs. Bytes not listed are dropped.
            switch (this.m_recvbuf[0])
            {
                case 1:
                case 5:
                case 50:
                    this.m_handlemsg_waitforhello();
                    break;

                case 20:
                case 0x35:
                    this.m_handlemsg_gotoworld();
                    break;

                case 0x33:
                    this.m_handlemsg_gpscr();
                    break;

                case 0x36:
                    this.m_handlemsg_gpslogin();
                    break;

                case 0x34:
                    this.m_handlemsg_getallworld();
                    break;

                case 2:
                    this.m_handlemsg_clsinfo();
                    break;

                case 3:
                    this.m_handlemsg_queueinfo();
                    break;

                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 0x13:
                case 0x15:
                case 0x16:
                    this.m_handlemsg_working();
                    break;
            }
        }
    }

    /// <summary>
    /// Hands the oldest queued message to the caller through buf and returns 1. When the queue is
    /// empty it returns 0 and leaves buf unchanged, so callers loop until 0.
    /// </summary>
    public int dealmsg(ref byte[] buf)
    {
        int count = this.m_msgqueue.Count;
        if (count == 0)
        {
            return 0;
        }
        buf = this.m_msgqueue.Dequeue();
        return 1;
    }

    public void send<T>(T obj)
    {
        byte[] buf = xd_pack.StructToByte<T>(obj);
        this.send(ref buf);
    }

    /// <summary>
    /// Adds the prefix 6, 30 before the payload, so a 4-byte struct goes out as 6 bytes.
    /// </summary>
    public void send(ref byte[] buf)
    {
        byte[] destinationArray = new byte[buf.Length + 2];
        destinationArray[0] = 6;
        destinationArray[1] = 30;
        Array.Copy(buf, 0, destinationArray, 2, buf.Length);
        xd_tcp.send(ref destinationArray);
    }

    /// <summary>
    /// Both forwarded server replies and messages built by the handlers reach the caller through
    /// this queue.
    /// </summary>
    private void pushmsg(ref byte[] msg)
    {
        this.m_msgqueue.Enqueue(msg);
    }

    private void pushmsg<T>(T t)
    {
        byte[] msg = xd_pack.StructToByte<T>(t);
        this.pushmsg(ref msg);
    }

    void handlemsg_ignore()
    {
    }

    /// <summary>
    /// Moves to waitforgpshello and sends hello 0x20 with the device number. The device ID bytes
    /// follow the struct, and bySize3 gives their count.
    /// </summary>
    void handlemsg_gpsconnect()
    {
        this.setstatus(xd_client.status.waitforgpshello);
        cts_gps_hello_t t;
        t = new cts_gps_hello_t();
        t.byCmd1 = 0x20;
        t.nDevice2 = this.m_device;
        byte[] bytes = xd_gameware.StrToBytes(this.m_deviceid);
        t.bySize3 = (byte)bytes.Length;
        byte[] sourceArray = xd_pack.StructToByte<cts_gps_hello_t>(t);
        byte[] destinationArray = new byte[sourceArray.Length + t.bySize3];
        Array.Copy(sourceArray, 0, destinationArray, 0, sourceArray.Length);
        Array.Copy(bytes, 0, destinationArray, sourceArray.Length, t.bySize3);
        xd_tcp.send(ref destinationArray);
    }

    /// <summary>
    /// A drop at any GPS stage ends the session: the status becomes disconnect and the caller gets
    /// command 250 with byRst2 0. The CAAFS and CLS versions differ only in byRst2 (1 and 2), which
    /// tells the caller which stage was lost.
    /// </summary>
    void handlemsg_gpsdisconnect()
    {
        this.setstatus(xd_client.status.disconnect);
        stc_disconnect_t t;
        t = new stc_disconnect_t();
        t.byCmd1 = 250;
        t.byRst2 = 0;
        this.pushmsg<stc_disconnect_t>(t);
    }

    /// <summary>
    /// Runs when the GPS link closes after a world was chosen. It connects to the address saved by
    /// the gotoworld handler and tells the caller with command 0xfb, byRst2 0.
    /// </summary>
    void handlemsg_leavegpstocaafs()
    {
        this.setstatus(xd_client.status.connectingcaafs);
        if (!login.asyncrecv)
        {
            xd_tcp.connect(this.m_ip, this.m_port, false);
        }
        else
        {
            xd_tcp.connect_async(this.m_ip, this.m_port, false);
        }
        M3Debuger.Log("caafs ip:{0}, port:{1} ", new object[] { this.m_ip, GCBetter.X_IntToString(this.m_port) });
        stc_gotoworld_t t;
        t = new stc_gotoworld_t();
        t.byCmd1 = 0xfb;
        t.byRst2 = 0;
        this.pushmsg<stc_gotoworld_t>(t);
    }

    /// <summary>
    /// Sends hello command 2 with the 32 bytes of hello data received from the previous server.
    /// </summary>
    void handlemsg_caafsconnect()
    {
        this.setstatus(xd_client.status.waitforcaafshello);
        cts_caafs_hello_t t;
        t = new cts_caafs_hello_t();
        t.byCmd1 = 2;
        t.szHello3 = new byte[0x20];
        Array.Copy(this.m_hellodata, 0, t.szHello3, 0, 0x20);
        xd_tcp.send<cts_caafs_hello_t>(t);
    }

    void handlemsg_caafsdisconnect()
    {
        this.setstatus(xd_client.status.disconnect);
        stc_disconnect_t t;
        t = new stc_disconnect_t();
        t.byCmd1 = 250;
        t.byRst2 = 1;
        this.pushmsg<stc_disconnect_t>(t);
    }

    void handlemsg_leavecaafstocls()
    {
        // Connects to the CLS address and port saved by handlemsg_caafsclsinfo.
        this.setstatus(xd_client.status.connectingcls);
        M3Debuger.Log("cls ip:{0}, port:{1} ", new object[] { this.m_ip, GCBetter.X_IntToString(this.m_port) });
        if (!login.asyncrecv)
        {
            xd_tcp.connect(this.m_ip, this.m_port, false);
        }
        else
        {
            xd_tcp.connect_async(this.m_ip, this.m_port, false);
        }
    }

    void handlemsg_clsconnect()
    {
        // Sends hello command 5 with the client ID and hello data taken from the CAAFS cls info.
        this.setstatus(xd_client.status.waitforclshello);
        cts_cls_hello_t t;
        t = new cts_cls_hello_t();
        t.byCmd1 = 5;
        t.nClientID2 = this.m_clientid;
        t.szHello4 = new byte[0x20];
        Array.Copy(this.m_hellodata, 0, t.szHello4, 0, 0x20);
        xd_tcp.send<cts_cls_hello_t>(t);
    }

    void handlemsg_clsdisconnect()
    {
        this.setstatus(xd_client.status.disconnect);
        stc_disconnect_t t;
        t = new stc_disconnect_t();
        t.byCmd1 = 250;
        t.byRst2 = 2;
        this.pushmsg<stc_disconnect_t>(t);
    }

    /// <summary>
    /// Answers the server's random challenge with command 0x21. It sends the account name, ended
    /// with a zero byte by StrAdd0, and m_cr's digest of szRand3. The hello is also passed to the
    /// caller before the status moves to crtogps.
    /// </summary>
    void handlemsg_waitforgpshello()
    {
        stc_gps_hello_rst_t hello = xd_pack.ByteToStruct<stc_gps_hello_rst_t>(this.m_recvbuf, 0);
        cts_gps_cr_t t = new cts_gps_cr_t();
        t.byCmd1 = 0x21;
        t.szAcctName3 = xd_gameware.StrToBytes(this.m_acctname);
        xd_gameware.StrAdd0(t.szAcctName3);
        t.szDigest5 = this.m_cr.digest(ref hello.szRand3);
        xd_tcp.send<cts_gps_cr_t>(t);
        this.pushmsg(ref this.m_recvbuf);
        this.setstatus(xd_client.status.crtogps);
    }

    void handlemsg_waitforcaafshello()
    {
        stc_caafs_hello_rst_t hello = xd_pack.ByteToStruct<stc_caafs_hello_rst_t>(this.m_recvbuf, 0);
        // Only a zero byRst2 goes on. The caller then gets a built queue-info message (command 3)
        // and the client waits in stayincaafs. Any other result leaves the status unchanged.
        if (hello.byRst2 == 0)
        {
            stc_caafs_queueinfo_t t;
            t = new stc_caafs_queueinfo_t();
            t.byCmd1 = 3;
            t.byQueueID2 = hello.byQueueID3;
            t.nQueueSize3 = hello.nQueueSize4;
            this.pushmsg<stc_caafs_queueinfo_t>(t);
            this.setstatus(xd_client.status.stayincaafs);
        }
    }

    void handlemsg_waitforclshello()
    {
        // On success it reports entry with command 251, byRst2 1, and switches to working. This
        // enables sendlogic and the character commands.
        if (xd_pack.ByteToStruct<stc_cls_hello_rst_t>(this.m_recvbuf, 0).byRst2 == 0)
        {
            stc_gotoworld_t t;
            t = new stc_gotoworld_t();
            t.byCmd1 = 251;
            t.byRst2 = 1;
            this.pushmsg<stc_gotoworld_t>(t);
            this.setstatus(xd_client.status.working);
        }
    }

    /// <summary>
    /// Forwards the challenge-response reply and waits for the login result.
    /// </summary>
    void handlemsg_gpscr()
    {
        this.pushmsg(ref this.m_recvbuf);
        this.setstatus(xd_client.status.waitforgpslogin);
    }

    /// <summary>
    /// Forwards the login result. From stayingps the caller can list worlds or pick one.
    /// </summary>
    void handlemsg_gpslogin()
    {
        this.pushmsg(ref this.m_recvbuf);
        this.setstatus(xd_client.status.stayingps);
    }

    void handlemsg_caafsqueueinfo()
    {
        this.pushmsg(ref this.m_recvbuf);
    }

    void handlemsg_caafsclsinfo()
    {
        // Saves the client ID, the CLS address, the port (converted from network byte order by
        // NToH) and the hello data. It then enters leavefromcaafs and drops the link, and that
        // disconnect handler opens the CLS connection.
        stc_caafs_clsinfo_t clsinfo = xd_pack.ByteToStruct<stc_caafs_clsinfo_t>(this.m_recvbuf, 0);
        this.m_clientid = clsinfo.nClientID2;
        this.m_ip = xd_gameware.BytesToStr(clsinfo.szIP4);
        this.m_port = xd_gameware.NToH(clsinfo.wPort5);
        Array.Copy(clsinfo.szHello7, 0, this.m_hellodata, 0, this.m_hellodata.Length);
        this.setstatus(xd_client.status.leavefromcaafs);
        this.disconnect();
    }

    void handlemsg_gpsgetallworld()
    {
        this.pushmsg(ref this.m_recvbuf);
    }

    void handlemsg_gpsgotoworld()
    {
        // Saves the target address and hello data the same way, then leaves GPS. The CAAFS
        // connection is opened by handlemsg_leavegpstocaafs.
        stc_gps_gotoworld_rst_t gotoworld = xd_pack.ByteToStruct<stc_gps_gotoworld_rst_t>(this.m_recvbuf, 0);
        this.m_ip = xd_gameware.BytesToStr(gotoworld.szIP3);
        this.m_port = xd_gameware.NToH(gotoworld.wPort4);
        Array.Copy(gotoworld.szHello6, 0, this.m_hellodata, 0, this.m_hellodata.Length);
        this.setstatus(xd_client.status.leavefromgps);
        this.disconnect();
    }

    void handlemsg_clsgetallworld()
    {
        this.pushmsg(ref this.m_recvbuf);
    }

    void handlemsg_clsgotoworld()
    {
        stc_gps_gotoworld_rst_t gotoworld = xd_pack.ByteToStruct<stc_gps_gotoworld_rst_t>(this.m_recvbuf, 0);
        // An IP whose first byte is 0 means there is no server to move to. The caller instead gets
        // a built login result: command 10, byRst2 8, followed by 16 zero bytes.
        if (gotoworld.szIP3[0] == 0)
        {
            stc_gms_login_rst_t t2;
            t2 = new stc_gms_login_rst_t();
            t2.byCmd1 = 10;
            t2.byRst2 = 8;
            t2.szVersion5 = new byte[0];
            byte[] sourceArray = xd_pack.StructToByte<stc_gms_login_rst_t>(t2);
            byte[] destinationArray = new byte[sourceArray.Length + 0x10];
            Array.Copy(sourceArray, 0, destinationArray, 0, sourceArray.Length);
            this.pushmsg(ref destinationArray);
        }
        else
        {
            this.m_ip = xd_gameware.BytesToStr(gotoworld.szIP3);
            this.m_port = xd_gameware.NToH(gotoworld.wPort4);
            Array.Copy(gotoworld.szHello6, 0, this.m_hellodata, 0, this.m_hellodata.Length);
            // A real address sends a working client back through leavefromgps, reusing the same
            // CAAFS and CLS route as a fresh login.
            this.setstatus(xd_client.status.leavefromgps);
            this.disconnect();
        }
    }

    /// <summary>
    /// Every gameplay reply with a listed command byte is passed to the caller unchanged.
    /// </summary>
    void handlemsg_working()
    {
        this.pushmsg(ref this.m_recvbuf);
    }

    /// <summary>
    /// One slot per kind of incoming event, all reassigned by setstatus. Until connect runs they
    /// are null.
    /// </summary>
    xd_client.handlemsg_pt m_handlemsg_connect;
    xd_client.handlemsg_pt m_handlemsg_disconnect;
    xd_client.handlemsg_pt m_handlemsg_gpscr;
    xd_client.handlemsg_pt m_handlemsg_gpslogin;
    xd_client.handlemsg_pt m_handlemsg_clsinfo;
    xd_client.handlemsg_pt m_handlemsg_queueinfo;
    xd_client.handlemsg_pt m_handlemsg_waitforhello;
    xd_client.handlemsg_pt m_handlemsg_getallworld;
    xd_client.handlemsg_pt m_handlemsg_gotoworld;
    xd_client.handlemsg_pt m_handlemsg_working;

    private status m_s = xd_client.status.nothing;
    private string m_acctname;
    private xd_challengeresponse_md5 m_cr;
    private string m_ip;
    private int m_port;
    /// <summary>
    /// The receive buffer for both loops in tick. Each new message overwrites the previous one.
    /// </summary>
    private byte[] m_recvbuf = new byte[0x19000];
    /// <summary>
    /// Public so callers may inspect it directly, though dealmsg is the usual way to drain it.
    /// </summary>
    public Queue<byte[]> m_msgqueue = new Queue<byte[]>();
    private int m_clientid;
    private bool m_onlyip = false;
    /// <summary>
    /// 32 bytes copied from a gotoworld or cls info reply and echoed in the next hello.
    /// </summary>
    private byte[] m_hellodata = new byte[0x20];
    private uint m_device;
    private string m_deviceid;

    private delegate void handlemsg_pt();

    /// <summary>
    /// Listed in the order the login path moves through them.
    /// </summary>
    private enum status
    {
        nothing,
        connectinggps,
        waitforgpshello,
        crtogps,
        waitforgpslogin,
        stayingps,
        leavefromgps,
        connectingcaafs,
        waitforcaafshello,
        stayincaafs,
        leavefromcaafs,
        connectingcls,
        waitforclshello,
        working,//13
        disconnect,
        maxnum
    }
}
