/// <summary>
/// Entry types of a fight mail's loot text (M3MailTe.CheckCaptiveHero).
/// </summary>
public enum cmd_stream_et
{
	/// <summary>
	/// The defending hero was taken captive.
	/// </summary>
	stc_airstrike_hero_captive = 17,
}
