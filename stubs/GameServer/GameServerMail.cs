// Stand-in for the game's servers: one mail kept in a character's mailbox.

/// <summary>
/// A mail as the stand-in keeps it: sent as a MailList entry (with its title) in a list reply and as
/// a Mail record (with its title and words) when opened.
/// </summary>
public class GameServerMail
{
	public ulong qwMailID;
	public int nTime;			//!< seconds since 1970
	public byte byType;			//!< cts_char_getmail_t.type: type_txt received, type_txt_send sent
	public bool bReaded;
	public string szName;		//!< the other side: the sender of a received mail, the addressee of a sent one
	public byte[] title;
	public byte[] words;		//!< a combat report's: the fight's 12 Combat records
	public Mail report;			//!< a combat report's record: its fight and its two sides (GameServerMarch.FileReport)
	public byte[] loot = new byte[0];	//!< a combat report's loot text (a capture: 16*hero*1)
	public byte[] heroA = new byte[0];	//!< a combat report's attacking hero, as text (GameServerMarch.HeroText)
	public byte[] heroD = new byte[0];	//!< and its defending hero
}
