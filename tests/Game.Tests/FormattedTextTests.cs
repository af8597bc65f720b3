using UnityEngine;
using Xunit;

/// <summary>Mail: a mail written to another character lands in its box and in the writer's sent tab, with the
/// counts that the code fills into their texts (en/text_app); a mail opened is marked read, and the unread count drops;
/// a mail to a character in the world shows in its open inbox.</summary>
public class FormattedTextTests : JobTest
{
	[Fact]
	public void AMailWrittenToAnotherCharacterIsSentAndCounted()
	{
		EnterAsCharacter("Reader");
		GameServerChar rival = new GameServerChar(server.NewID(), "Rival", "another", 1, 2);
		lock (server.m_lock)
			server.m_chars.Add(rival);
		Tap("/UIRoot/M3UIGame/emailButton");
		RunUntilShown("/UIRoot/M3UIMail/writeButton", 5);
		Tap("/UIRoot/M3UIMail/writeButton");
		RunUntilShown("/UIRoot/M3MailWriter/sendButton", 5);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3MailWriter/inputRecv"), "Rival", false);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3MailWriter/inputTitle"), "Hello", false);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3MailWriter/inputContent"), "Words", false);
		Tap("/UIRoot/M3MailWriter/sendButton");
		RunUntilShown("\"email_send_sucess\"", 5);
		lock (server.m_lock)
			Assert.Equal("Hello", xd_gameware.BytesToStr(Assert.Single(rival.mails).title));

		Tap("/UIRoot/M3UIMail/M3BoardTab3/tabCheck3");
		RunUntilShown("M3TabSend/TeRoll/Scroll-000/fromLabel  \"To: Rival\"", 5);
		Assert.Contains("TotalLabel  \"Total: 1\"", Scenes.Show());
		AssertNoScriptException();
	}

	[Fact]
	public void AMailOpenedIsMarkedReadAndTheUnreadCountDrops()
	{
		GameServerChar me = EnterAsCharacter("Reader");
		lock (server.m_lock)
			foreach (string title in new[] { "First", "Second" })
				me.mails.Add(new GameServerMail { qwMailID = server.NewID(), byType = (byte)cts_char_getmail_t.type.type_txt, szName = "Rival",
					title = xd_gameware.StrToBytes(title), words = xd_gameware.StrToBytes("Words") });
		Tap("/UIRoot/M3UIGame/emailButton");
		TapShown("/UIRoot/M3UIMail/M3BoardTab3/tabCheck2");
		RunUntilShown("/UIRoot/M3UIMail/UnReadedLabel  \"Unread: 2\"", 5);
		Player.Frame();
		Tap("/UIRoot/M3UIMail/M3TabSys/TeRoll/Scroll-000");
		RunUntilShown("/UIRoot/M3MailSys/TitleLabel  \"Second\"", 5);
		RunUntilShown("/UIRoot/M3UIMail/UnReadedLabel  \"Unread: 1\"", 5);
		lock (server.m_lock)
			Assert.Equal(new[] { false, true }, me.mails.ConvertAll(m => m.bReaded));
		AssertNoScriptException();
	}

	[Fact]
	public void AMailToACharacterInTheWorldShowsInItsOpenInbox()
	{
		EnterAsCharacter("Reader");
		GameServerChar rival = new GameServerChar(server.NewID(), "Rival", "another", 1, 2);
		// Rival's mail to Reader, as Rival's client sends it: its title, with no words
		System.Action<string> send = title => { lock (server.m_lock) GameServerWorld.AddMail(server, rival, new cts_char_addmail_t { szName3 = xd_gameware.StrToBytes("Reader"),
			byTitleSize4 = (byte)title.Length }, xd_gameware.StrToBytes(title), 0, new stc_char_addmail_rst_t()); };
		lock (server.m_lock)
			server.m_chars.Add(rival);
		send("Before");
		Tap("/UIRoot/M3UIGame/emailButton");
		TapShown("/UIRoot/M3UIMail/M3BoardTab3/tabCheck2");
		RunUntilShown("/UIRoot/M3UIMail/M3TabSys/TeRoll/Scroll-000/namedLabel  \"Before\"", 5);
		send("Live");
		RunUntilShown("/UIRoot/M3UIMail/M3TabSys/TeRoll/Scroll-000/namedLabel  \"Live\"", 5);
		AssertNoScriptException();
	}
}
