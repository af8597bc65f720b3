/*
 * Plain data holders: two record classes with public fields, and one static class keeping three
 * gift ids with current and max counters that every caller shares. Nothing here reads or checks
 * the values.
 */
using UnityEngine;

//s_kings_post_s
public class KingsPostSCard{
	public int byOffice1;//byte
	public string szName;//char[memLen3] UTF8
	public int byIcon4;//byte 101-8 /201-8
}
//s_king_gif_s
public static class KingsGiftSCard{
	public static int nGiftId1 = 4;
	public static int nGiftId2 = 5;
	public static int nGiftId3 = 6;

	public static int nCur1 = 0;
	public static int nMax1 = 0;
	public static int nCur2 = 0;
	public static int nMax2 = 0;
	public static int nCur3 = 0;
	public static int nMax3 = 0;
	public static bool KingsGiftFirstUpdateCFalse=false;
}
//s_kings_log_s
public class KingsLogSCard{
	public int nID1;
	public string szHordeName3;
	public string szHordeNick5;
	public string szKingName10;

	public byte byIconColor6;
	public byte byIconShape7;
	public byte byIconPat8;
	public byte byIcon11;

	public int nKingTime12;
}
