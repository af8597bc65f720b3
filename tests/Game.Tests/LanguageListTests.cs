/*
 * Opens the language list from the settings screen by tapping UI paths, then waits on the scene
 * dump for the label with the [00FF00] prefix that marks the applied entry.
 */
using Xunit;

/// <summary>Settings, language: the language list marks the language that is applied.</summary>
public class LanguageListTests : JobTest
{
	[Fact]
	public void TheAppliedLanguageIsMarkedWhenTheListOpensAgain()
	{
		EnterAsCharacter("Polyglot");
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-04", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-04");
		// Entry 001 starts marked; after picking 002 and confirming, the dialog must close before
		// the list is reopened to check that 002 is marked and 000 is plain again.
		RunUntilShown("Lang-001/Label  \"[00FF00]", 5);
		Tap("/UIRoot/M3LangId/LangGroup/Lang-002");
		Tap("/UIRoot/M3LangId/okButton");
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3LangId>() == null, 5));
		RunUntilShown("/UIRoot/M3UIGame/settingsButton", 10);

		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-04", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-04");
		RunUntilShown("Lang-002/Label  \"[00FF00]", 5);
		Assert.Contains("Lang-000/Label  \"English\"", Scenes.Show());
		AssertNoScriptException();
	}

	[Fact]
	public void ALanguageSavedPastTheListsThreeTicksTheFirst()
	{
		EnterAsCharacter("Linguist");
		M3UIPrefs.SaveLanguage(3);	// Deutsch, as the first start saves it on a German device
		Tap("/UIRoot/M3UIGame/settingsButton");
		RunUntilShown("/UIRoot/M3UIOption/TbRoot/Opt-04", 5);
		Tap("/UIRoot/M3UIOption/TbRoot/Opt-04");
		// Index 3 lies past the list's three entries, so entry 000 gets the mark.
		RunUntilShown("Lang-000/Label  \"[00FF00]", 5);
		AssertNoScriptException();
	}
}
