using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's helpers around the engine: time and its texts, the cache folder and the files in
/// it (account files), text and bytes, the config table (cmndef), prices that hang on time, and
/// the calls that go out to the phone through iap.
/// </summary>
public class xd_gameware
{
	/// <summary>
	/// What config entry defineCmndef.k_setSDKUsePer says about the phone SDK's login.
	/// </summary>
	public enum FuncPer
	{
		none = 0,			//!< the game's own login
		setSDKLogin = 1,	//!< the SDK logs in (AnySDK_Init at table time)
		over = 2,
	}

	//! The account history file: login.m_acct, newest first.
	const string k_acctfile = "user/acct.txt";

	//! Seconds the device clock is ahead of GMT+8 (the server's zone), set by GetTimeZoneDiffFromGMT8.
	static int s_tzdiff = 0;
	static bool s_tzdiff_set = false;

	#region 时间
	/// <summary>
	/// Now, in seconds since 1970-01-01 UTC. End times of timers are kept in the same seconds
	/// (now + the timeout the server sends), and so are the times in mails and logs.
	/// </summary>
	public static int GetCurTime()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// Seconds the device's zone is ahead of GMT+8, the server's zone (negative when behind).
	/// Patcher calls it once at start; GetDailyResetTick uses the value kept here.
	/// </summary>
	public static int GetTimeZoneDiffFromGMT8()
	{
		int local = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds;
		s_tzdiff = local - 8 * 3600;
		s_tzdiff_set = true;
		return s_tzdiff;
	}

	/// <summary>
	/// The daily reset comes at midnight on the server (GMT+8); gives the hour and minute of it on
	/// the device's clock.
	/// </summary>
	public static void GetDailyResetTick(ref int nHour, ref int nMinute)
	{
		if (!s_tzdiff_set)
		{
			GetTimeZoneDiffFromGMT8();
		}
		int t = ((s_tzdiff % 86400) + 86400) % 86400;
		nHour = t / 3600;
		nMinute = (t % 3600) / 60;
	}

	/// <summary>
	/// A time in seconds since 1970 as date and time on the device's clock, "2014-09-19 20:16:52".
	/// </summary>
	public static string TimeIntToStr(int t)
	{
		DateTime d = DateTimeOffset.FromUnixTimeSeconds(t).ToLocalTime().DateTime;
		return d.ToString("yyyy-MM-dd HH:mm:ss");
	}

	/// <summary>
	/// A time in seconds since 1970 as the date on the device's clock, "2014-09-19".
	/// </summary>
	public static string YMD_TimeIntToStr(int t)
	{
		DateTime d = DateTimeOffset.FromUnixTimeSeconds(t).ToLocalTime().DateTime;
		return d.ToString("yyyy-MM-dd");
	}

	/// <summary>
	/// The time of day a count of seconds comes to, "20:16:52" (the server tick).
	/// </summary>
	public static string HMS_TimeIntToStr(int t)
	{
		int s = ((t % 86400) + 86400) % 86400;
		return string.Format("{0:D2}:{1:D2}:{2:D2}", s / 3600, (s % 3600) / 60, s % 60);
	}

	/// <summary>
	/// The time of day a count of seconds comes to, hours and minutes only, "20:16".
	/// </summary>
	public static string HM_TimeIntToStr(int t)
	{
		int s = ((t % 86400) + 86400) % 86400;
		return string.Format("{0:D2}:{1:D2}", s / 3600, (s % 3600) / 60);
	}
	#endregion

	#region 缓存目录
	/// <summary>
	/// The game's cache folder, ending with '/': the tables and patches (patcher) and the user/
	/// files live under it.
	/// </summary>
	public static string GetCachePath()
	{
		string path = Application.persistentDataPath;
		if (!path.EndsWith("/"))
		{
			path += "/";
		}
		return path;
	}

	/// <summary>
	/// Makes the cache's user/ folder, where the account files go.
	/// </summary>
	public static void EnsureUserPath()
	{
		Directory.CreateDirectory(GetCachePath() + "user");
	}

	/// <summary>
	/// Whether a file stands at path (under the cache folder).
	/// </summary>
	public static bool CacheFileIsExists(string path)
	{
		return File.Exists(GetCachePath() + path);
	}

	/// <summary>
	/// The text of a file under the cache folder (UTF-8), empty when there is none. bCipher: the
	/// file is kept hidden by Cipher. bTrim: leading and trailing white space is dropped.
	/// </summary>
	public static string ReadFile(string path, bool bCipher, bool bTrim)
	{
		string full = GetCachePath() + path;
		if (!File.Exists(full))
		{
			return string.Empty;
		}
		byte[] bytes = File.ReadAllBytes(full);
		if (bCipher)
		{
			Cipher(ref bytes, false);
		}
		string str = Encoding.UTF8.GetString(bytes);
		return bTrim ? str.Trim() : str;
	}

	/// <summary>
	/// Writes text (UTF-8) to a file under the cache folder, making its folder when needed.
	/// </summary>
	public static void WriteFile(string path, string text)
	{
		string full = GetCachePath() + path;
		string dir = Path.GetDirectoryName(full);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllBytes(full, SafeStrToBytes(text));
	}

	/// <summary>
	/// Deletes a file under the cache folder; no file is no error.
	/// </summary>
	public static void DeleteFile(string path)
	{
		string full = GetCachePath() + path;
		if (File.Exists(full))
		{
			File.Delete(full);
		}
	}

	/// <summary>
	/// Hides (bEncode) or shows the bytes of the game's table and patch files, in place. No
	/// working decoder here: the bytes stay as they are.
	/// </summary>
	public static void Cipher(ref byte[] bytes, bool bEncode)
	{
	}
	#endregion

	#region 账号
	/// <summary>
	/// Reads the account files at start: user/acct.txt (the accounts logged in here, newest first,
	/// one "acct" + login.m_tag + "pwd" a line) into login.m_acct. The newest account becomes the
	/// current one (ChaID); with none, the guest account of user/guest.txt does.
	/// </summary>
	public static void ReadAcct()
	{
		login.m_acct = new List<string[]>();
		string text = ReadFile(k_acctfile, false, false);
		string[] lines = text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in lines)
		{
			string[] ap = SplitAcct(line);
			if (!string.IsNullOrEmpty(ap[0]))
			{
				login.m_acct.Add(ap);
			}
		}

		if (login.m_acct.Count > 0)
		{
			ChaID.isGuest = false;
			ChaID.szAcctName = login.m_acct[0][0];
			ChaID.szPwd = login.m_acct[0][1];
		}
		else
		{
			string[] guest = SplitAcct(ReadFile("user/guest.txt", false, true));
			ChaID.isGuest = true;
			ChaID.szAcctName = guest[0];
			ChaID.szPwd = string.Empty;
		}
	}

	/// <summary>
	/// Saves an account to an account file. user/acct.txt keeps the history (login.m_acct): the
	/// account moves to its top and the whole list is written. Any other file (user/guest.txt)
	/// holds just this one account; an empty name empties it.
	/// </summary>
	public static void WriteAcct(string path, string szAcct, string szPwd)
	{
		if (szAcct == null) szAcct = string.Empty;
		if (szPwd == null) szPwd = string.Empty;

		if (path == k_acctfile)
		{
			if (login.m_acct == null)
			{
				login.m_acct = new List<string[]>();
			}
			for (int i = login.m_acct.Count - 1; i >= 0; --i)
			{
				if (login.m_acct[i][0] == szAcct)
				{
					login.m_acct.RemoveAt(i);
				}
			}
			if (szAcct.Length > 0)
			{
				login.m_acct.Insert(0, new string[] { szAcct, szPwd });
			}
			StringBuilder sb = new StringBuilder();
			foreach (string[] ap in login.m_acct)
			{
				sb.Append(ap[0]).Append(login.m_tag).Append(ap[1]).Append("\n");
			}
			WriteFile(path, sb.ToString());
		}
		else
		{
			WriteFile(path, szAcct.Length > 0 ? szAcct + login.m_tag + szPwd : string.Empty);
		}
	}

	//! "acct" + tag + "pwd" -> { acct, pwd }
	static string[] SplitAcct(string line)
	{
		int n = line.IndexOf(login.m_tag, StringComparison.Ordinal);
		if (n < 0)
		{
			return new string[] { line.Trim(), string.Empty };
		}
		return new string[] { line.Substring(0, n), line.Substring(n + login.m_tag.Length) };
	}
	#endregion

	#region 字符串
	/// <summary>
	/// The text of a fixed byte field or a body from the server: UTF-8 up to the first 0 byte.
	/// </summary>
	public static string BytesToStr(byte[] bytes)
	{
		if (bytes == null)
		{
			return string.Empty;
		}
		int n = Array.IndexOf(bytes, (byte)0);
		if (n < 0)
		{
			n = bytes.Length;
		}
		return Encoding.UTF8.GetString(bytes, 0, n);
	}

	/// <summary>
	/// The UTF-8 bytes of a text, without an end 0.
	/// </summary>
	public static byte[] StrToBytes(string s)
	{
		return Encoding.UTF8.GetBytes(s);
	}

	/// <summary>
	/// StrToBytes that gives no bytes for a null text.
	/// </summary>
	public static byte[] SafeStrToBytes(string s)
	{
		if (s == null)
		{
			return new byte[0];
		}
		return Encoding.UTF8.GetBytes(s);
	}

	/// <summary>
	/// The bytes with an end 0 added after them.
	/// </summary>
	public static byte[] StrAdd0(byte[] bytes)
	{
		byte[] rst = new byte[bytes.Length + 1];
		Array.Copy(bytes, rst, bytes.Length);
		return rst;
	}

	/// <summary>
	/// A text for a URL's query ("a b&amp;c" -> "a%20b%26c").
	/// </summary>
	public static string UrlEncode(string s)
	{
		return Uri.EscapeDataString(s == null ? string.Empty : s);
	}

	/// <summary>
	/// The entries of a comma list: "1*4*3,2*100*0" -> { "1*4*3", "2*100*0" }. Empty entries are
	/// left out, so an empty text gives none.
	/// </summary>
	public static string[] load_string_dot(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return new string[0];
		}
		return s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// The numbers of one entry: "1*4*3" -> { 1, 4, 3 }.
	/// </summary>
	public static int[] load_int(string s)
	{
		return load_ints(s, '*');
	}

	/// <summary>
	/// The numbers of a comma list: "1001,0,3" -> { 1001, 0, 3 }.
	/// </summary>
	public static int[] load_int_dot(string s)
	{
		return load_ints(s, ',');
	}

	//! Numbers split by sep; a field that is no number reads 0, a trailing sep adds nothing.
	static int[] load_ints(string s, char sep)
	{
		if (s == null)
		{
			return new int[0];
		}
		s = s.Trim().TrimEnd(sep);
		if (s.Length == 0)
		{
			return new int[0];
		}
		string[] parts = s.Split(sep);
		int[] rst = new int[parts.Length];
		for (int i = 0; i < parts.Length; ++i)
		{
			int.TryParse(parts[i].Trim(), out rst[i]);
		}
		return rst;
	}

	/// <summary>
	/// f rounded to the given number of decimals (0.7378 with 2 gives 0.74).
	/// </summary>
	public static float FixFloat(float f, int digits)
	{
		return (float)Math.Round(f, digits);
	}

	/// <summary>
	/// The language code the game shows and translates to: the one picked in the game (mb.k_gamelocal),
	/// else the device's ("en", "cn", "tw", "de", "fr", "jp", "ko", "ru", "ara").
	/// </summary>
	public static string GetCurLang()
	{
		if (!string.IsNullOrEmpty(mb.k_gamelocal))
		{
			return mb.k_gamelocal;
		}
		switch (Application.systemLanguage.ToString())
		{
		case "Chinese":
		case "ChineseSimplified":
			return "cn";
		case "ChineseTraditional":
			return "tw";
		case "German":
			return "de";
		case "French":
			return "fr";
		case "Japanese":
			return "jp";
		case "Korean":
			return "ko";
		case "Russian":
			return "ru";
		case "Arabic":
			return "ara";
		default:
			return "en";
		}
	}
	#endregion

	#region 网络
	/// <summary>
	/// An IPv4 address the server sends as a 4-byte number (first byte lowest) as "a.b.c.d".
	/// </summary>
	public static string IPToStr(uint ip)
	{
		return string.Format("{0}.{1}.{2}.{3}", ip & 0xff, (ip >> 8) & 0xff, (ip >> 16) & 0xff, (ip >> 24) & 0xff);
	}

	/// <summary>
	/// A port sent in network byte order, read as little-endian, to its number.
	/// </summary>
	public static ushort NToH(ushort n)
	{
		return (ushort)((n >> 8) | (n << 8));
	}

	/// <summary>
	/// The first IPv4 address of a host name, as text.
	/// </summary>
	public static string gethostip(string host)
	{
		IPAddress[] ary = Dns.GetHostAddresses(host);
		foreach (IPAddress ip in ary)
		{
			if (ip.AddressFamily == AddressFamily.InterNetwork)
			{
				return ip.ToString();
			}
		}
		return ary[0].ToString();
	}

	/// <summary>
	/// Round trip in milliseconds of one UDP datagram to "host:port" and its answer (at least 1),
	/// 0 when no answer comes within nTimeout milliseconds or the host can't be reached.
	/// </summary>
	public static int MyPingByUDP(string szHostPort, int nTimeout)
	{
		try
		{
			string[] hp = szHostPort.Split(':');
			int port = int.Parse(hp[1]);
			IPAddress ip = IPAddress.Parse(gethostip(hp[0]));
			using (UdpClient udp = new UdpClient(ip.AddressFamily))
			{
				udp.Client.ReceiveTimeout = nTimeout;
				Stopwatch sw = Stopwatch.StartNew();
				udp.Send(new byte[] { 0 }, 1, new IPEndPoint(ip, port));
				IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
				udp.Receive(ref from);
				return Math.Max(1, (int)sw.ElapsedMilliseconds);
			}
		}
		catch (Exception)
		{
			return 0;
		}
	}
	#endregion

	#region 配置与价格
	/// <summary>
	/// Config entry id of the cmndef table, or def (0 when not given) when the table has no such entry.
	/// </summary>
	public static float GetCmndef(int id, float def = 0f)
	{
		if (mb.cmndef_map.ContainsKey(id))
		{
			return mb.cmndef_map[id].fVal;
		}
		return def;
	}

	/// <summary>
	/// The wire size of T in bytes (see xd_pack).
	/// </summary>
	public static int getsize<T>()
	{
		return xd_pack.SizeOf(typeof(T));
	}

	/// <summary>
	/// Gems to finish a timer ending at nEndTime now: one gem a started minute left; 0 when it is
	/// done; -1 when what is left fits in the VIP's free speed-up (M3CC_vip.vip_SpeedUpFree
	/// seconds), which finishes it for free.
	/// </summary>
	public static int GetGemsForFinite(int nEndTime)
	{
		int secs = nEndTime - GetCurTime();
		if (secs <= 0)
		{
			return 0;
		}
		if (secs <= M3CC_vip.vip_SpeedUpFree)
		{
			return -1;
		}
		return GemsForSecs(secs);
	}

	/// <summary>
	/// Gems to finish a timer that the VIP's free speed-up doesn't cover (marches, wars, the
	/// arena's wait): one gem a started minute left, 0 when it is done.
	/// </summary>
	public static int GetGemsFiniteNoFree(int nEndTime)
	{
		int secs = nEndTime - GetCurTime();
		if (secs <= 0)
		{
			return 0;
		}
		return GemsForSecs(secs);
	}

	static int GemsForSecs(int secs)
	{
		return (secs + 59) / 60;
	}

	//! The npc table (nLvl, nScoutGold), read from the tables on first use.
	static Dictionary<int, mb_npc> s_npc_map = null;

	static Dictionary<int, mb_npc> npc_map()
	{
		if (s_npc_map == null)
		{
			s_npc_map = new Dictionary<int, mb_npc>();
			string[][] t = mb.getstr("npc").strAsset;
			for (int i = 0, n = mb.rows(t); i < n; ++i)
			{
				mb_npc r = new mb_npc();
				r.nLvl = mb.col_int(t, 0, i);
				r.nScoutGold = mb.col_int(t, 1, i);
				s_npc_map[r.nLvl] = r;
			}
		}
		return s_npc_map;
	}

	/// <summary>
	/// Gold to scout a target of a level: nScoutGold of the npc table's row for it, 0 when there is
	/// no row.
	/// </summary>
	public static int GetGoldForScout(int nLevel)
	{
		mb_npc r;
		if (npc_map().TryGetValue(nLevel, out r))
		{
			return r.nScoutGold;
		}
		return 0;
	}

	/// <summary>
	/// The level an NPC is priced at for scouting: its own level, or the npc table's highest level
	/// when it is above the table.
	/// </summary>
	public static int GetNpclvlForScout(int nLevel)
	{
		int top = 0;
		foreach (int lvl in npc_map().Keys)
		{
			if (lvl > top)
			{
				top = lvl;
			}
		}
		if (top > 0 && nLevel > top)
		{
			return top;
		}
		return nLevel;
	}
	#endregion

	#region 手机
	/// <summary>
	/// The kind of device, sent to the login server: 1 iPhone, 2 Android, 0 other.
	/// </summary>
	public static uint GetPhoneType()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			return 1;
		case RuntimePlatform.Android:
			return 2;
		default:
			return 0;
		}
	}

	/// <summary>
	/// The device's id, sent to the login server.
	/// </summary>
	public static string GetDeviceID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Whether this build runs in the store's review mode (eGovAppEnum), as the phone says; 0 is
	/// the normal game.
	/// </summary>
	public static int GetGovAppCheck()
	{
		return iap.instance.do_cmd("govapp", string.Empty);
	}

	/// <summary>
	/// Runs a "cmd arg" text: "url ADDRESS" opens the address, other commands ("share TEXT"...) go
	/// to the phone through iap.
	/// </summary>
	public static void doStrCmd(string szCmd)
	{
		string cmd = szCmd;
		string arg = string.Empty;
		int n = szCmd.IndexOf(' ');
		if (n >= 0)
		{
			cmd = szCmd.Substring(0, n);
			arg = szCmd.Substring(n + 1);
		}
		if (cmd == "url")
		{
			Application.OpenURL(arg);
		}
		else
		{
			iap.instance.do_cmd(cmd, arg);
		}
	}

	/// <summary>
	/// Calls method with arg on every script of the scene object named szObject (as Unity's
	/// SendMessage); "IAP" is the store bridge (iap).
	/// </summary>
	public static void SendMessage(string szObject, string szMethod, object arg)
	{
		GameObject go = GameObject.Find(szObject);
		if (go != null)
		{
			go.SendMessage(szMethod, arg);
		}
	}

	/// <summary>
	/// Sends the server the store's bills (receipts of paid purchases) that it hasn't had yet, one
	/// cts_char_uploadbill_t with the bill after it for each.
	/// </summary>
	public static void CheckBill()
	{
		byte[] bill = iap.instance.TakeBill();
		while (bill != null)
		{
			cts_char_uploadbill_t t = new cts_char_uploadbill_t();
			t.byCmd1 = (byte)cts.cts_char_uploadbill;
			t.nTick2 = GetCurTime();
			t.wSize3 = (ushort)bill.Length;
			byte[] head = xd_pack.StructToByte(t);
			byte[] buf = new byte[head.Length + bill.Length];
			Array.Copy(head, 0, buf, 0, head.Length);
			Array.Copy(bill, 0, buf, head.Length, bill.Length);
			net.Send(ref buf);
			bill = iap.instance.TakeBill();
		}
	}

	/// <summary>
	/// A message with one OK button; OK runs onQuit (which quits the game).
	/// </summary>
	public static void ShowQuitWindow(string szMsg, Action onQuit)
	{
		M3UIConfirm msBox = M3UI2DParent.GetOrCreateFrame<M3UIConfirm>();
		if (msBox == null)
		{
			return;
		}
		msBox.Set1stOnFinished(msBox.M3UI_DOUpdateScaler, true);
		msBox.AddOnFinished(msBox.M3UI_DOUpdateFader, true);
		msBox.Build(szMsg, () => onQuit());
		msBox.M3UC_SetChoice(2);
		msBox.Popup(M3UI2DParent.DEPTH_TOP4);
	}

	/// <summary>
	/// A notice with one OK button.
	/// </summary>
	public static void ShowWarnWindow(string szMsg)
	{
		M3CC_LABEL.SimpConfirmOkOnly(szMsg);
	}

	/// <summary>
	/// A message with a button that opens a web address (M3Url's window).
	/// </summary>
	public static void ShowURLWindow(string content, string closeBtnTxt, string closeBtnAction, string szUrlBtnTxt, string szUrl, string szTitle)
	{
		M3Url.OpenUrlWindow(content, closeBtnTxt, closeBtnAction, szUrlBtnTxt, szUrl, szTitle);
	}
	#endregion
}
