/// <summary>
/// Holds one mail record, with its id, sender and target names, positions, page type and raw byte
/// payloads. The list code stores these in MailData.s_MailMap, sorts them and filters them.
/// </summary>
public class MailSCard
{
	/// <summary>
	/// Serves both as the sort key, higher first, and as the s_MailMap key used for removal.
	/// </summary>
	public ulong qwMailID1;

	public int nTime2;

	public byte byType3;

	public byte byReaded4;

	public string szName6;

	public byte byRst7;

	public int wTitleSize8;

	public byte byGM9;

	public byte byGet10;

	public string szMailTitle;

	public int byRobSize13;

	public int byLootSize14;

	public int wPosX15;

	public int wPosY16;

	public string szObjName18;

	public byte byObjLvl19;

	public byte byLvl21;

	public uint nCheckSum20;

	public int nSeed;

	public int wDataSize;

	public byte[] MailBytes;

	public byte[] RobBytes;

	public byte[] LootBytes;

	public int wPosXA22;

	public int wPosYA23;

	public int byHeroDataASize24;

	public int byHeroDataDSize25;

	public byte[] HeroDataABytes;

	public byte[] HeroDataDBytes;

	public string szAssistName27;

	public byte byCannon28;

	/// <summary>
	/// Compared against the page flag when lists are built and when mails are deleted.
	/// </summary>
	public byte byPageType;

	public byte byDataLoaded;

	public bool bySelectToDel;
}
