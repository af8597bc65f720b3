using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The registry of the game's tables (mb). Each table is a text file read by xd_table (TAB between
/// cells, one row a line, no header row) and laid out by column; each row becomes one mb_* object
/// whose fields take the cells in the order they are declared in the row class (gb_base.cs), and
/// the row goes into the *_map under its key. Each loader names its table, mostly the map's name
/// without "_map" ("item" for item_map); the texts, terms, FAQ and IAP tables sit in a folder of
/// their language ("en/text_app"). Tables come from the patch directory (patcher.m_path) when a
/// patched copy is there, else from the game's own Resources/mb/ (getstr_encrypt, getstr_noencrypt).
/// Number cells are read invariant ("1.5"); an empty cell reads 0; a list cell holds its numbers
/// separated by commas ("101,1,102,2"). A later row with the same key replaces an earlier one.
/// Keys made of two numbers: PosAndIDToU16(id, level or site), LvAndIDToInt32(a, b).
/// Texts (szName, szDesc...) are tags, shown through GetLangByTag.
/// </summary>
public static class mb
{
	/// <summary>
	/// A table as read: strAsset[col][row], strAsset[0].Length rows (0 for an empty table).
	/// </summary>
	public class tab_asset
	{
		public string[][] strAsset;

		public tab_asset( string[][] s )
		{
			strAsset = s;
		}
	}

	/// <summary>
	/// How the tables are read: getstr_noencrypt (the game's own) or getstr_encrypt (patched first).
	/// </summary>
	public delegate tab_asset getstr_pt( string mb_name );
	public static getstr_pt getstr = new getstr_pt( getstr_encrypt );

	//---------------------------------------------------
	/// <summary>
	/// The language of the texts ("en", "cn", "tw"); empty until one is chosen, then local_map
	/// gives the language.
	/// </summary>
	public static string k_gamelocal = string.Empty;
	/// <summary>
	/// The tables' version (table "version"), checked against the game server's at login.
	/// </summary>
	public static string k_gameversion = string.Empty;
	/// <summary>
	/// The terms of use, entries separated by '|'.
	/// </summary>
	public static mb_protocol k_proto = new mb_protocol();
	/// <summary>
	/// The server offered to a new account: the first one tagged (nTag not 0), else the newest.
	/// </summary>
	public static int server_goodest_id = 0;
	/// <summary>
	/// The ship IDs of the power table, once each, in table order (M3CC_SHIP_AP sorts them).
	/// </summary>
	public static int[] MAX_IDs_power = new int[0];

	//---------------------------------------------------
	public static Dictionary<int, mb_local> local_map = new Dictionary<int, mb_local>();
	public static Dictionary<string, mb_text_app> text_app_map = new Dictionary<string, mb_text_app>();
	public static Dictionary<int, mb_faq> faq_map = new Dictionary<int, mb_faq>();
	public static Dictionary<int, mb_iap> iap_map = new Dictionary<int, mb_iap>();
	public static Dictionary<int, mb_cmndef> cmndef_map = new Dictionary<int, mb_cmndef>();
	public static Dictionary<int, mb_sound> sound_map = new Dictionary<int, mb_sound>();
	public static Dictionary<string, mb_font_app> font_app_map = new Dictionary<string, mb_font_app>();
	public static Dictionary<int, mb_color_app> color_app_map = new Dictionary<int, mb_color_app>();
	public static Dictionary<int, mb_gift> gift_map = new Dictionary<int, mb_gift>();
	public static Dictionary<int, mb_server> server_map = new Dictionary<int, mb_server>();
	public static Dictionary<int, mb_power> power_map = new Dictionary<int, mb_power>();
	public static Dictionary<int, mb_vip> vip_map = new Dictionary<int, mb_vip>();
	public static Dictionary<int, mb_build> build_map = new Dictionary<int, mb_build>();
	public static Dictionary<int, mb_build_limit> build_limit_map = new Dictionary<int, mb_build_limit>();
	/// <summary>
	/// The build_limit rows again, keyed by PosAndIDToU16(nUnlockLevel, nID): the first site of a
	/// building that a command center level unlocks.
	/// </summary>
	public static Dictionary<int, mb_build_limit> build_unlock_map = new Dictionary<int, mb_build_limit>();
	public static Dictionary<int, mb_build_app> build_app_map = new Dictionary<int, mb_build_app>();
	public static Dictionary<int, mb_ship> ship_map = new Dictionary<int, mb_ship>();
	public static Dictionary<int, mb_ship_app> ship_app_map = new Dictionary<int, mb_ship_app>();
	public static Dictionary<int, mb_ship_limit> ship_limit_map = new Dictionary<int, mb_ship_limit>();
	public static Dictionary<int, mb_ship_lvlup> ship_lvlup_map = new Dictionary<int, mb_ship_lvlup>();
	public static Dictionary<int, mb_ship_made> ship_made_map = new Dictionary<int, mb_ship_made>();
	public static Dictionary<int, mb_ship_aura> ship_aura_map = new Dictionary<int, mb_ship_aura>();
	public static Dictionary<int, mb_ship_repair> ship_repair_map = new Dictionary<int, mb_ship_repair>();
	public static Dictionary<int, mb_ship_boost> ship_boost_map = new Dictionary<int, mb_ship_boost>();
	public static Dictionary<int, mb_ship_buff> ship_buff_map = new Dictionary<int, mb_ship_buff>();
	public static Dictionary<int, mb_ship_skill> ship_skill_map = new Dictionary<int, mb_ship_skill>();
	public static Dictionary<int, mb_cmd> cmd_map = new Dictionary<int, mb_cmd>();
	public static Dictionary<int, mb_honor> honor_map = new Dictionary<int, mb_honor>();
	public static Dictionary<int, mb_lvl> level_map = new Dictionary<int, mb_lvl>();
	public static Dictionary<int, mb_rank> rank_map = new Dictionary<int, mb_rank>();
	public static Dictionary<int, mb_res> res_map = new Dictionary<int, mb_res>();
	public static Dictionary<int, mb_task> task_map = new Dictionary<int, mb_task>();
	public static Dictionary<int, mb_item> item_map = new Dictionary<int, mb_item>();
	public static Dictionary<int, mb_item_app> item_app_map = new Dictionary<int, mb_item_app>();
	public static Dictionary<int, mb_item_limit> item_limit_map = new Dictionary<int, mb_item_limit>();
	public static Dictionary<int, mb_tech> tech_map = new Dictionary<int, mb_tech>();
	public static Dictionary<int, mb_tech_app> tech_app_map = new Dictionary<int, mb_tech_app>();
	public static Dictionary<int, mb_tech_limit> tech_limit_map = new Dictionary<int, mb_tech_limit>();
	public static Dictionary<int, mb_skill> skill_map = new Dictionary<int, mb_skill>();
	public static Dictionary<int, mb_skill_app> skill_app_map = new Dictionary<int, mb_skill_app>();
	public static Dictionary<int, mb_stone> stone_map = new Dictionary<int, mb_stone>();
	public static Dictionary<int, mb_stone_app> stone_app_map = new Dictionary<int, mb_stone_app>();
	public static Dictionary<int, mb_energy> energy_map = new Dictionary<int, mb_energy>();
	public static Dictionary<int, mb_daily> daily_map = new Dictionary<int, mb_daily>();
	public static Dictionary<int, mb_activity> activity_map = new Dictionary<int, mb_activity>();
	public static Dictionary<int, mb_lotto> lotto_map = new Dictionary<int, mb_lotto>();
	public static Dictionary<int, mb_daily_honor> daily_honor_map = new Dictionary<int, mb_daily_honor>();
	// TiledToInt32(x, y) -> image number of the tile
	static Dictionary<int, int> worldmap_map = new Dictionary<int, int>();
	static Dictionary<int, int> blackearth_map = new Dictionary<int, int>();
	/// <summary>
	/// The image a map tile has when no table row names one: plain earth ("zombie-tiled-43").
	/// </summary>
	const int k_tiled_img = 43;

	//---------------------------------------------------
	#region 读表
	/// <summary>
	/// The game's own table Resources/mb/&lt;name&gt;, as plain text. A table the game doesn't
	/// hold reads as an empty one.
	/// </summary>
	public static tab_asset getstr_noencrypt( string mb_name )
	{
		TextAsset ta = ( TextAsset )Resources.Load( "mb/" + mb_name, typeof( TextAsset ) );
		if ( ta == null )
		{
			return new tab_asset( xd_table.readFromBytes( new byte[0], false, false ) );
		}
		byte[] rb = ( byte[] )ta.bytes.Clone();
		return new tab_asset( xd_table.readFromBytes( rb, false, false ) );
	}

	/// <summary>
	/// The patched table &lt;patcher.m_path&gt;&lt;name&gt;.txt, deciphered through
	/// xd_gameware.Cipher; without a patch directory or a patched copy, the game's own table.
	/// </summary>
	public static tab_asset getstr_encrypt( string mb_name )
	{
		string path = patcher.m_path + mb_name + ".txt";
		if ( string.IsNullOrEmpty( patcher.m_path ) || !File.Exists( path ) )
		{
			return getstr_noencrypt( mb_name );
		}
		byte[] rb = File.ReadAllBytes( path );
		// 解密
		xd_gameware.Cipher( ref rb, false );
		return new tab_asset( xd_table.readFromBytes( rb, false, false ) );
	}

	/// <summary>
	/// A table of the patch set built into the game (Resources/mbupdate/&lt;name&gt;), deciphered;
	/// its first line is the version comment, as in every index.txt. None built in reads as an
	/// empty table.
	/// </summary>
	public static string[][] getstr_encrypt_mbupdate( string mb_name )
	{
		byte[] rb = getdata_mbupdate( mb_name );
		xd_gameware.Cipher( ref rb, false );
		return xd_table.readFromBytes( rb, false, true );
	}

	/// <summary>
	/// The bytes of a file of the built-in patch set as they are stored (enciphered), to be copied
	/// into the patch directory; an empty array when the game has none.
	/// </summary>
	public static byte[] getdata_mbupdate( string path )
	{
		TextAsset ta = ( TextAsset )Resources.Load( "mbupdate/" + path, typeof( TextAsset ) );
		if ( ta == null )
		{
			return new byte[0];
		}
		return ( byte[] )ta.bytes.Clone();
	}

	/// <summary>
	/// The deciphered bytes of &lt;patcher.m_path&gt;&lt;name&gt;.txt; an empty array when there is
	/// no patch directory or no such file.
	/// </summary>
	public static byte[] getdata_encrypt( string mb_name )
	{
		string path = patcher.m_path + mb_name + ".txt";
		if ( string.IsNullOrEmpty( patcher.m_path ) || !File.Exists( path ) )
		{
			return new byte[0];
		}
		byte[] rb = File.ReadAllBytes( path );
		xd_gameware.Cipher( ref rb, false );
		return rb;
	}

	/// <summary>
	/// "lang/name" for the tables that differ by language: the chosen language, else the one
	/// local_map gives, else the bare name.
	/// </summary>
	static string get_local_path( string s )
	{
		string lang = k_gamelocal;
		if ( string.IsNullOrEmpty( lang ) )
		{
			foreach ( mb_local ml in local_map.Values )
			{
				lang = ml.lang;
				break;
			}
		}
		if ( string.IsNullOrEmpty( lang ) )
		{
			return s;
		}
		return lang + "/" + s;
	}

	/// <summary>
	/// The number of rows of a table.
	/// </summary>
	public static int rows( string[][] t )
	{
		return t[0].Length;
	}

	/// <summary>
	/// Cell (col, row) as text; a column the table doesn't have reads empty.
	/// </summary>
	public static string col_str( string[][] t, int col, int row )
	{
		if ( col >= t.Length )
		{
			return string.Empty;
		}
		return t[col][row];
	}

	/// <summary>
	/// Cell (col, row) as a whole number; empty reads 0.
	/// </summary>
	public static int col_int( string[][] t, int col, int row )
	{
		string s = col_str( t, col, row ).Trim();
		if ( s.Length == 0 )
		{
			return 0;
		}
		return int.Parse( s, NumberStyles.Integer, CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// Cell (col, row) as a number with a decimal point; empty reads 0.
	/// </summary>
	public static float col_float( string[][] t, int col, int row )
	{
		string s = col_str( t, col, row ).Trim();
		if ( s.Length == 0 )
		{
			return 0f;
		}
		return float.Parse( s, NumberStyles.Float, CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// Cell (col, row) as a list of whole numbers separated by commas; empty reads an empty list.
	/// </summary>
	public static int[] col_ints( string[][] t, int col, int row )
	{
		string s = col_str( t, col, row ).Trim();
		if ( s.Length == 0 )
		{
			return new int[0];
		}
		string[] parts = s.Split( ',' );
		int[] n = new int[parts.Length];
		for ( int i = 0; i < parts.Length; ++i )
		{
			n[i] = int.Parse( parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture );
		}
		return n;
	}
	#endregion 读表

	//---------------------------------------------------
	#region 键
	/// <summary>
	/// One key from an ID and a site or level (0-255): the ID above the low byte.
	/// PosAndIDToU16(7, 3) is 0x0703.
	/// </summary>
	public static int PosAndIDToU16( int nID, int nPos )
	{
		return ( nID << 8 ) | ( nPos & 0xFF );
	}

	/// <summary>
	/// One key from two numbers (the second 0-65535): the first above the low half.
	/// LvAndIDToInt32(2, 5) is 0x00020005.
	/// </summary>
	public static int LvAndIDToInt32( int nHigh, int nLow )
	{
		return ( nHigh << 16 ) | ( nLow & 0xFFFF );
	}

	/// <summary>
	/// One key from a tile's coordinates: x in the high half.
	/// </summary>
	public static int TiledToInt32( UInt16 x, UInt16 y )
	{
		return ( x << 16 ) | y;
	}
	#endregion 键

	//---------------------------------------------------
	/// <summary>
	/// The text of a tag in the chosen language. A tag the text table doesn't hold gives szDefault
	/// when one is given, else the tag itself.
	/// </summary>
	public static string GetLangByTag( string szTag, string szDefault = null )
	{
		mb_text_app sc;
		if ( !string.IsNullOrEmpty( szTag ) && text_app_map.TryGetValue( szTag, out sc ) )
		{
			return sc.lang;
		}
		if ( szDefault != null )
		{
			return szDefault;
		}
		return szTag;
	}

	/// <summary>
	/// The image number of a tile of the black earth (table "blackearth": x, y, image).
	/// </summary>
	public static int GetBlackTile( int x, int y )
	{
		int n;
		if ( blackearth_map.TryGetValue( TiledToInt32( ( UInt16 )x, ( UInt16 )y ), out n ) )
		{
			return n;
		}
		return k_tiled_img;
	}

	/// <summary>
	/// The image number of a tile of the world map (table "worldmap": x, y, image).
	/// </summary>
	public static int GetTiledImg( int x, int y )
	{
		int n;
		if ( worldmap_map.TryGetValue( TiledToInt32( ( UInt16 )x, ( UInt16 )y ), out n ) )
		{
			return n;
		}
		return k_tiled_img;
	}

	/// <summary>
	/// The IAP package that a purchase item stands for: the item's giveData1 (0 when the item
	/// table doesn't hold it).
	/// </summary>
	public static int GetID_iap( int nItemID )
	{
		mb_item item;
		if ( item_map.TryGetValue( nItemID, out item ) )
		{
			return item.giveData1;
		}
		return 0;
	}

	//---------------------------------------------------
	/// <summary>
	/// Reads every table. Offline, only the game's own tables are read; otherwise patched copies
	/// come first.
	/// </summary>
	public static void init()
	{
		if ( login.playoffline )
		{
			getstr = new getstr_pt( getstr_noencrypt );
		}
		else
		{
			getstr = new getstr_pt( getstr_encrypt );
		}
		mb_local_init();
		mb_text_app_init();
		mb_protocol_init();
		mb_faq_init();
		mb_iap_init();
		mb_version_init();
		mb_cmndef_init();
		mb_sound_init();
		mb_font_app_init();
		mb_color_app_init();
		mb_gift_init();
		mb_server_init();
		mb_power_init();
		mb_vip_init();
		mb_build_init();
		mb_build_limit_init();
		mb_build_app_init();
		mb_ship_init();
		mb_ship_app_init();
		mb_ship_limit_init();
		mb_ship_lvlup_init();
		mb_ship_made_init();
		mb_ship_aura_init();
		mb_ship_repair_init();
		mb_ship_boost_init();
		mb_ship_buff_init();
		mb_ship_skill_init();
		mb_cmd_init();
		mb_honor_init();
		mb_level_init();
		mb_rank_init();
		mb_res_init();
		mb_task_init();
		mb_item_init();
		mb_item_app_init();
		mb_item_limit_init();
		mb_tech_init();
		mb_tech_app_init();
		mb_tech_limit_init();
		mb_skill_init();
		mb_skill_app_init();
		mb_stone_init();
		mb_stone_app_init();
		mb_energy_init();
		mb_daily_init();
		mb_activity_init();
		mb_lotto_init();
		mb_daily_honor_init();
		mb_worldmap_init();
		TileProtocol.mb_server_sp.init();
		mb_build_sp.init();
		mb_deck_sp.init();
		mb_horde_sp.init();
		mb_horde_shop_sp.init();
		mb_explore_sp.init();
		mb_gamelvl_sp.init();
		mb_fund_sp.init();
		mb_mech_sp.init();
		mb_kingwar_sp.init();
		mb_boss_sp.init();
		mb_fortress.init();
		mb_autoname_sp.init();
	}

	//---------------------------------------------------
	#region 语言
	// local: lang (the language used until one is chosen)
	public static void mb_local_init()
	{
		local_map.Clear();
		string[][] t = getstr( "local" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_local r = new mb_local();
			r.lang = col_str( t, 0, i );
			local_map[i] = r;
		}
	}

	// <lang>/text_app: szTag, lang
	public static void mb_text_app_init()
	{
		text_app_map.Clear();
		string[][] t = getstr( get_local_path( "text_app" ) ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_text_app r = new mb_text_app();
			r.szTag = col_str( t, 0, i );
			r.lang = col_str( t, 1, i );
			text_app_map[r.szTag] = r;
		}
	}

	// <lang>/protocol: one entry a row, joined with '|'
	public static void mb_protocol_init()
	{
		string[][] t = getstr( get_local_path( "protocol" ) ).strAsset;
		k_proto = new mb_protocol();
		k_proto.proto = string.Join( "|", t[0] );
	}

	// <lang>/faq: nID, faq, szIconAddr
	public static void mb_faq_init()
	{
		faq_map.Clear();
		string[][] t = getstr( get_local_path( "faq" ) ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_faq r = new mb_faq();
			r.nID = col_int( t, 0, i );
			r.faq = col_str( t, 1, i );
			r.szIconAddr = col_str( t, 2, i );
			faq_map[r.nID] = r;
		}
	}

	// <lang>/iap: nID, nGemCount, Price, discount, flags, szName, hordePoint, vipPoint, priceOld, szGift
	public static void mb_iap_init()
	{
		iap_map.Clear();
		string[][] t = getstr( get_local_path( "iap" ) ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_iap r = new mb_iap();
			r.nID = col_int( t, 0, i );
			r.nGemCount = col_int( t, 1, i );
			r.Price = col_float( t, 2, i );
			r.discount = col_float( t, 3, i );
			r.flags = col_int( t, 4, i );
			r.szName = col_str( t, 5, i );
			r.hordePoint = col_int( t, 6, i );
			r.vipPoint = col_int( t, 7, i );
			r.priceOld = col_float( t, 8, i );
			r.szGift = col_str( t, 9, i );
			iap_map[r.nID] = r;
		}
	}

	// version: the tables' version in the first cell
	public static void mb_version_init()
	{
		string[][] t = getstr( "version" ).strAsset;
		k_gameversion = ( rows( t ) > 0 ) ? t[0][0] : string.Empty;
	}
	#endregion 语言

	//---------------------------------------------------
	#region 通用
	// cmndef: nID, fVal
	public static void mb_cmndef_init()
	{
		cmndef_map.Clear();
		string[][] t = getstr( "cmndef" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_cmndef r = new mb_cmndef();
			r.nID = col_int( t, 0, i );
			r.fVal = col_float( t, 1, i );
			cmndef_map[r.nID] = r;
		}
	}

	// sound: nID, szPath, szName
	public static void mb_sound_init()
	{
		sound_map.Clear();
		string[][] t = getstr( "sound" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_sound r = new mb_sound();
			r.nID = col_int( t, 0, i );
			r.szPath = col_str( t, 1, i );
			r.szName = col_str( t, 2, i );
			sound_map[r.nID] = r;
		}
	}

	// font_app: szID, fVal, szDesc
	public static void mb_font_app_init()
	{
		font_app_map.Clear();
		string[][] t = getstr( "font_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_font_app r = new mb_font_app();
			r.szID = col_str( t, 0, i );
			r.fVal = col_float( t, 1, i );
			r.szDesc = col_str( t, 2, i );
			font_app_map[r.szID] = r;
		}
	}

	// color_app: szName, nID, nCup, rgb ("r,g,b")
	public static void mb_color_app_init()
	{
		color_app_map.Clear();
		string[][] t = getstr( "color_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_color_app r = new mb_color_app();
			r.szName = col_str( t, 0, i );
			r.nID = col_int( t, 1, i );
			r.nCup = col_int( t, 2, i );
			int[] rgb = col_ints( t, 3, i );
			Array.Copy( rgb, r.rgb, Math.Min( rgb.Length, r.rgb.Length ) );
			color_app_map[r.nID] = r;
		}
	}

	// gift: nID, szGift, szDesc
	public static void mb_gift_init()
	{
		gift_map.Clear();
		string[][] t = getstr( "gift" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_gift r = new mb_gift();
			r.nID = col_int( t, 0, i );
			r.szGift = col_str( t, 1, i );
			r.szDesc = col_str( t, 2, i );
			gift_map[r.nID] = r;
		}
	}

	// server: nID, szAreaName, nTag, TileID, byPos
	public static void mb_server_init()
	{
		server_map.Clear();
		server_goodest_id = 0;
		int nTagged = 0;
		string[][] t = getstr( "server" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_server r = new mb_server();
			r.nID = col_int( t, 0, i );
			r.szAreaName = col_str( t, 1, i );
			r.nTag = col_int( t, 2, i );
			r.TileID = col_int( t, 3, i );
			r.byPos = col_int( t, 4, i );
			server_map[r.nID] = r;
			if ( nTagged == 0 && r.nTag != 0 )
			{
				nTagged = r.nID;
			}
			server_goodest_id = Math.Max( server_goodest_id, r.nID );
		}
		if ( nTagged != 0 )
		{
			server_goodest_id = nTagged;
		}
	}

	// power: nLevel, nShipID, nPower; key LvAndIDToInt32(nLevel, nShipID)
	public static void mb_power_init()
	{
		power_map.Clear();
		List<int> IDs = new List<int>();
		string[][] t = getstr( "power" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_power r = new mb_power();
			r.nLevel = col_int( t, 0, i );
			r.nShipID = col_int( t, 1, i );
			r.nPower = col_int( t, 2, i );
			power_map[LvAndIDToInt32( r.nLevel, r.nShipID )] = r;
			if ( !IDs.Contains( r.nShipID ) )
			{
				IDs.Add( r.nShipID );
			}
		}
		MAX_IDs_power = IDs.ToArray();
	}

	// vip: nID, payGem, nBuildTE, nWaitForTE, nMarchTE, nPayEnergyTimes, nEveryDayArenaTimes,
	// nSpeedUpFree, nResGrowUp, nMarchSpeedUp, nBuildSpeedUp, nShipMadeUp, nTechDevUp, nPropMadeUp,
	// nAP, nHP, nMarchNPCSpeedUp
	public static void mb_vip_init()
	{
		vip_map.Clear();
		string[][] t = getstr( "vip" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_vip r = new mb_vip();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.payGem = col_int( t, c++, i );
			r.nBuildTE = col_int( t, c++, i );
			r.nWaitForTE = col_int( t, c++, i );
			r.nMarchTE = col_int( t, c++, i );
			r.nPayEnergyTimes = col_int( t, c++, i );
			r.nEveryDayArenaTimes = col_int( t, c++, i );
			r.nSpeedUpFree = col_int( t, c++, i );
			r.nResGrowUp = col_int( t, c++, i );
			r.nMarchSpeedUp = col_int( t, c++, i );
			r.nBuildSpeedUp = col_int( t, c++, i );
			r.nShipMadeUp = col_int( t, c++, i );
			r.nTechDevUp = col_int( t, c++, i );
			r.nPropMadeUp = col_int( t, c++, i );
			r.nAP = col_int( t, c++, i );
			r.nHP = col_int( t, c++, i );
			r.nMarchNPCSpeedUp = col_int( t, c++, i );
			vip_map[r.nID] = r;
		}
	}
	#endregion 通用

	//---------------------------------------------------
	#region 建筑
	// build: nID, nLevel, priceMetal, priceOil, priceSilicon, priceUranium, priceGold, nTime,
	// nCapacity; key PosAndIDToU16(nID, nLevel)
	public static void mb_build_init()
	{
		build_map.Clear();
		string[][] t = getstr( "build" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_build r = new mb_build();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.nLevel = col_int( t, c++, i );
			r.priceMetal = col_int( t, c++, i );
			r.priceOil = col_int( t, c++, i );
			r.priceSilicon = col_int( t, c++, i );
			r.priceUranium = col_int( t, c++, i );
			r.priceGold = col_int( t, c++, i );
			r.nTime = col_int( t, c++, i );
			r.nCapacity = col_int( t, c++, i );
			build_map[PosAndIDToU16( r.nID, r.nLevel )] = r;
		}
	}

	// build_limit: nID, nPosID, nUnlockLevel; key PosAndIDToU16(nID, nPosID)
	public static void mb_build_limit_init()
	{
		build_limit_map.Clear();
		build_unlock_map.Clear();
		string[][] t = getstr( "build_limit" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_build_limit r = new mb_build_limit();
			r.nID = col_int( t, 0, i );
			r.nPosID = col_int( t, 1, i );
			r.nUnlockLevel = col_int( t, 2, i );
			build_limit_map[PosAndIDToU16( r.nID, r.nPosID )] = r;
			int kUnlock = PosAndIDToU16( r.nUnlockLevel, r.nID );
			if ( !build_unlock_map.ContainsKey( kUnlock ) )
			{
				build_unlock_map.Add( kUnlock, r );
			}
		}
	}

	// build_app: nID, szName, szDesc, szIconAddr, szBaseAddr
	public static void mb_build_app_init()
	{
		build_app_map.Clear();
		string[][] t = getstr( "build_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_build_app r = new mb_build_app();
			r.nID = col_int( t, 0, i );
			r.szName = col_str( t, 1, i );
			r.szDesc = col_str( t, 2, i );
			r.szIconAddr = col_str( t, 3, i );
			r.szBaseAddr = col_str( t, 4, i );
			build_app_map[r.nID] = r;
		}
	}
	#endregion 建筑

	//---------------------------------------------------
	#region 战舰
	// ship: nID, nSubtype, nAP, nAC, nHP, nHit, nDodge, nCrit, nStamina, nCapacity
	public static void mb_ship_init()
	{
		ship_map.Clear();
		string[][] t = getstr( "ship" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship r = new mb_ship();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.nSubtype = col_int( t, c++, i );
			r.nAP = col_int( t, c++, i );
			r.nAC = col_int( t, c++, i );
			r.nHP = col_int( t, c++, i );
			r.nHit = col_int( t, c++, i );
			r.nDodge = col_int( t, c++, i );
			r.nCrit = col_int( t, c++, i );
			r.nStamina = col_int( t, c++, i );
			r.nCapacity = col_int( t, c++, i );
			ship_map[r.nID] = r;
		}
	}

	// ship_app: nID, szName, szDesc, szIconAddr, szBaseAddr, szFleetAddr
	public static void mb_ship_app_init()
	{
		ship_app_map.Clear();
		string[][] t = getstr( "ship_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_app r = new mb_ship_app();
			r.nID = col_int( t, 0, i );
			r.szName = col_str( t, 1, i );
			r.szDesc = col_str( t, 2, i );
			r.szIconAddr = col_str( t, 3, i );
			r.szBaseAddr = col_str( t, 4, i );
			r.szFleetAddr = col_str( t, 5, i );
			ship_app_map[r.nID] = r;
		}
	}

	// ship_limit: nID, nUnlockGrade
	public static void mb_ship_limit_init()
	{
		ship_limit_map.Clear();
		string[][] t = getstr( "ship_limit" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_limit r = new mb_ship_limit();
			r.nID = col_int( t, 0, i );
			r.nUnlockGrade = col_int( t, 1, i );
			ship_limit_map[r.nID] = r;
		}
	}

	// ship_lvlup: nID, priceMetal, priceOil, priceSilicon, priceUranium, priceGold, nTimeCount,
	// priceItem ("item ID,count")
	public static void mb_ship_lvlup_init()
	{
		ship_lvlup_map.Clear();
		string[][] t = getstr( "ship_lvlup" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_lvlup r = new mb_ship_lvlup();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.priceMetal = col_int( t, c++, i );
			r.priceOil = col_int( t, c++, i );
			r.priceSilicon = col_int( t, c++, i );
			r.priceUranium = col_int( t, c++, i );
			r.priceGold = col_int( t, c++, i );
			r.nTimeCount = col_int( t, c++, i );
			int[] items = col_ints( t, c++, i );
			Array.Copy( items, r.priceItem, Math.Min( items.Length, r.priceItem.Length ) );
			ship_lvlup_map[r.nID] = r;
		}
	}

	// ship_made: nID, priceMetal, priceOil, priceSilicon, priceUnrauim, priceGold, nTime
	public static void mb_ship_made_init()
	{
		ship_made_map.Clear();
		string[][] t = getstr( "ship_made" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_made r = new mb_ship_made();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.priceMetal = col_int( t, c++, i );
			r.priceOil = col_int( t, c++, i );
			r.priceSilicon = col_int( t, c++, i );
			r.priceUnrauim = col_int( t, c++, i );
			r.priceGold = col_int( t, c++, i );
			r.nTime = col_int( t, c++, i );
			ship_made_map[r.nID] = r;
		}
	}

	// ship_aura: nID, dmg, crit, anti_dmg, anti_dmgHM
	public static void mb_ship_aura_init()
	{
		ship_aura_map.Clear();
		string[][] t = getstr( "ship_aura" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_aura r = new mb_ship_aura();
			r.nID = col_int( t, 0, i );
			r.dmg = col_int( t, 1, i );
			r.crit = col_int( t, 2, i );
			r.anti_dmg = col_int( t, 3, i );
			r.anti_dmgHM = col_int( t, 4, i );
			ship_aura_map[r.nID] = r;
		}
	}

	// ship_repair: nID, priceGold, priceGem
	public static void mb_ship_repair_init()
	{
		ship_repair_map.Clear();
		string[][] t = getstr( "ship_repair" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_repair r = new mb_ship_repair();
			r.nID = col_int( t, 0, i );
			r.priceGold = col_int( t, 1, i );
			r.priceGem = col_float( t, 2, i );
			ship_repair_map[r.nID] = r;
		}
	}

	// ship_boost: nID, nUnlockGrade
	public static void mb_ship_boost_init()
	{
		ship_boost_map.Clear();
		string[][] t = getstr( "ship_boost" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_boost r = new mb_ship_boost();
			r.nID = col_int( t, 0, i );
			r.nUnlockGrade = col_int( t, 1, i );
			ship_boost_map[r.nID] = r;
		}
	}

	// ship_buff: nID, byRound, byObjType, byKeepTurn, byDelAttack, byDelBehit, byLifePct, nLifeVal,
	// byLifePctOut, byDmgPct, byAntiDmgPct, byDotPct, byOP, nStatus, szFX, szIconAddr
	public static void mb_ship_buff_init()
	{
		ship_buff_map.Clear();
		string[][] t = getstr( "ship_buff" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_buff r = new mb_ship_buff();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.byRound = col_int( t, c++, i );
			r.byObjType = col_int( t, c++, i );
			r.byKeepTurn = col_int( t, c++, i );
			r.byDelAttack = col_int( t, c++, i );
			r.byDelBehit = col_int( t, c++, i );
			r.byLifePct = col_int( t, c++, i );
			r.nLifeVal = col_int( t, c++, i );
			r.byLifePctOut = col_int( t, c++, i );
			r.byDmgPct = col_int( t, c++, i );
			r.byAntiDmgPct = col_int( t, c++, i );
			r.byDotPct = col_int( t, c++, i );
			r.byOP = col_int( t, c++, i );
			r.nStatus = col_int( t, c++, i );
			r.szFX = col_str( t, c++, i );
			r.szIconAddr = col_str( t, c++, i );
			ship_buff_map[r.nID] = r;
		}
	}

	// ship_skill: nShipID, nSKILL, byProb, nDEBUFF
	public static void mb_ship_skill_init()
	{
		ship_skill_map.Clear();
		string[][] t = getstr( "ship_skill" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_ship_skill r = new mb_ship_skill();
			r.nShipID = col_int( t, 0, i );
			r.nSKILL = col_int( t, 1, i );
			r.byProb = col_int( t, 2, i );
			r.nDEBUFF = col_int( t, 3, i );
			ship_skill_map[r.nShipID] = r;
		}
	}
	#endregion 战舰

	//---------------------------------------------------
	#region 等级
	// cmd: nLevel, nSucc, nArmy
	public static void mb_cmd_init()
	{
		cmd_map.Clear();
		string[][] t = getstr( "cmd" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_cmd r = new mb_cmd();
			r.nLevel = col_int( t, 0, i );
			r.nSucc = col_int( t, 1, i );
			r.nArmy = col_int( t, 2, i );
			cmd_map[r.nLevel] = r;
		}
	}

	// honor: nLevel, nHonor
	public static void mb_honor_init()
	{
		honor_map.Clear();
		string[][] t = getstr( "honor" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_honor r = new mb_honor();
			r.nLevel = col_int( t, 0, i );
			r.nHonor = col_int( t, 1, i );
			honor_map[r.nLevel] = r;
		}
	}

	// level: nLevel, nExp, nArmy
	public static void mb_level_init()
	{
		level_map.Clear();
		string[][] t = getstr( "level" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_lvl r = new mb_lvl();
			r.nLevel = col_int( t, 0, i );
			r.nExp = col_int( t, 1, i );
			r.nArmy = col_int( t, 2, i );
			level_map[r.nLevel] = r;
		}
	}

	// rank: nRank, nLvl, nGold, nHonor
	public static void mb_rank_init()
	{
		rank_map.Clear();
		string[][] t = getstr( "rank" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_rank r = new mb_rank();
			r.nRank = col_int( t, 0, i );
			r.nLvl = col_int( t, 1, i );
			r.nGold = col_int( t, 2, i );
			r.nHonor = col_int( t, 3, i );
			rank_map[r.nRank] = r;
		}
	}

	// res: nID, nLevel, nVal; key PosAndIDToU16(nID, nLevel)
	public static void mb_res_init()
	{
		res_map.Clear();
		string[][] t = getstr( "res" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_res r = new mb_res();
			r.nID = col_int( t, 0, i );
			r.nLevel = col_int( t, 1, i );
			r.nVal = col_int( t, 2, i );
			res_map[PosAndIDToU16( r.nID, r.nLevel )] = r;
		}
	}
	#endregion 等级

	//---------------------------------------------------
	#region 任务与道具
	// task: nID, nType, szName, doneConditions, nSortVal, giveExp, giveGem, giveHonor, giveGold,
	// giveMetal, giveOil, giveSilicon, giveUnranium, giveItem, giveShip, szFini, szDesc, szIconAddr
	public static void mb_task_init()
	{
		task_map.Clear();
		string[][] t = getstr( "task" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_task r = new mb_task();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.nType = col_int( t, c++, i );
			r.szName = col_str( t, c++, i );
			r.doneConditions = col_ints( t, c++, i );
			r.nSortVal = col_int( t, c++, i );
			r.giveExp = col_int( t, c++, i );
			r.giveGem = col_int( t, c++, i );
			r.giveHonor = col_int( t, c++, i );
			r.giveGold = col_int( t, c++, i );
			r.giveMetal = col_int( t, c++, i );
			r.giveOil = col_int( t, c++, i );
			r.giveSilicon = col_int( t, c++, i );
			r.giveUnranium = col_int( t, c++, i );
			r.giveItem = col_ints( t, c++, i );
			r.giveShip = col_ints( t, c++, i );
			r.szFini = col_str( t, c++, i );
			r.szDesc = col_str( t, c++, i );
			r.szIconAddr = col_str( t, c++, i );
			task_map[r.nID] = r;
		}
	}

	// item: nID, nMadeTime, priceMetal, priceOil, priceSilicon, priceUnranium, priceGold,
	// priceProps, priceDiamond, giveMetal, giveOil, giveSilicon, giveUnranium, giveGold,
	// giveDiamond, giveProps, giveData1, nTimeout, canBeBuy, priceCup
	public static void mb_item_init()
	{
		item_map.Clear();
		string[][] t = getstr( "item" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_item r = new mb_item();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.nMadeTime = col_int( t, c++, i );
			r.priceMetal = col_int( t, c++, i );
			r.priceOil = col_int( t, c++, i );
			r.priceSilicon = col_int( t, c++, i );
			r.priceUnranium = col_int( t, c++, i );
			r.priceGold = col_int( t, c++, i );
			r.priceProps = col_ints( t, c++, i );
			r.priceDiamond = col_int( t, c++, i );
			r.giveMetal = col_int( t, c++, i );
			r.giveOil = col_int( t, c++, i );
			r.giveSilicon = col_int( t, c++, i );
			r.giveUnranium = col_int( t, c++, i );
			r.giveGold = col_int( t, c++, i );
			r.giveDiamond = col_int( t, c++, i );
			r.giveProps = col_ints( t, c++, i );
			r.giveData1 = col_int( t, c++, i );
			r.nTimeout = col_int( t, c++, i );
			r.canBeBuy = col_int( t, c++, i );
			r.priceCup = col_int( t, c++, i );
			item_map[r.nID] = r;
		}
	}

	// item_app: nID, szName, szDesc, nType, szIconAddr, nSortVal, canBeUse, szSrcDesc, propGrade
	public static void mb_item_app_init()
	{
		item_app_map.Clear();
		string[][] t = getstr( "item_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_item_app r = new mb_item_app();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.szName = col_str( t, c++, i );
			r.szDesc = col_str( t, c++, i );
			r.nType = col_int( t, c++, i );
			r.szIconAddr = col_str( t, c++, i );
			r.nSortVal = col_int( t, c++, i );
			r.canBeUse = col_int( t, c++, i );
			r.szSrcDesc = col_str( t, c++, i );
			r.propGrade = col_int( t, c++, i );
			item_app_map[r.nID] = r;
		}
	}

	// item_limit: nID, nUnlockGrade, nSortVal, nType
	public static void mb_item_limit_init()
	{
		item_limit_map.Clear();
		string[][] t = getstr( "item_limit" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_item_limit r = new mb_item_limit();
			r.nID = col_int( t, 0, i );
			r.nUnlockGrade = col_int( t, 1, i );
			r.nSortVal = col_int( t, 2, i );
			r.nType = col_int( t, 3, i );
			item_limit_map[r.nID] = r;
		}
	}
	#endregion 任务与道具

	//---------------------------------------------------
	#region 科技与技能
	// tech: nID, nLevel, nUpVal, priceMetal, priceOil, priceSilicon, priceUnranium, priceGold,
	// nTimeCount; key PosAndIDToU16(nID, nLevel)
	public static void mb_tech_init()
	{
		tech_map.Clear();
		string[][] t = getstr( "tech" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_tech r = new mb_tech();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.nLevel = col_int( t, c++, i );
			r.nUpVal = col_int( t, c++, i );
			r.priceMetal = col_int( t, c++, i );
			r.priceOil = col_int( t, c++, i );
			r.priceSilicon = col_int( t, c++, i );
			r.priceUnranium = col_int( t, c++, i );
			r.priceGold = col_int( t, c++, i );
			r.nTimeCount = col_int( t, c++, i );
			tech_map[PosAndIDToU16( r.nID, r.nLevel )] = r;
		}
	}

	// tech_app: nID, szName, szDesc, szIconAddr
	public static void mb_tech_app_init()
	{
		tech_app_map.Clear();
		string[][] t = getstr( "tech_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_tech_app r = new mb_tech_app();
			r.nID = col_int( t, 0, i );
			r.szName = col_str( t, 1, i );
			r.szDesc = col_str( t, 2, i );
			r.szIconAddr = col_str( t, 3, i );
			tech_app_map[r.nID] = r;
		}
	}

	// tech_limit: nID, nUnlockGrade
	public static void mb_tech_limit_init()
	{
		tech_limit_map.Clear();
		string[][] t = getstr( "tech_limit" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_tech_limit r = new mb_tech_limit();
			r.nID = col_int( t, 0, i );
			r.nUnlockGrade = col_int( t, 1, i );
			tech_limit_map[r.nID] = r;
		}
	}

	// skill: nID, nLevel, nUpVal, priceMadal; key PosAndIDToU16(nID, nLevel)
	public static void mb_skill_init()
	{
		skill_map.Clear();
		string[][] t = getstr( "skill" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_skill r = new mb_skill();
			r.nID = col_int( t, 0, i );
			r.nLevel = col_int( t, 1, i );
			r.nUpVal = col_int( t, 2, i );
			r.priceMadal = col_int( t, 3, i );
			skill_map[PosAndIDToU16( r.nID, r.nLevel )] = r;
		}
	}

	// skill_app: nID, szName, szDesc, szDesc1, szIconAddr
	public static void mb_skill_app_init()
	{
		skill_app_map.Clear();
		string[][] t = getstr( "skill_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_skill_app r = new mb_skill_app();
			r.nID = col_int( t, 0, i );
			r.szName = col_str( t, 1, i );
			r.szDesc = col_str( t, 2, i );
			r.szDesc1 = col_str( t, 3, i );
			r.szIconAddr = col_str( t, 4, i );
			skill_app_map[r.nID] = r;
		}
	}

	// stone: nID, level, UpAP, UpHP, priceStone; key PosAndIDToU16(nID, level)
	public static void mb_stone_init()
	{
		stone_map.Clear();
		string[][] t = getstr( "stone" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_stone r = new mb_stone();
			r.nID = col_int( t, 0, i );
			r.level = col_int( t, 1, i );
			r.UpAP = col_float( t, 2, i );
			r.UpHP = col_float( t, 3, i );
			r.priceStone = col_int( t, 4, i );
			stone_map[PosAndIDToU16( r.nID, r.level )] = r;
		}
	}

	// stone_app: nID, szName
	public static void mb_stone_app_init()
	{
		stone_app_map.Clear();
		string[][] t = getstr( "stone_app" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_stone_app r = new mb_stone_app();
			r.nID = col_int( t, 0, i );
			r.szName = col_str( t, 1, i );
			stone_app_map[r.nID] = r;
		}
	}
	#endregion 科技与技能

	//---------------------------------------------------
	#region 活动
	// energy: nTimes, n, priceGem; key nTimes (the how-manyth purchase of the day)
	public static void mb_energy_init()
	{
		energy_map.Clear();
		string[][] t = getstr( "energy" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_energy r = new mb_energy();
			r.nTimes = col_int( t, 0, i );
			r.n = col_int( t, 1, i );
			r.priceGem = col_int( t, 2, i );
			energy_map[r.nTimes] = r;
		}
	}

	// daily: nID, nVipPoint, nDiamond, propList
	public static void mb_daily_init()
	{
		daily_map.Clear();
		string[][] t = getstr( "daily" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_daily r = new mb_daily();
			r.nID = col_int( t, 0, i );
			r.nVipPoint = col_int( t, 1, i );
			r.nDiamond = col_int( t, 2, i );
			r.propList = col_ints( t, 3, i );
			daily_map[r.nID] = r;
		}
	}

	// activity: nID, szName, op, byLevel, byVIP, byVIP2, byDayTimes, szDesc, byData, szIconAddr
	public static void mb_activity_init()
	{
		activity_map.Clear();
		string[][] t = getstr( "activity" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_activity r = new mb_activity();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.szName = col_str( t, c++, i );
			r.op = col_int( t, c++, i );
			r.byLevel = col_int( t, c++, i );
			r.byVIP = col_int( t, c++, i );
			r.byVIP2 = col_int( t, c++, i );
			r.byDayTimes = col_int( t, c++, i );
			r.szDesc = col_str( t, c++, i );
			r.byData = col_int( t, c++, i );
			r.szIconAddr = col_str( t, c++, i );
			activity_map[r.nID] = r;
		}
	}

	// lotto: nID, priceGem, nTimes, szName, szDesc, szIconAddr, szExp
	public static void mb_lotto_init()
	{
		lotto_map.Clear();
		string[][] t = getstr( "lotto" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_lotto r = new mb_lotto();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.priceGem = col_int( t, c++, i );
			r.nTimes = col_int( t, c++, i );
			r.szName = col_str( t, c++, i );
			r.szDesc = col_str( t, c++, i );
			r.szIconAddr = col_str( t, c++, i );
			r.szExp = col_str( t, c++, i );
			lotto_map[r.nID] = r;
		}
	}

	// daily_honor: nID, honorNum, priceGold, priceGems, szName, szDesc, szIconAddr
	public static void mb_daily_honor_init()
	{
		daily_honor_map.Clear();
		string[][] t = getstr( "daily_honor" ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			mb_daily_honor r = new mb_daily_honor();
			int c = 0;
			r.nID = col_int( t, c++, i );
			r.honorNum = col_int( t, c++, i );
			r.priceGold = col_int( t, c++, i );
			r.priceGems = col_int( t, c++, i );
			r.szName = col_str( t, c++, i );
			r.szDesc = col_str( t, c++, i );
			r.szIconAddr = col_str( t, c++, i );
			daily_honor_map[r.nID] = r;
		}
	}
	#endregion 活动

	//---------------------------------------------------
	// worldmap, blackearth: x, y, image number of the tile ("zombie-tiled-NN")
	public static void mb_worldmap_init()
	{
		read_tiles( "worldmap", worldmap_map );
		read_tiles( "blackearth", blackearth_map );
	}

	static void read_tiles( string mb_name, Dictionary<int, int> map )
	{
		map.Clear();
		string[][] t = getstr( mb_name ).strAsset;
		for ( int i = 0, n = rows( t ); i < n; ++i )
		{
			UInt16 x = ( UInt16 )col_int( t, 0, i );
			UInt16 y = ( UInt16 )col_int( t, 1, i );
			map[TiledToInt32( x, y )] = col_int( t, 2, i );
		}
	}
}
