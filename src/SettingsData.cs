/*
 * Keeps on/off settings in PlayerPrefs and sends and handles server requests for binding an email,
 * changing the password and toggling push notifications. Each request method registers its command
 * byte with M3UIWaiting before sending. The Ack methods read a reply struct after the first byte
 * of data. On success, the bind and password replies call a static callback, which is cleared
 * after any reply. Callers therefore set the callback before each request.
 */
using System;
using UnityEngine;

public class SettingsData : MonoBehaviour
{
    public delegate void F_AckBindAccountRst();
    public delegate void F_AckRepassAccountRst();

    public const string k_GLUE_MUSIC = "settings:music";
    public const string k_GLUE_EFFECT = "settings:effect";
    public const string k_GLUE_FLEET_ARRIVE = "settings:fleet_arrive";
    public const string k_GLUE_PROTOCOL = "settings:protocol";
    public const string k_GLUE_CAPTIVE = "settings:captive";
    public const string k_GLUE_DECK = "settings:deck";
    /// <summary>
    /// Called once per successful reply. Both fields are reset to null after every reply, success
    /// or not.
    /// </summary>
    public static F_AckBindAccountRst onAckBindAccountRst = null;
    public static F_AckRepassAccountRst onAckRepassAccountRst = null;

    /// <summary>
    /// A key that was never saved reads as 1, so these settings count as on until turned off.
    /// </summary>
    public static int GetSettingsOpen(string key)
    {
        return PlayerPrefs.GetInt(key, 1);
    }

    public static void SaveSettingsOpen(string key, int n)
    {
        PlayerPrefs.SetInt(key, n);
    }

    public static int GetFleetArriveOpen()
    {
        // The key has the current account name appended, so each account on the device keeps its
        // own value. The default is 1.
        string account_name = string.Format("settings:fleet_arrive:{0}",ChaID.szAcctName);
        return PlayerPrefs.GetInt(account_name, 1);
    }

    public static void SaveFleetArriveOpen(int n)
    {
        string account_name = string.Format("settings:fleet_arrive:{0}",ChaID.szAcctName);
        PlayerPrefs.SetInt(account_name, n);
    }

    /// <summary>
    /// These three keys default to 0, so they are off until saved as on.
    /// </summary>
    public static int GetCaptiveHeroOpen()
    {
        return PlayerPrefs.GetInt(k_GLUE_CAPTIVE, 0);
    }

    public static int GetDeckDestroyOpen()
    {
        return PlayerPrefs.GetInt(k_GLUE_DECK, 0);
    }

    public static int GetProtocolOpen()
    {
        return PlayerPrefs.GetInt(k_GLUE_PROTOCOL, 0);
    }

    public static void SaveProtocolOpen(int n)
    {
        PlayerPrefs.SetInt(k_GLUE_PROTOCOL, n);
    }






    /// <summary>
    /// Packet: a fixed struct (command 124, 32-byte password field, mail length byte), followed
    /// directly by the raw mail bytes.
    /// </summary>
    public static void ReqBindAccount(string szMail, string szPwd)
    {
        cts_char_bindmail_t cts = default(cts_char_bindmail_t);
        cts.byCmd1 = 124;

        int nSize = 32;
        cts.szPass3 = new byte[nSize];
        byte[] pwd_bytes = xd_gameware.SafeStrToBytes(szPwd);
        // A password longer than 32 bytes is cut to 32. A shorter one leaves the rest of the fresh
        // array at zero: a 10-byte password fills 10 bytes and leaves 22 zero.
        nSize = Mathf.Min(pwd_bytes.Length, nSize);
        Array.Copy(pwd_bytes, 0, cts.szPass3, 0, nSize);

        byte[] mail_bytes = xd_gameware.SafeStrToBytes(szMail);
        int nMailSize = mail_bytes.Length;
        cts.bySize4 = (byte)nMailSize;

        byte[] cts_struct_bytes = xd_pack.StructToByte(cts);
        // For example, a struct of N bytes and a 12-byte mail give a buffer of N+12, with the mail
        // starting at offset N.
        byte[] cts_bytes = new byte[cts_struct_bytes.Length + nMailSize];
        int nOffset = 0;

        Array.Copy(cts_struct_bytes, 0, cts_bytes, 0, cts_struct_bytes.Length);
        nOffset += cts_struct_bytes.Length;

        Array.Copy(mail_bytes, 0, cts_bytes, nOffset, nMailSize);

        // The command is registered before sending, so the waiting UI tracks the reply.
        M3UIWaiting.AddWaitingCmd(cts.byCmd1);

        net.Send(ref cts_bytes);
    }




    public static void AckBindAccountRst(byte[] data)
    {
        // Parsing starts one byte into data, skipping its leading byte.
        stc_char_bindmail_rst_t stc = xd_pack.ByteToStruct<stc_char_bindmail_rst_t>(data, sizeof(byte));

        // A result of 0 runs the callback. -2 and -3 each show their own localized message, and
        // any other code shows the generic error.
        if (stc.byRst2 == 0)
        {
            if (null != onAckBindAccountRst)
                onAckBindAccountRst();
        }
        else if (stc.byRst2 == -2)
        {
            string str = mb.GetLangByTag("invalid email");
            M3UIAck.GO_ack(str);
        }
        else if (stc.byRst2 == -3)
        {
            string str = mb.GetLangByTag("account is have");
            M3UIAck.GO_ack(str);
        }
        else
        {
            string str = mb.GetLangByTag("unknown_error");
            M3UIAck.GO_ack(str);
        }

        onAckBindAccountRst = null;

        M3Debuger.Log("stc_char_bindmail_rst_t:{0}", GCBetter.X_SByteToString(stc.byRst2));
    }




    /// <summary>
    /// Command 128. Both passwords are cut to or zero-padded to 32 bytes, as in ReqBindAccount. The
    /// struct is sent alone, with nothing appended.
    /// </summary>
    public static void ReqRepassAccout(string szOldPwd, string szNewPwd)
    {
        cts_char_repass_t cts;
        cts.byCmd1 = 128;

        int nSize = 32;
        cts.szOldPass3 = new byte[nSize];
        cts.szNewPass5 = new byte[nSize];
        byte[] old_pass_bytes = xd_gameware.SafeStrToBytes(szOldPwd);
        int nOldSize = Mathf.Min(old_pass_bytes.Length, nSize);
        Array.Copy(old_pass_bytes, 0, cts.szOldPass3, 0, nOldSize);

        byte[] new_pass_bytes = xd_gameware.SafeStrToBytes(szNewPwd);
        int nNewSize = Mathf.Min(new_pass_bytes.Length, nSize);
        Array.Copy(new_pass_bytes, 0, cts.szNewPass5, 0, nNewSize);

        M3UIWaiting.AddWaitingCmd(cts.byCmd1);

        net.Send<cts_char_repass_t>(cts);
    }


    public static void AckRepassAccountRst(byte[] data)
    {
        stc_char_repass_rst_t stc = xd_pack.ByteToStruct<stc_char_repass_rst_t>(data, sizeof(byte));

        // A result of 0 runs the callback. -2 and -1 each show a localized message. Every result
        // is logged below.
        if (stc.byRst2 == 0)
        {
            if (null != onAckRepassAccountRst)
                onAckRepassAccountRst();
        }
        else if (stc.byRst2 == -2)
        {
            string str = mb.GetLangByTag("cpAsSameAs");
            M3UIAck.GO_ack(str);
        }
        else if (stc.byRst2 == -1)
        {
            string str = mb.GetLangByTag("old password is wrong");
            M3UIAck.GO_ack(str);
        }

        onAckRepassAccountRst = null;

        M3Debuger.Log("stc_char_repass_rst_t:{0}", GCBetter.X_SByteToString(stc.byRst2));
    }


    public static void ReqApns(int byType,int byOpen)
    {
        cts_char_apns_t cts;
        cts.byCmd1 = 137;
        // Both ints are cast to byte, so only their low 8 bits are sent.
        cts.byType2 = (byte)byType;		//1.制造 2.战斗 3.神将碎片
        cts.byOpen3 = (byte)byOpen;		//0.关闭 1.打开

        M3UIWaiting.AddWaitingCmd(cts.byCmd1);
        net.Send<cts_char_apns_t>(cts);
    }


    public static void AckApnsProduceRst(byte[] data)
    {
        stc_char_apns_rst_t stc = xd_pack.ByteToStruct<stc_char_apns_rst_t>(data, sizeof(byte));

        // On success, byType3 picks which ChaID.sData field takes byOpen4: 1 sets byApnsMade102, 2
        // sets byApnsCombat103 and 3 sets byGift116. Other types and failed results change
        // nothing, but the result is still logged.
        if(stc.byRst2 == 0)
        {
            if (stc.byType3 == 1)
            {
                ChaID.sData.byApnsMade102 = stc.byOpen4;
            }
            else if (stc.byType3 == 2)
            {
                ChaID.sData.byApnsCombat103 = stc.byOpen4;
            }
            else if (stc.byType3 == 3)
            {
                ChaID.sData.byGift116 = stc.byOpen4;
            }
        }

        M3Debuger.Log("stc_char_anps_rst_t:{0}", GCBetter.X_SByteToString(stc.byRst2));
    }

  



}
