/*
 * Loads seven alliance tables into static dictionaries and works out where a point total stands
 * among donation stages. Each map is cleared and refilled row by row, and a later row with the
 * same key replaces an earlier one. Two maps use combined keys built by mb.LvAndIDToInt32 and
 * mb.PosAndIDToU16, so a lookup must build its key the same way. The four public stage helpers
 * share GetStage and GetToEnd, which walk the kind and end-point pairs in a row's MultiStage,
 * limited by its StageNum.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The alliance tables, read by mb.init (see mb for the table format; cells in the order of the
/// row class's fields).
/// </summary>
public static class mb_horde_sp
{
	// horde: key nLevel
	public static Dictionary<int, mb_horde> horde_map = new Dictionary<int, mb_horde>();
	// horde_skill: key mb.LvAndIDToInt32(nID, nLevel)
	public static Dictionary<int, mb_horde_skill> horde_skill_map = new Dictionary<int, mb_horde_skill>();
	public static Dictionary<int, mb_horde_skill_app> horde_skill_app_map = new Dictionary<int, mb_horde_skill_app>();
	public static Dictionary<int, mb_horde_skill_limit> horde_skill_limit_map = new Dictionary<int, mb_horde_skill_limit>();
	public static Dictionary<int, mb_horde_challenge> horde_challenge_map = new Dictionary<int, mb_horde_challenge>();
	// horde_gather: key mb.PosAndIDToU16(nResType, dijici)
	public static Dictionary<int, mb_horde_gather> horde_gather_map = new Dictionary<int, mb_horde_gather>();
	public static Dictionary<int, mb_donate_res> donate_res_map = new Dictionary<int, mb_donate_res>();

	public static void init()
	{
		horde_map.Clear();
		string[][] t = mb.getstr( "horde" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde r = new mb_horde();
			r.nLevel = mb.col_int( t, 0, i );
			r.exp = mb.col_int( t, 1, i );
			r.memberNum = mb.col_int( t, 2, i );
			r.StageNum = mb.col_int( t, 3, i );
			// MultiStage is one cell holding a list of ints, which GetStage reads as kind and end
			// pairs.
			r.MultiStage = mb.col_ints( t, 4, i );
			horde_map[r.nLevel] = r;
		}

		horde_skill_map.Clear();
		t = mb.getstr( "horde_skill" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_skill r = new mb_horde_skill();
			r.nID = mb.col_int( t, 0, i );
			r.nLevel = mb.col_int( t, 1, i );
			r.nPoints = mb.col_int( t, 2, i );
			r.StageNum = mb.col_int( t, 3, i );
			r.MultiStage = mb.col_ints( t, 4, i );
			// There is one row per skill and level; a lookup must pass nID and nLevel in this same
			// order.
			horde_skill_map[mb.LvAndIDToInt32( r.nID, r.nLevel )] = r;
		}

		horde_skill_app_map.Clear();
		t = mb.getstr( "horde_skill_app" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_skill_app r = new mb_horde_skill_app();
			r.nID = mb.col_int( t, 0, i );
			r.szName = mb.col_str( t, 1, i );
			r.szDesc = mb.col_str( t, 2, i );
			r.szIconAddr = mb.col_str( t, 3, i );
			horde_skill_app_map[r.nID] = r;
		}

		horde_skill_limit_map.Clear();
		t = mb.getstr( "horde_skill_limit" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_skill_limit r = new mb_horde_skill_limit();
			r.nID = mb.col_int( t, 0, i );
			r.limitGrade = mb.col_int( t, 1, i );
			horde_skill_limit_map[r.nID] = r;
		}

		horde_challenge_map.Clear();
		t = mb.getstr( "horde_challenge" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_challenge r = new mb_horde_challenge();
			r.nID = mb.col_int( t, 0, i );
			r.szName = mb.col_str( t, 1, i );
			r.szIconAddr = mb.col_str( t, 2, i );
			r.nStars = mb.col_int( t, 3, i );
			int[] pos = mb.col_ints( t, 4, i );
			// Copies at most as many values as r.Pos holds. Extra cell values are dropped, and
			// slots past a short cell keep what r.Pos already held.
			Array.Copy( pos, r.Pos, Math.Min( pos.Length, r.Pos.Length ) );
			r.fleets = mb.col_ints( t, 5, i );
			r.giveMedal = mb.col_int( t, 6, i );
			r.gongxiandu = mb.col_int( t, 7, i );
			horde_challenge_map[r.nID] = r;
		}

		horde_gather_map.Clear();
		t = mb.getstr( "horde_gather" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_horde_gather r = new mb_horde_gather();
			r.nResType = mb.col_int( t, 0, i );
			r.dijici = mb.col_int( t, 1, i );
			r.nPoints = mb.col_int( t, 2, i );
			r.nResCount = mb.col_int( t, 3, i );
			r.nGemCount = mb.col_int( t, 4, i );
			r.nMedalCount = mb.col_int( t, 5, i );
			r.nCupCount = mb.col_int( t, 6, i );
			horde_gather_map[mb.PosAndIDToU16( r.nResType, r.dijici )] = r;
		}

		donate_res_map.Clear();
		t = mb.getstr( "donate_res" ).strAsset;
		for ( int i = 0, n = mb.rows( t ); i < n; ++i )
		{
			mb_donate_res r = new mb_donate_res();
			int c = 0;
			r.nID = mb.col_int( t, c++, i );
			r.nPoint_x1 = mb.col_int( t, c++, i );
			r.nPoint_x5 = mb.col_int( t, c++, i );
			r.nPoint_x10 = mb.col_int( t, c++, i );
			r.nCount_x1 = mb.col_int( t, c++, i );
			r.nCount_x5 = mb.col_int( t, c++, i );
			r.nCount_x10 = mb.col_int( t, c++, i );
			r.nCup_x5 = mb.col_int( t, c++, i );
			r.nCup_x10 = mb.col_int( t, c++, i );
			donate_res_map[r.nID] = r;
		}
	}

	/// <summary>
	/// The donation stage the alliance's points stand in: the first stage whose end is above them;
	/// past the last end, the last stage.
	/// </summary>
	public static int GetHordeStageIdx( mb_horde h, int nPoint )
	{
		// h and its MultiStage must not be null. Example: with MultiStage {1,100, 2,300, 3,600}
		// and StageNum 3, 250 points are not below 100 but are below 300, giving stage 1. 700
		// points are below no end, so they give the last stage, 2.
		return GetStage( h.MultiStage, h.StageNum, nPoint );
	}

	/// <summary>
	/// The points still missing to end the alliance's current donation stage (0 once ended).
	/// </summary>
	public static int GetNumToHordeStage( mb_horde h, int nPoint )
	{
		// With the same table, 250 points give 300 - 250 = 50, and 700 points give 0.
		return GetToEnd( h.MultiStage, h.StageNum, nPoint );
	}

	/// <summary>
	/// As GetHordeStageIdx, for an alliance skill's points.
	/// </summary>
	public static int GetStageIdx( mb_horde_skill s, int nPoint )
	{
		return GetStage( s.MultiStage, s.StageNum, nPoint );
	}

	/// <summary>
	/// As GetNumToHordeStage, for an alliance skill's points.
	/// </summary>
	public static int GetNumToStage( mb_horde_skill s, int nPoint )
	{
		return GetToEnd( s.MultiStage, s.StageNum, nPoint );
	}

	// MultiStage: donation kind, end points; pair after pair
	static int GetStage( int[] MultiStage, int StageNum, int nPoint )
	{
		// Caps the walk at the pairs present, so a StageNum above that count cannot index past the
		// array; an odd trailing value is ignored.
		int nStages = Math.Min( StageNum, MultiStage.Length / 2 );
		for ( int i = 0; i < nStages; ++i )
		{
			// The test is strictly below, so a total equal to an end already counts as the next
			// stage: 100 points give stage 1, not 0.
			if ( nPoint < MultiStage[i * 2 + 1] )
			{
				return i;
			}
		}
		// With no stage to walk (StageNum 0 or fewer than two values), this gives 0, never -1.
		return Math.Max( 0, nStages - 1 );
	}

	static int GetToEnd( int[] MultiStage, int StageNum, int nPoint )
	{
		int idx = GetStage( MultiStage, StageNum, nPoint );
		// Guards index 0 on an array of under two values. With StageNum 0 but pairs present, idx
		// is 0 and the first end is still used.
		if ( idx * 2 + 1 >= MultiStage.Length )
		{
			return 0;
		}
		// Max keeps the result at 0 once the points pass the last stage's end.
		return Math.Max( 0, MultiStage[idx * 2 + 1] - nPoint );
	}
}
