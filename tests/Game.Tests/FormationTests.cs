using UnityEngine;
using Xunit;

/// <summary>Job 12: the formations on M3XForm, kept by the server: shown from it, and one saved over.</summary>
public class FormationTests : JobTest
{
	static string Icon(int form)
	{
		return GameObject.Find("/UIRoot/M3XForm/GoFormCheck/form-" + form + "/TankIcon").GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void TheFormationsKeptAreShownAndOneIsSavedOver()
	{
		GameServerChar ch = EnterAsCharacter("Former");
		ch.forms[0] = new format { wShipID1 = 1, wNum2 = 20 };
		ch.forms[GameServerChar.k_formslots] = new format { wShipID1 = 2, wNum2 = 5 };

		Tap("/UIRoot/M3UIGame/fleetButton");
		RunUntilShown("/UIRoot/M3UIDefended/M3TabDefend/btnSetform", 5);
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnSetform");
		RunUntilShown("/UIRoot/M3XForm/ButtonBot/saveButton", 5);
		Assert.Equal(mb.ship_app_map[1].szIconAddr, Icon(1));
		Assert.Equal(mb.ship_app_map[2].szIconAddr, Icon(2));

		// formation 1 saved from the defence fleet, which has no ships
		Tap("/UIRoot/M3XForm/ButtonBot/saveButton");
		Assert.True(RunUntil(() => ch.forms[0].wShipID1 == 0 && GameObject.Find("/UIRoot/M3XForm") == null, 5));

		// as in a later session: the form asks the server again
		CombatForm.FirstUpdateCFalse = false;
		CombatForm.s_CombatForm = new FormSCard[CombatForm.combatform_maxnum];
		Tap("/UIRoot/M3UIDefended/M3TabDefend/btnSetform");
		RunUntilShown("/UIRoot/M3XForm/ButtonBot/saveButton", 5);
		Assert.Equal("format", Icon(1));
		Assert.Equal(mb.ship_app_map[2].szIconAddr, Icon(2));
		AssertNoScriptException();
	}
}
