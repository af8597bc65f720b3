/// <summary>
/// The player last looked up from chat (ChatData.AckGetChaDescRst fills it from a CharDesc). Static
/// like OtherHorde, so only one player is held at a time and each reply overwrites every field.
/// </summary>
public static class ChaChatSCard
{
	public static string szCharName2;
	public static byte byIcon3;
	public static byte byLevel4;
	public static byte byRank5;
	public static int nPower6;
	public static string szHordeName8;
	public static string szHordeNick;
	public static byte byIconColor;
	public static byte byIconShape;
	public static byte byIconPat;
}
