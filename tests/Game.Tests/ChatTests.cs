using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>From a line of the world chat to the speaker's card, and a whisper to that speaker.</summary>
public class ChatTests : JobTest
{
	[Fact]
	public void AWhisperToTheSpeakerOfAWorldLineLandsInTheWhisperList()
	{
		GameServerChar me = EnterAsCharacter("Talker");
		GameServerChar rival = new GameServerChar(server.NewID(), "Rival", "another", 1, 2);
		rival.AddShips(1, 10);
		lock (server.m_lock)
			server.m_chars.Add(rival);
		Tap("/UIRoot/M3UIGame/chatButton");
		// a line Rival says in the world, as the server hands it on
		Chat said = new Chat { nTime2 = (int)GameServer.Now(), szName4 = xd_gameware.StrToBytes("Rival"), bySize5 = 5 };
		GameServerSession link;
		lock (server.m_lock)
			link = server.m_sessions.Find(s => s.Char == me);
		link.Send(GameServerWorld.ChatReply(RequestAckResults.Success, said, xd_gameware.StrToBytes("hello")));
		RunUntilShown("Rival: hello", 5);
		Tap("/UIRoot/M3UIChat/M3TabWorld/TextList/Bip01/Chat-0");
		// the card of the speaker: the power of its ships
		RunUntilShown("/UIRoot/M3SIDChat/TopIntro/PowerNum  \"" + Currency.get_dot_2(13000) + "\"", 5);
		Tap("/UIRoot/M3SIDChat/chatButton");
		RunUntilShown("M3TabWhisper/SendTo  \"Rival\"", 5);
		UICamera.SimulateInput(GameObject.Find("/UIRoot/M3UIChat/M3TabWhisper/Inputer"), "psst", false);
		Tap("/UIRoot/M3UIChat/M3TabWhisper/SubmitButton");

		// Rival has no link: the whisper is filed as sent, with the notice that it is offline
		Assert.True(RunUntil(() => ChatData.s_ChatWhisper.Any(c => c.To == 1 && c.szName3 == "Rival" && c.szSubstance == "psst"), 5));
		Assert.Contains(ChatData.s_ChatWhisper, c => c.To == 3);
		Assert.DoesNotContain(ChatData.s_ChatTeam, c => c.szSubstance == "psst");
		AssertNoScriptException();
	}
}
