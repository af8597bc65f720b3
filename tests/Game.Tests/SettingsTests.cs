using Xunit;

/// <summary>Profile and settings: the settings screen, from the options; the rename, with the item the shop sells,
/// and the new name shown at once.</summary>
public class SettingsTests : JobTest
{
	//! The allies' gift switch is kept for the next load; closed, the settings open again and stay (the close's
	//! callbacks once ran again as they scaled in).
	[Fact]
	public void AlliesGiftSwitchIsKeptAndTheSettingsOpenAgain()
	{
		GameServerChar ch = EnterAsCharacter("Giver");
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-03", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-03");
		RunUntilShown("/UIRoot/M3UISettings/alliesGiftChecked", 5);
		Tap("/UIRoot/M3UISettings/alliesGiftChecked");
		RunUntilShown("alliesGiftChecked/Label  \"open_setting\"", 5);

		Tap("/UIRoot/M3UISettings/closeButton");
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UISettings>().DepthInBackground, 5));
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-03");
		RunUntil(() => false, 2);	// the scale-in ends
		RunUntilShown("/UIRoot/M3UISettings/closeButton", 0);

		ChaID.sData.byGift116 = 0;
		LoadAgain();
		Assert.Equal(1, ChaID.sData.byGift116);
		lock (server.m_lock)
		{
			Assert.Equal(1, ch.data.byGift116);
		}
		AssertNoScriptException();
	}

	//! The rename item, bought in the shop's "other" tab and used from the bundle, renames the character on both sides.
	[Fact]
	public void TheRenameItemOfTheShopRenamesTheCharacter()
	{
		GameServerChar ch = EnterAsCharacter("Before");
		// the profile, built under the old name, is kept when it closes
		const string profileName = "/UIRoot/M3UIPlayer/M3TabProfile/tabRoot/StatusExp/StickNas/chaNamed  ";
		TapShown("/UIRoot/M3InfoBar/playerGUI");
		RunUntilShown(profileName + "\"Before\"", 5);
		TapShown("/UIRoot/M3UIPlayer/M3BoardTab2/closeButton");
		WaitForTouch();
		Tap("/UIRoot/M3UIGame/shopButton");
		RunUntilShown("/UIRoot/M3UIProps/M3BoardTab2/tabCheck2", 5);
		UnityEngine.Player.Frame();	// the screen starts before it is tapped, as on the phone
		Tap("/UIRoot/M3UIProps/M3BoardTab2/tabCheck2");
		Tap("/UIRoot/M3UIProps/tabCheck3");
		RunUntilShown("Scroll-001/propctrl/namedLabel  \"[77D966]item_name_601[-]\"", 5);
		Tap("/UIRoot/M3UIProps/M3TabShop/TeSV/root/Scroll-001/payButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => PropData.s_ItemMap.ContainsKey(M3CC_UID.ITEM_RENAME_601), 5));
		Tap("/UIRoot/M3UIProps/M3BoardTab2/tabCheck1");
		RunUntilShown("/UIRoot/M3UIProps/M3TabBundle/TeSV/root/Scroll-000/opButton", 5);
		Tap("/UIRoot/M3UIProps/M3TabBundle/TeSV/root/Scroll-000/opButton");
		RunUntilShown("/UIRoot/M3XRename/IntroNas/okayButton", 5);
		UICamera.SimulateInput(UnityEngine.GameObject.Find("/UIRoot/M3XRename/IntroNas/XY/X-Input"), "After", true);
		Tap("/UIRoot/M3XRename/IntroNas/okayButton");
		RunUntilShown("/UIRoot/M3UIConfirm/okButton", 5);
		Tap("/UIRoot/M3UIConfirm/okButton");
		Assert.True(RunUntil(() => ChaID.szCharName == "After", 5));
		// the info bar and the profile show the new name at once
		Assert.Equal("After", M3GameTe.infoUI.playerNamed.text);
		TapShown("/UIRoot/M3UIProps/M3BoardTab2/closeButton");
		WaitForTouch();
		Tap("/UIRoot/M3InfoBar/playerGUI");
		RunUntilShown(profileName + "\"After\"", 5);
		lock (server.m_lock)
		{
			Assert.Equal("After", ch.szName);
			Assert.False(ch.items.ContainsKey(M3CC_UID.ITEM_RENAME_601));
		}
		AssertNoScriptException();
	}
}
