using Xunit;

/// <summary>Job 15: the texts that the code fills with values (en/text_app) show them: the mailbox's counts.</summary>
public class FormattedTextTests : JobTest
{
	[Fact]
	public void TheMailboxShowsItsCounts()
	{
		EnterAsCharacter("Reader");
		Tap("/UIRoot/M3UIGame/emailButton");
		RunUntilShown("UnReadedLabel  \"Unread: 0\"", 5);
		Assert.Contains("TotalLabel  \"Total: 0\"", Scenes.Show());
		AssertNoScriptException();
	}
}
