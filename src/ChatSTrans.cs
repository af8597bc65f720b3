/// <summary>
/// A translated chat text: sFrom is the original, sTo the translation once it arrives. hit is the
/// time of the last lookup, so ChatData.ShrinkTrans drops the least recently used records. status
/// holds a TranslateStatus value.
/// </summary>
public class ChatSTrans
{
	/// <summary>
	/// The translation has arrived and sTo holds it.
	/// </summary>
	public static readonly int k_status_ok = (int)TranslateStatus.TranslatedSucceed;
	/// <summary>
	/// The request is sent and sTo is still empty.
	/// </summary>
	public static readonly int k_status_wait = (int)TranslateStatus.ToBeTranslated;

	public string sFrom;
	public string sTo;
	public int hit;
	public int status;
}
