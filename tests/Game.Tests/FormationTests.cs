using UnityEngine;
using Xunit;

/// <summary>The defence fleet's slots as the server keeps them, one filled and saved; the formations on M3XForm,
/// one saved from that fleet.</summary>
public class FormationTests : JobTest
{
	static string Icon(int form)
	{
		return GameObject.Find("/UIRoot/M3XForm/GoFormCheck/form-" + form + "/TankIcon").GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void TheDefenceFleetIsShownSetAndSavedAsAFormation()
	{
		GameServerChar ch = EnterAsCharacter("Former");
		lock (server.m_lock)
		{
			ch.AddShips(1, 20);
			ch.defense[0] = new SetDefense { wShipID1 = 1, wNum2 = 5 };
			ch.forms[GameServerChar.k_formslots] = new format { wShipID1 = 2, wNum2 = 5 };
		}
		LoadAgain();

		Tap("/UIRoot/M3UIGame/fleetButton");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/TeRoot/root/M3Defend-000/StickLeft/shipCount  \"5\"", 5);
		WaitForTouch();
		// the second slot takes the other fifteen
		Tap("/UIRoot/M3UIDefended/M3TabDefend/TeRoot/root/M3Defend-001/boxCol");
		RunUntilShown("/UIRoot/M3UIWarship/tabWarshipRoot/root/M3Warship-000/namedLabel", 5);
		Tap("/UIRoot/M3UIWarship/okButton");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/TeRoot/root/M3Defend-001/StickLeft/shipCount  \"15\"", 5);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnSetDefend");
		Assert.True(RunUntil(() => ch.defense[1].wNum2 == 15, 5));
		Assert.Equal(1, ch.defense[1].wShipID1);

		WaitForTouch();
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnSetform");
		RunUntilShown("/UIRoot/M3XForm/ButtonBot/saveButton", 5);
		Assert.Equal(mb.ship_app_map[2].szIconAddr, Icon(2));
		// formation 1 saved from the defence fleet
		Tap("/UIRoot/M3XForm/ButtonBot/saveButton");
		Assert.True(RunUntil(() => ch.forms[1].wNum2 == 15 && GameObject.Find("/UIRoot/M3XForm") == null, 5));
		Assert.Equal(5, ch.forms[0].wNum2);
		AssertNoScriptException();
	}
}
