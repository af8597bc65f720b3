using UnityEngine;
using Xunit;

/// <summary>Making a character: the name the creation screen offers, and the world it is made in.</summary>
public class CreateTests : JobTest
{
	//! A character made on a world picked in the server list takes the offered name and is at home in that world.
	[Fact]
	public void CharacterTakesTheOfferedNameAndIsAtHomeOnThePickedWorld()
	{
		SettingsData.SaveProtocolOpen(1);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		ChaID.szAcctName = GameServer.k_account;
		ChaID.szPwd = GameServer.k_password;
		Tap("/UIRoot/M3UIGlue/serverButton");
		RunUntilShown("/UIRoot/M3UIBigArea/M3TabAll/TbRoot/Server-001/Button", 5);
		Tap("/UIRoot/M3UIBigArea/M3TabAll/TbRoot/Server-001/Button");
		int world = ChaID.sServerId;
		Assert.NotEqual(mb.server_goodest_id, world);
		Tap("/UIRoot/M3UIGlue/startButton");
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3Blackearth>() != null, 20));
		M3UI2DParent.Find<M3Blackearth>().M3UI_DOUpdateFader();	// the story's last step, ahead of its time
		RunUntilShown("/UIRoot/M3UICreate/DiceButton", 5);
		UIInput input = M3UI2DParent.Find<M3UICreate>().X;
		Assert.True(RunUntil(() => input.text != "", 5), "no name offered");
		string offered = input.text;
		Tap("/UIRoot/M3UICreate/okayButton");

		Assert.True(RunUntil(() => login.m_s == login.status.working && Application.loadedLevelName == "Homeland", 20));
		Assert.Equal(world, server.FindChar(offered).nWorldID);
		Assert.Equal(world, ChaID.sGuestServerId);
		AssertNoScriptException();
	}
}
