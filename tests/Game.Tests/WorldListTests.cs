using Xunit;

/// <summary>The world list in the game: from the world map's search bar, the worlds online on their tiles, and a
/// visit to another (as a guest, ChaID.sGuestServerId), whose map comes, and back.</summary>
public class WorldListTests : JobTest
{
	//! The world map, then the world list from its search bar.
	static void OpenTheWorldList()
	{
		RunUntilShown("/UIRoot/M3UIGame/worldButton", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("== M3Mineland", 10);
		Tap("/UIRoot/M3UIGame/worldButton");
		RunUntilShown("/UIRoot/M3UISearch/ButtonCard/serverButton", 10);
		Tap("/UIRoot/M3UISearch/ButtonCard/serverButton");
	}

	[Fact]
	public void TheWorldListShowsTheWorldsOnline()
	{
		EnterAsCharacter("Wanderer");
		OpenTheWorldList();
		RunUntilShown("ServerIcon(Clone)/BDserver/serverLabel  \"# 001\"", 5);
		Assert.True(WorldData.CheckServerOpen(1));
		AssertNoScriptException();
	}

	[Fact]
	public void AVisitToAnotherWorldShowsItsMapAndComesBack()
	{
		GameServerChar host = new GameServerChar(server.NewID(), "Host", "host", 4, 1);
		host.data.wPosX1 = 446;	// beside the capital, where a visit looks first
		host.data.wPosY2 = 448;
		lock (server.m_lock)
		{
			server.m_chars.Add(host);
			server.m_worlds.Add(4);
		}
		GameServerChar me = EnterAsCharacter("Visitor");
		OpenTheWorldList();
		RunUntilShown("/AreaRoot/M3WorldServer/TileScroll/Scroll-007/IconGrid/ServerIcon(Clone)/BDserver/serverLabel  \"# 004\"", 5);
		Tap("/AreaRoot/M3WorldServer/TileScroll/Scroll-007/IconGrid/ServerIcon(Clone)/Button");
		RunUntilShown("/AreaRoot/M3UIWorld/GPS/446,448/cityNameLabel  \"[C0504A]Host[-]\"", 10);
		Assert.Equal(4, ChaID.sGuestServerId);
		// and home again by the search bar's back-to-kingdom button, shown for the visit in the bookmarks' place, to the
		// player's own city
		RunUntilShown("button  /UIRoot/M3UISearch/backKingdom\n", 5);
		Assert.DoesNotContain("button  /UIRoot/M3UISearch/collectButton\n", Scenes.Show());
		Tap("/UIRoot/M3UISearch/backKingdom");
		RunUntilShown("/AreaRoot/M3UIWorld/GPS/" + me.data.wPosX1 + "," + me.data.wPosY2 + "/cityNameLabel  \"[77D966]Visitor[-]\"", 10);
		Assert.Equal(1, ChaID.sGuestServerId);
		Assert.DoesNotContain("button  /UIRoot/M3UISearch/backKingdom\n", Scenes.Show());
		AssertNoScriptException();
	}
}
