/*
 * Keeps a local cache of resource files in step with a server index. On first start it seeds the
 * cache from bundled data. It then picks the portal with the fastest UDP ping and reads a server
 * command or base URL. Next it downloads the server index and its MD5 and compares each
 * client-side entry's checksum with the local index to choose which files to fetch. Each verified
 * file is written to the cache and its entry appended to a temporary index, which is re-hashed and
 * written back after every file, so an interrupted run keeps its finished files. Any failure shows
 * a dialog whose retry restarts the whole pass.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;

public class patcher : MonoBehaviour {

	//---------------------------------------------------
	public static string	m_key = "m3tablekey1";
	//---------------------------------------------------
	private string	m_index = "index.txt";
	private string	m_indextmp = "index.tmp";
	private string	m_indexmd5 = "index.txt.md5";
	private string	m_subfix = ".txt";
	//---------------------------------------------------
	private string m_timestamp;                 // timestamp for avoiding browser caching when do http request
	private xd_md5 m_md5;                              // md5 class
	public  static string m_path;					   // Dir path of game resources in mass disk
	public static int m_neednum;                // needed num of mbup file to be downloaded
	public static int m_donenum;                // mbup files downloaded num
	public static int m_totalsize;                     // total datesize of mbup files to ge downloaded
	/// <summary>
	/// Bytes credited to finished files; FixedUpdate adds the current request's Downloaded count on
	/// top.
	/// </summary>
	public static int m_finsize;                       // from with mbup files haven been downloaded
	public static int m_totalsizenow;                  // data size of the mbup file now downloading
	/// <summary>
	/// Sum of the listed sizes of every file finished so far in this pass.
	/// </summary>
	public static int m_finsizelast;                   // finsize last time
	/// <summary>
	/// Holds byte 9 (tab), set in Start; dump writes it between index columns.
	/// </summary>
	private byte[] m_tab = new byte[1];                // for string type
	/// <summary>
	/// Holds CR LF (13, 10), set in Start; dump ends each index row with it.
	/// </summary>
	private byte[] m_lfcr = new byte[2];               // for string type
	//---------------------------------------------------
	public static WWW w;                               // for http request
	/// <summary>
	/// Current request, shared by the download coroutine and FixedUpdate's progress calculation.
	/// </summary>
	public static BestHTTP.HTTPRequest req;
	private static Dictionary<string, int> km;
	//---------------------------------------------------
	void	Awake			()
	{
		M3Debuger.EnableLog = login.enablelog;
		Application.runInBackground = login.runinbackground;
	}

	void	Start()
	{
		xd_gameware.GetTimeZoneDiffFromGMT8();
		m_timestamp = "&t=" + xd_gameware.GetCurTime();
		
		m_path = xd_gameware.GetCachePath();

		m_md5	= new xd_md5();
		m_tab[0] = 9;
		m_lfcr[0] = 13;
		m_lfcr[1] = 10;

		// With no local index, every file in the bundled "index" table (path column res[1]) and
		// the index itself are copied to the cache. The MD5 of mb.getdata_encrypt("index") is
		// written to index.txt.md5, so the local check in FileDownload_impl has a digest to
		// compare against.
		if (!File.Exists(m_path + m_index))
		{
			String[][] res = mb.getstr_encrypt_mbupdate("index");
			for (int i = 0, k = res[0].Length; i < k; i ++)
			{
				string path = res[1][i];
				CopyFromMBUpdateToCache(path);
			}
			CopyFromMBUpdateToCache("index");

			byte[] bindex = mb.getdata_encrypt("index");
			string mdindex = m_md5.digest_str(bindex);
			byte[] bmdindex = xd_gameware.SafeStrToBytes(mdindex);
			FileStream fmd = new FileStream(m_path + m_indexmd5, FileMode.Create);
			fmd.Write(bmdindex, 0, bmdindex.Length);
			fmd.Close();
			fmd = null;
		}

		StartCoroutine(FileDownload());
	}

	/// <summary>
	/// Writes bundled data to m_path + path + ".txt", creating the parent directory first. For
	/// example, "ui/main" creates m_path + "ui" and writes m_path + "ui/main.txt". A '/' at index 0
	/// gives nidx 0 and creates no directory.
	/// </summary>
	private void CopyFromMBUpdateToCache(string path)
	{
		int nidx = path.LastIndexOf('/');
		if (nidx > 0)
		{
			string szDir = path.Substring(0, nidx);
			if (!Directory.Exists(m_path + szDir))
			{
				Directory.CreateDirectory(m_path + szDir);
			}
		}
		FileStream file = new FileStream(m_path + path + m_subfix, FileMode.Create);
		byte[] bytesTmp = mb.getdata_mbupdate(path);
		file.Write(bytesTmp, 0, bytesTmp.Length);
		file.Close();
		file = null;
	}

	private void RetryFileDownloadRst()
	{
		// Stops any still-running pass on this behaviour first, so only one pass writes the shared
		// static request and counters.
		StopAllCoroutines();

		StartCoroutine(FileDownload());
	}

	/// <summary>
	/// Progress is the finished files' sizes plus bytes received on the current request. It stops
	/// updating once m_finsize reaches m_totalsize, so with nothing to download (total 0) it never
	/// runs.
	/// </summary>
	private void FixedUpdate()
	{
		// update the file downloading progress 
		if (m_finsize < m_totalsize)
		{
			m_finsize = m_finsizelast + req.Downloaded;
			M3Lanucher.StatsUpdateProgress_now();
		}
	}

	/// <summary>
	/// Contains no yield, so the pings run synchronously when called and StartCoroutine receives
	/// FileDownload_impl's enumerator. The smallest positive ping wins: times 0, 120 and 80 select
	/// index 2. If none answer, n stays 0 and the first portal is used.
	/// </summary>
	IEnumerator	FileDownload	()
	{
		int n = 0;
		int usedtime = 0;

		// first, we judge server is on or off
		for (int i = 0; i < login.portal.Length; ++i)
		{
			string szip = login.portal[i];
			int mtime = xd_gameware.MyPingByUDP(szip, 3000);
			M3Debuger.Log(login.portal[i] + ',' + mtime);
			if (mtime > 0 && (usedtime == 0 || usedtime > mtime))
			{
				n = i;
				usedtime = mtime;
			}
		}

		char[] chrLstTmp = {':'};
		// Only the part before the first ':' of the chosen portal is kept, then login.urlraw is
		// appended.
		string[] myrst = login.portal[n].Split(chrLstTmp, 2);
		login.url = myrst[0] + login.urlraw;
		
		M3Debuger.Log(login.url);

		string szurl = login.url;
		
		IEnumerator fun = FileDownload_impl(szurl);
		return fun;
	}

	// second, download index.txt.md5 and index.txt, refresh local files and delete local redundant files
	IEnumerator	FileDownload_impl		(string url)
	{
		// Picks the UI text set from the system language: "cn" only for Chinese, "en" otherwise.
		string sysLan = Application.systemLanguage.ToString();
		if (sysLan == "Chinese")
		{
			M3Glu.Init("cn");
		}
		else
		{
			M3Glu.Init("en");
		} 		
		
		byte[] bytesTmp = null;

		yield return CoroutineTool.waitForSeconds_1;
		
		// A reply with no comma is a plain base URL and replaces url. Otherwise it is "cmd,msg":
		// "msg,text" shows a warning, "quit,text" offers quitting, and "url,..." is split into six
		// fields for ShowURLWindow. Every command, including unknown ones, ends the pass.
		yield return StartCoroutine(req = http_req_bh(url));
		if (check_bh(ref req))
		{
			bytesTmp = req.Response.Data;
		}
		// check_bh rejects empty bodies, so this null test covers both failed and empty replies.
		// Dialog code 0 is used on request failures and 1 on checksum or path mismatches.
		if (null == bytesTmp)
		{
			M3UIConfirm.ToBuild_patcher(0, RetryFileDownloadRst);
			M3Lanucher.StatsUpdateProgress_now();
			yield break;
		}
		string rst = xd_gameware.BytesToStr(bytesTmp);

		// get server cmd , "cmd,msg"
		char[] chrLstTmp = {','};
		string[] myrst = rst.Split(chrLstTmp, 2);
		if (myrst.Length == 1)
		{
			// raw content
			url = myrst[0];
		}
		else
		{
			M3Debuger.Log("**** dealing cmd: {0}", myrst[0]);
			switch (myrst[0])
			{
			case "msg":
				// notice
				xd_gameware.ShowWarnWindow(myrst[1]);
				yield break;
			case "quit":
				// force quit
				xd_gameware.ShowQuitWindow(myrst[1], QuitGame);
				yield break;
			case "url":
				string[] myrst1 = myrst[1].Split(chrLstTmp, 6);
				xd_gameware.ShowURLWindow(myrst1[0], myrst1[1], myrst1[2], myrst1[3], myrst1[4], myrst1[5]);
				yield break;
			default:
				yield break;
			}
		}

		// get server index.txt md5
		bytesTmp = null;
		w = null;
		req = null;
		yield return StartCoroutine(req = http_req_bh(url + m_indexmd5));
		if (check_bh(ref req))
		{
			bytesTmp = req.Response.Data;
		}
		if (null == bytesTmp)
		{
			M3UIConfirm.ToBuild_patcher(0, RetryFileDownloadRst);
			M3Lanucher.StatsUpdateProgress_now();
			yield break;
		}
		string indexmd5 = xd_gameware.BytesToStr(bytesTmp);

		bytesTmp = null;
		w = null;
		req = null;
		yield return StartCoroutine(req = http_req_bh(url + m_index));
		if (check_bh(ref req))
		{
			bytesTmp = req.Response.Data;
		}
		if (null == bytesTmp)
		{
			M3UIConfirm.ToBuild_patcher(0, RetryFileDownloadRst);
			M3Lanucher.StatsUpdateProgress_now();
			yield break;
		}
		// The published MD5 is compared against the bytes after Cipher(..., false), not the bytes
		// as received.
		xd_gameware.Cipher(ref bytesTmp, false);
		string imd5;
		imd5 = m_md5.digest_str(bytesTmp);
		if (imd5 != indexmd5)
		{
			M3UIConfirm.ToBuild_patcher(1, RetryFileDownloadRst);
			M3Lanucher.StatsUpdateProgress_now();
			yield break;
		}
       
		// get version info in index.txt, ex:2014-9-19 20:16:52
		byte[] comment = xd_table.readLine(bytesTmp, 0);

		// get server index.txt
		Hashtable mapServer = new Hashtable();
		{
			// The table is column-major, myTable[column][row], with columns name, path, type, def,
			// table, checksum and size. Remove before Add means a duplicate name keeps its last
			// row instead of throwing.
			string[][] myTable = xd_table.readFromBytes(bytesTmp, false, true);
			if (null != myTable && myTable.Length > 0)
			{
				for (int i = 0; i < myTable[0].Length; ++ i)
				{
					FIndex fi = new FIndex();
					fi.name		= myTable[0][i];
					fi.path		= myTable[1][i];
					fi.type		= (FType)Convert.ToInt32(myTable[2][i]);
					fi.def		= myTable[3][i];
					fi.table	= myTable[4][i];
					fi.checksum	= myTable[5][i];
					fi.size		= Convert.ToInt32(myTable[6][i]);

					mapServer.Remove(fi.name);
					mapServer.Add(fi.name, fi);
				}
			}
		}

		// get local index.txt md5
		FileStream fileLocalMD5 = new FileStream(m_path + m_indexmd5, FileMode.OpenOrCreate);
		// OpenOrCreate means a missing file yields an empty array rather than an exception.
		bytesTmp = new byte[fileLocalMD5.Length];
		fileLocalMD5.Read(bytesTmp, 0, (int)fileLocalMD5.Length);
		fileLocalMD5.Close();
		fileLocalMD5 = null;
		indexmd5 = xd_gameware.BytesToStr(bytesTmp);

		// get local index.txt
		FileStream fileLocal = new FileStream(m_path + m_index, FileMode.OpenOrCreate);
		bytesTmp = new byte[fileLocal.Length];
		fileLocal.Read(bytesTmp, 0, (int)fileLocal.Length);
		fileLocal.Close();
		fileLocal = null;
		bool broken = false;
		// An empty local index skips the check and stays not broken. A digest mismatch marks it
		// broken, which leaves mapLocal empty so every wanted file is fetched again.
		if (bytesTmp.Length > 0)
		{
			xd_gameware.Cipher(ref bytesTmp, false);
			imd5 = m_md5.digest_str(bytesTmp);
			if (imd5 != indexmd5)
			{
				broken = true;
			}
		}

		// read local index.txt
		Hashtable mapLocal = new Hashtable();
		if (!broken && File.Exists(m_path + m_index))
		{
			string[][] myTable = xd_table.readFromBytes(bytesTmp, false, true);
			if (null != myTable && myTable.Length > 0)
			{
				for (int i = 0; i < myTable[0].Length; ++i )
				{
					FIndex fi = new FIndex();
					fi.name = myTable[0][i];
					fi.path = myTable[1][i];
					fi.type = (FType)Convert.ToInt32(myTable[2][i]);
					fi.def = myTable[3][i];
					fi.table = myTable[4][i];
					fi.checksum = myTable[5][i];
					fi.size = Convert.ToInt32(myTable[6][i]);

					mapLocal.Remove(fi.name);
					mapLocal.Add(fi.name, fi);
				}
			}
		}

		// calc file to be downloaded
		FileStream fileTmp = new FileStream(m_path + m_indextmp, FileMode.Create);
		{
			// The temporary index begins with the server index's first (version) line; rows are
			// appended after it by dump.
			fileTmp.Seek(0, SeekOrigin.Begin);
			// FIle version info
			fileTmp.Write(comment, 0, comment.Length);
			fileTmp.Flush();
		}

		Hashtable mapWanted = new Hashtable();
		foreach (DictionaryEntry pair in mapServer)
		{
			FIndex fs = (FIndex)pair.Value;

			bool bWanted = false;
			// Only client and all entries are kept. Server and none entries are neither downloaded
			// nor written to the temporary index, so they drop out of the rebuilt local index.
			if (fs.type == FType.all || fs.type == FType.client)
			{
				bWanted = true;
			}

			if (bWanted)
			{
				// An unchanged checksum copies the entry straight into the temporary index. A new
				// or changed file is queued and its listed size added to m_totalsize.
				if (mapLocal.Contains(pair.Key))
				{
					FIndex fc = (FIndex)mapLocal[pair.Key];
					if (fs.checksum != fc.checksum)
					{
						mapWanted.Add(fs.name, fs);
						m_totalsize += fs.size;
					}
					else
					{
						dump(ref fileTmp, ref fs);
					}
				}
				else
				{
					mapWanted.Add(fs.name, fs);
					m_totalsize += fs.size;
				}
			}
		}

		m_neednum = mapWanted.Count;
		m_donenum = 0;
		foreach (DictionaryEntry pair in mapWanted)
		{
			FIndex fs = (FIndex)pair.Value;
			// Rejects any entry whose resolved path would fall outside the cache directory, before
			// anything is requested.
			if (!IsInCacheDir(fs.path))
			{
				fileTmp.Close();
				M3UIConfirm.ToBuild_patcher(1, RetryFileDownloadRst);
				M3Lanucher.StatsUpdateProgress_now();
				yield break;
			}
			m_totalsizenow = fs.size;

			w = null;
			req = null;
			yield return StartCoroutine(req = http_req_bh(url + fs.path + m_subfix));

			// After the request ends, the file's full listed size is credited whatever actually
			// arrived, so progress snaps to the file boundary.
			m_finsize = m_finsizelast + m_totalsizenow;
			m_finsizelast = m_finsize;
			m_totalsizenow = 0;
			if (check_bh(ref req))
			{
				// The copy is deciphered only for hashing; the file itself is stored exactly as
				// received.
				byte[] bytesTmp1 = new byte[req.Response.Data.Length];
				Array.Copy(req.Response.Data, 0, bytesTmp1, 0, bytesTmp1.Length);
				xd_gameware.Cipher(ref bytesTmp1, false);
				string md5 = m_md5.digest_str(bytesTmp1);
				if (md5 == fs.checksum)
				{
					int nidx = fs.path.LastIndexOf('/');
					if (nidx > 0)
					{
						string szDir = fs.path.Substring(0, nidx);
						if (!Directory.Exists(m_path + szDir))
						{
							Directory.CreateDirectory(m_path + szDir);
						}
					}
					FileStream f = new FileStream(m_path + fs.path + m_subfix, FileMode.Create);
					f.Write(req.Response.Data, 0, req.Response.Data.Length);
					f.Close();
					f = null;
					bytesTmp1 = null;

					// Appending the row and writing the index back after each file makes the
					// on-disk index list only files already verified and stored.
					dump(ref fileTmp, ref fs);
					WriteBackIndex(ref fileTmp);
					m_donenum++;
				}
				else
				{
					fileTmp.Close();
					M3UIConfirm.ToBuild_patcher(1, RetryFileDownloadRst);
					M3Lanucher.StatsUpdateProgress_now();
					yield break;
				}
			}
			else
			{
				fileTmp.Close();
				M3UIConfirm.ToBuild_patcher(0, RetryFileDownloadRst);
				M3Lanucher.StatsUpdateProgress_now();
				yield break;
			}
		}
		fileTmp.Flush();
		WriteBackIndex(ref fileTmp);
		// After the final write-back, the temporary file is truncated to empty before closing.
		fileTmp.SetLength(0);
		fileTmp.Close();
		fileTmp = null;
		M3Debuger.Log("patcher ok");

		login.setstatus(login.status.waittable);
		login.deviceid = xd_gameware.GetDeviceID();

		// Replies are "host:port". For example, "h:9000" sets login.host "h" and login.port 9000.
		// A reply without ':' leaves the previous values unchanged; the "&trans=1" reply below
		// fills the trans pair the same way.
		yield return StartCoroutine(req = http_req_bh(login.url + "&gps=1"));
		if (check_bh(ref req))
		{
			byte[] bytes = req.Response.Data;
			string szRst = xd_gameware.BytesToStr(bytes);
			char[] delimiter = {':'};
			string[] myrst2 = szRst.Split(delimiter, 2);
			if (myrst2.Length > 1)
			{
				login.host = myrst2[0];
				login.port = int.Parse(myrst2[1]);
			}
		}
		else
		{
			M3UIConfirm.ToBuild_patcher(0, RetryFileDownloadRst);
			M3Lanucher.StatsUpdateProgress_now();
			yield break;
		}

		yield return StartCoroutine(req = http_req_bh(login.url + "&trans=1"));
		if (check_bh(ref req))
		{
			byte[] bytes = req.Response.Data;
			string szRst = xd_gameware.BytesToStr(bytes);
			char[] delimiter = { ':' };
			string[] myrst2 = szRst.Split(delimiter, 2);
			if (myrst2.Length > 1)
			{
				login.trans_host = myrst2[0];
				login.trans_port = int.Parse(myrst2[1]);
			}
		}
		else
		{
			M3UIConfirm.ToBuild_patcher(0, RetryFileDownloadRst);
			M3Lanucher.StatsUpdateProgress_now();
			yield break;
		}

		StatsUpdateFinte_now();

		yield break;
	}
	
	/// <summary>
	/// http request
	/// </summary>
	/// <param name="url">Requested URL</param>
	/// <returns>Response High Level Object</returns>
	public static BestHTTP.HTTPRequest http_req_bh(string url)
	{
		if (url.Substring(0, 7) != "http://" && url.Substring(0, 8) != "https://")
		{
			url = "http://" + url;
		}

		BestHTTP.HTTPRequest req = new BestHTTP.HTTPRequest(new System.Uri(url));
		req.Send();

		return req;
	}
	
	/// <summary>
	/// http request(deprecated)
	/// </summary>
	/// <param name="url">Requested URL</param>
	/// <returns>Response Raw Object</returns>
	public static WWW		http_req	(string url)
	{
		if(url.Substring(0, 7) != "http://" && url.Substring(0, 8) != "https://")
		{
			url = "http://" + url;
		}


		char[] mask = {'?', '=', '&'};
		string[] key = url.Split(mask);

		WWWForm form = new WWWForm();
		
		for (int i = 1; i < key.Length; i += 2)
		{
			form.AddField(key[i], key[i + 1]);
		}
		
		return new WWW(key[0], form);
	}

	/// <summary>
	/// http request responsed(success)
	/// </summary>
	/// <param name="w">Requested Object</param>
	/// <returns>Can it be valid</returns>
	public static bool check_bh		(ref BestHTTP.HTTPRequest w)
	{
		// An empty body counts as failure, as does a null response or an unsuccessful one.
		return null != w && null != w.Response && w.Response.IsSuccess && null != w.Response.Data && w.Response.Data.Length > 0;
	}
	
	/// <summary>
	/// http request responsed(success)(deprecated)
	/// </summary>
	/// <param name="w">Requested Object</param>
	/// <returns>Can it be valid</returns>
	public static bool check		(ref WWW w)
	{
		return null != w && w.isDone && null == w.error && w.size > 0 && null != w.bytes && w.bytes.Length > 0;
	}
	
	/// <summary>
	/// Writes one index row: the seven fields tab-separated in the column order readFromBytes
	/// reads, type as its integer, and the row ended by CR LF. It flushes so WriteBackIndex can
	/// read it at once.
	/// </summary>
	private void			dump	(ref FileStream f, ref FIndex i)
	{
		byte[] name = xd_gameware.SafeStrToBytes(i.name);
		byte[] path = xd_gameware.SafeStrToBytes(i.path);
		byte[] type = xd_gameware.SafeStrToBytes(((int)i.type).ToString());
		byte[] def = xd_gameware.SafeStrToBytes(i.def);
		byte[] table = xd_gameware.SafeStrToBytes(i.table);
		byte[] checksum = xd_gameware.SafeStrToBytes(i.checksum);
		byte[] size = xd_gameware.SafeStrToBytes(i.size.ToString());

		f.Write(name, 0, name.Length);
		f.Write(m_tab, 0, m_tab.Length);
		f.Write(path, 0, path.Length);
		f.Write(m_tab, 0, m_tab.Length);
		f.Write(type, 0, type.Length);
		f.Write(m_tab, 0, m_tab.Length);
		f.Write(def, 0, def.Length);
		f.Write(m_tab, 0, m_tab.Length);
		f.Write(table, 0, table.Length);
		f.Write(m_tab, 0, m_tab.Length);
		f.Write(checksum, 0, checksum.Length);
		f.Write(m_tab, 0, m_tab.Length);
		f.Write(size, 0, size.Length);
		f.Write(m_lfcr, 0, m_lfcr.Length);
		f.Flush();
	}

	private bool			IsInCacheDir	(string relPath)
	{
		if (string.IsNullOrEmpty(relPath))
		{
			return false;
		}
		// The base is the full path of the cache directory with one trailing separator. For
		// example, with m_path "/c/", the base is "/c/". Then "ui/main" resolves to
		// "/c/ui/main.txt" and passes, while "../x" resolves to "/x.txt" and fails.
		string baseDir = Path.GetDirectoryName(Path.GetFullPath(m_path + "_"));
		if (string.IsNullOrEmpty(baseDir))
		{
			return false;
		}
		baseDir = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string full = Path.GetFullPath(m_path + relPath + m_subfix);
		return full.StartsWith(baseDir, StringComparison.Ordinal);
	}

	private void			WriteBackIndex	(ref FileStream f)
	{
		// Reads the whole temporary file from the start. This leaves the position at the end, so
		// later dump calls keep appending.
		f.Seek(0, SeekOrigin.Begin);
		Byte[] myByteArray = new Byte[f.Length];
		f.Read(myByteArray, 0, (int)f.Length);
		
		// The MD5 is taken over the plain bytes before Cipher(..., true), matching the check made
		// when the local index is next read.
		string md = m_md5.digest_str(myByteArray);
		byte[] mdl = xd_gameware.SafeStrToBytes(md);
		FileStream fmd = new FileStream(m_path + m_indexmd5, FileMode.Create);
		fmd.Write(mdl, 0, mdl.Length);
		fmd.Close();
		fmd = null;
		
		xd_gameware.Cipher(ref myByteArray, true);
		FileStream fp = new FileStream(m_path + m_index, FileMode.Create);
		fp.Write(myByteArray, 0, myByteArray.Length);
		fp.Close();
		fp = null;
	}
	
	public static void		StatsUpdateFinte_now()
	{
		StringTime.InitLocal();
		Currency.InitLocal();
		BossKillColor.LoadColor();
		M3CC_LABEL.LoadFont();
		M3Lanucher.Done();
		Resources.UnloadUnusedAssets(); 
		GC.Collect();
	}

	void			QuitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// One index row; the fields mirror the seven columns written by dump.
	/// </summary>
	private struct FIndex
	{
		public string name;
		public string path;
		public FType type;
		public string def;
		public string table;
		public string checksum;
		public int size;
	}

	/// <summary>
	/// Numeric values match the type column; only client and all are downloaded.
	/// </summary>
	private enum FType
	{
		none = 0,		//0
		server,			//1
		client,			//2
		all,			//3
	}
}
