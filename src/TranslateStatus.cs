/// <summary>
/// States of a chat line's translation (ChatSTrans.status). 0 is an unused record.
/// </summary>
public enum TranslateStatus
{
	ToBeTranslated = 1,	//!< request sent, no answer yet (ChatSTrans.k_status_wait)
	TranslatedSucceed = 2,	//!< ChatSTrans.k_status_ok
	TranslateSameLang = 3,	//!< never sent for translation
}
