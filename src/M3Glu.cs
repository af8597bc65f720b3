/*
 * Reads a two-row table from the asset path "glu_app_ui", optionally under a language folder, and
 * stores it in a static map from tag to text. GetLangByTag returns the stored text for a tag, or
 * the tag itself if the tag is absent, so Init must run first. Row 0 holds the tags and row 1
 * holds the texts, matched by column. Init clears the map before loading.
 */
using UnityEngine;
using System.Collections.Generic;

public static class M3Glu
{
	static Dictionary< string, mb_text_app > glu_app_ui_map = new Dictionary<string, mb_text_app>(10);

	public static string GetLangByTag( string szTag )
	{
		if ( glu_app_ui_map.ContainsKey( szTag ) )
		{
			mb_text_app sc = glu_app_ui_map[ szTag ];
			return sc.lang;
		}
		return szTag;	// 或是 string.Empty...我看不如 survive
	}

	public static void Init(string lang)
	{
		glu_app_ui_map.Clear();
		//
		string path = GetPath( lang, "glu_app_ui");
		string[][] strAsset = mb.getstr_noencrypt(path).strAsset;
		if ( strAsset[ 0 ].Length == 0 ){ return; }	// 0 token 代表其data是空的
		for ( int i = 0, iCnt = strAsset[0].Length; i < iCnt; ++i )
		{
			mb_text_app node = new mb_text_app();
			node.szTag = strAsset[ 0 ][ i ];
			node.lang = strAsset[ 1 ][ i ];
			//
			glu_app_ui_map.Add( node.szTag, node );
		}
	}

	static string GetPath(string lang, string s)
	{
		string path2 = s;
		if (string.IsNullOrEmpty(lang))
		{
			return s;
		}
		// For lang "en" and s "glu_app_ui" this gives "en/glu_app_ui". A null or empty lang
		// returns s unchanged.
		path2 = lang + "/" + s;
		return path2;
	}
}
