/*
 * Drives the hero screens against the test server and checks each change on both sides: the
 * client's hero, device and skill maps, and the server's character under its lock. Exploring and
 * keeping a find adds a hero to both. A device fitted survives a fresh hero request and, taken
 * off, goes back to the bag. A skill level is refused without medals, then paid with exactly its
 * price and kept across a reload.
 */
using Xunit;

/// <summary>Heroes: with none, the hero screen's got-hero opens the explore; a hero found exploring and kept
/// joins the heroes of the hero screen; a device fitted stays on its hero; a skill's level is paid in medals.</summary>
public class HeroesTests : JobTest
{
	[Fact]
	public void AHeroFoundExploringAndKeptJoinsTheHeroScreen()
	{
		GameServerChar ch = EnterAsCharacter("Finder");
		Tap("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("/UIRoot/M3UICaptain/M3TabHero/heroGotHero", 5);
		Tap("/UIRoot/M3UICaptain/M3TabHero/heroGotHero");
		RunUntilShown("/UIRoot/M3UILotto/M3TabExplore/exploreButton", 5);
		Tap("/UIRoot/M3UILotto/M3TabExplore/exploreButton");
		// the roll over the cards stops on the find, which waits for the choice
		RunUntilShown("/UIRoot/M3UILotto/M3TabExplore/flashSCard/keepButton", 10);
		// The find's ID is read before keeping it, so the checks that follow on the client map,
		// the server's heroes and the hero screen all concern that same hero.
		int hero = SExplorSCard.LootID;
		Assert.Equal(2, mb_explore_sp.explore_hero_app_map[hero].open);
		Tap("/UIRoot/M3UILotto/M3TabExplore/flashSCard/keepButton");
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap.ContainsKey(hero), 5));
		Assert.Contains(hero, ch.heroes);
		Assert.DoesNotContain("flashSCard/keepButton", Scenes.Show());

		Tap("/UIRoot/M3UILotto/M3BoardTab3/closeButton");
		Tap("/UIRoot/M3UIGame/heroButton");
		RunUntilShown("M3TabHero/TeSV/root/Scroll-000/Intro/heroName  \"" + mb.GetLangByTag(mb_explore_sp.explore_hero_app_map[hero].szName), 5);
		Assert.DoesNotContain("heroGotHero", Scenes.Show());
		AssertNoScriptException();
	}

	[Fact]
	public void ADeviceFittedFromTheBagStaysOnItsHeroTillTakenOff()
	{
		GameServerChar ch = EnterAsCharacter("Fitter");
		lock (server.m_lock)
		{
			ch.heroes.Add(1);
			ch.AddItems(731, 1);
		}
		// Heroes and items added on the server reach the client only through a new load, so the
		// screens below see hero 1 and item 731.
		LoadAgain();
		Tap("/UIRoot/M3UIGame/heroButton");
		TapShown("/UIRoot/M3UICaptain/M3TabHero/TeSV/root/Scroll-000/TeCol");
		TapShown("/UIRoot/M3UICaptain/M3DeviceBuiltin/TbDevice/1-primary/boxCol");
		TapShown("/UIRoot/M3UIDevice/TeDevices/root/Device-000");
		Tap("/UIRoot/M3UIDevice/okButton");
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap[1].pro[1].nItemID3 == 731, 5));
		lock (server.m_lock)
		{
			Assert.Equal(0, ch.ItemCount(731));
		}

		// the heroes asked for again, as the next start asks for them
		HeroSData.s_HeroDevSMap.Clear();
		// With the map cleared just above, the device found on hero 1 can only come from the
		// server's reply, not from client state left over.
		HeroSData.ReqGetHero();
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap.ContainsKey(1), 5));
		Assert.Equal(731, HeroSData.s_HeroDevSMap[1].pro[1].nItemID3);

		// Setting slot 1 of hero 1 to item 0 takes the device off: the item returns to the
		// server's bag and the server keeps no fitted device.
		M3CC_HERO_DEVICE.DEVICE_AssignToHero(1, 1, 0);
		Assert.True(RunUntil(() => HeroSData.s_HeroDevSMap[1].pro[1].nItemID3 == 0, 5));
		lock (server.m_lock)
		{
			Assert.Equal(1, ch.ItemCount(731));
			Assert.Empty(ch.devs);
		}
		AssertNoScriptException();
	}

	[Fact]
	public void ASkillLevelIsRefusedWithoutItsMedalsAndKeptOncePaid()
	{
		GameServerChar ch = EnterAsCharacter("Skilled");
		// The price comes from the skill table under the same key that ReqUpgradeSkill(1, 1) asks
		// for, so adding exactly that many medals leaves none once the level is paid.
		int price = mb.skill_map[mb.PosAndIDToU16(1, 1)].priceMadal;
		SkillData.ReqUpgradeSkill(1, 1);
		RunUntilShown("\"resource limit\"", 5);
		Assert.Equal(0, SkillData.s_SkillMap[1].nLevel);

		lock (server.m_lock)
		{
			ch.AddItems(M3CC_UID.ITEM_MADAL, price);
		}
		LoadAgain();
		Tap("/UIRoot/M3InfoBar/playerGUI");
		TapShown("/UIRoot/M3UIPlayer/M3BoardTab2/tabCheck2");
		TapShown("/UIRoot/M3UIPlayer/M3TabSkill/TeRoll/Scroll-000/SKILL-00/UpgradeButton");
		Assert.True(RunUntil(() => SkillData.s_SkillMap[1].nLevel == 1, 5));
		lock (server.m_lock)
		{
			Assert.Equal(0, ch.ItemCount(M3CC_UID.ITEM_MADAL));
		}
		// A fresh load rebuilds the skill map from the server, so level 1 here shows the server
		// kept the upgrade.
		LoadAgain();
		Assert.Equal(1, SkillData.s_SkillMap[1].nLevel);
		AssertNoScriptException();
	}
}
