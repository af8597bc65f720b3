/*
 * Keeps the client's login progress as a static state machine shared with the networking code.
 * setstatus stores the state and picks the per-frame handler that Update invokes; Awake starts it
 * at waitpatcher so a handler exists before the first frame. Entering waittable loads tables,
 * picks a default server id and may initialise the SDK, then moves straight on to waitlogin.
 * startlogin either jumps to working when playing offline or enters waitlogin and connects through
 * net with the host, port and device values held here. Entering working loads the Homeland scene
 * only on the first connection.
 */
using UnityEngine;

using System.Collections.Generic;
public class login : MonoBehaviour
{	
	//----------------------
	// about client status
	//----------------------
	public enum status {
	    waitpatcher,
	    waittable,
	    waitlogin,
	    disconnect,
		working,
	};

	public delegate void tick_pt();

	/// <summary>
	/// Called every frame by Update; setstatus replaces it on each transition, so it must be
	/// assigned before the first Update runs.
	/// </summary>
	public static tick_pt m_tick;
    public static status m_s;

	public static void tick_ignore() { }

	public static void tick_waitlogin() { } // no action now

	public static void tick_working() { }

	public static bool asyncrecv = false;

	public static string m_tag_regex = @"##\|no_va\|##";
	public static string m_tag = @"##|no_va|##";

	/// <summary>
	/// Saved accounts, each array holding the name at index 0 and the password at index 1; net
	/// reads Count and the first entry when the server reports the account as absent, so the list
	/// must be assigned by then.
	/// </summary>
	public static List<string[]> m_acct = null;

    /// <summary>
    /// Cleared on the first entry into working, so later entries only notify the waiting UI instead
    /// of reloading the scene.
    /// </summary>
    public static bool firstconnect = true;


    //offline flag
    public static bool playoffline = false;
    public static bool runinbackground = true;
	
	public static string cliver = "1.0.0";
	/// <summary>
	/// Filled from xd_gameware.GetPhoneType in Start and passed to net.Connect with deviceid.
	/// </summary>
	public static uint devicetype = 0;
	public static string deviceid = string.Empty;
    public static string host = string.Empty;
    public static int port = 0;

    public static string trans_host = string.Empty;
    public static int trans_port = 0;

	public static bool enablelog = false;

	public static int clienttype = 1;
	public static string platform = "google";
	public static string[] portal = new string [] {"www.game-cn.example:45501", "www.game.example:35500"}; //分国服、台服
	
	//http request section
	public static string url = @"/update?clitype=" + clienttype + "&cliver=" + cliver + @"&platform=" + platform;
	public static string urlraw = url; // last request
	

	//by enum
	public static void setstatus(status s)
	{	
		m_s = s;

		// Reset before the switch so any state without its own handler runs the empty one.
		m_tick = tick_ignore;

		switch (s) {
			case status.waitpatcher:
				break;
			case status.waittable:
                mb.init();
                // Zero means no server has been chosen yet, so the best server id from the tables
                // is used.
                if (ChaID.sServerId == 0)
                    ChaID.sServerId = mb.server_goodest_id;
                M3Debuger.Log("table ok");
                int nDefinePer = (int)xd_gameware.GetCmndef((int)defineCmndef.k_setSDKUsePer, 0);

                switch (nDefinePer)//x.cmmdef[82]==1 为 AnySDK 登陆
                {
                    case (int)xd_gameware.FuncPer.none: break;
                    case (int)xd_gameware.FuncPer.setSDKLogin: iap.instance.AnySDK_Init(); break;
                    case (int)xd_gameware.FuncPer.over:break;
                }  

				// Recursive call, so the state never rests at waittable and always ends with the
				// waitlogin handler installed.
				setstatus(status.waitlogin);
				break;
			case status.waitlogin:
				m_tick = tick_waitlogin;
				break;
            case status.disconnect:
			    break;
			case status.working:
				// net
				m_tick = tick_working;

                if(firstconnect)
                {
                    HeroSData.SFistRoll = true;
                    Application.LoadLevel("Homeland");
                    firstconnect = false;
                }
				else
				{
					M3UIWaiting.RC_inWorking();
				}
				break;
		}
	}
	//end_of_status//
	//----------------------


    void Awake()
    {
        setstatus(status.waitpatcher);
    }

    // Use this for initialization
    void Start()
    {
        devicetype = xd_gameware.GetPhoneType();
        if (playoffline)
        {
            mb.init();
        }
		xd_gameware.ReadAcct();
	}

    // Update is called once per frame
    void Update()
    {
        m_tick();
    }

    public static void startlogin()
    {
		M3UI_startlogin();
    }

    static void M3UI_startlogin()
    {
        if (playoffline)
        {
            setstatus(status.working);
            return;
        }

        // The state is set before connecting, so replies handled by net arrive while the status is
        // waitlogin.
        setstatus(status.waitlogin);
        net.Connect(host, port, ChaID.szAcctName, ChaID.szPwd, devicetype, deviceid);
    }

    public static void startlogin_anysdk()
    {
        switch(login.platform){
            case "kuaiyong":
            case "aisi":
            case "tongbutui":
            case "haima":
            case "iapple":
            case "baidu91":
		    case "pp":
			case "itools":
				startlogin_anysdk_safety();
				break;
			case "xy":
				break;

        	default:
        	break;
        }
    }

    static void startlogin_anysdk_safety()
    {
    }


	// appers in table & login//
	public static void RC_netconn()
	{
		// Reached from net when a send is attempted without a connection: shows the localized
		// notice, then the reconnect confirmation.
		string s = mb.GetLangByTag("net try to connect");
		M3UIAck.GO_ack(s);
		
		net.DumpClear();

		M3UIConfirm.M3UC_netconn();
	}

	// end_of_table_login //
}
