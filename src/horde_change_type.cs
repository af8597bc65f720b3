/// <summary>
/// Alliance notices, the byRst2 of stc_horde_data_rst_t. The numbers are its rst enum in
/// stc_horde.cs.
/// </summary>
public enum horde_change_type
{
	/// <summary>
	/// Each value must stay equal to the rst number it names. A byRst2 below 5 or above 24 matches
	/// no member here.
	/// </summary>
	MODIFY_APPLY_NEW = 5,	//!< rst_apply_new
	REQ_TO_ADD = 6,	//!< rst_apply_agree: this player joined
	REQ_FROM_ADD = 7,	//!< rst_apply_refuse: one of this player's applications is gone
	MODIFY_APPLY_CANCEL = 8,	//!< rst_apply_cancel
	REQ_FORCE_QUIT = 9,	//!< rst_kick
	REQ_DISMISS = 10,	//!< rst_destroy
	REQ_JOB_MODIFY = 11,	//!< rst_job
	REQ_MAN_IN = 12,	//!< rst_manin
	REQ_MAN_OUT = 13,	//!< rst_manout
	REQ_MAN_KICK = 14,	//!< rst_mankick
	ORD_MODIFY_GATHER = 15,	//!< rst_gather
	ORD_MODIFY_CHALLENGE = 16,	//!< rst_challenge
	ORD_MODIFY_SetWord = 17,	//!< rst_word
	MODIFY_APPLY_OPERATE = 18,	//!< rst_apply_del: an application was handled by another officer
	/// <summary>
	/// Values 19 to 21 cover one help request's life: new, changed, deleted.
	/// </summary>
	MODIFY_HHELP_NEW = 19,	//!< rst_help_new
	MODIFY_HHELP = 20,	//!< rst_help_chg
	MODIFY_HHELP_DEL = 21,	//!< rst_help_del
	MODIFY_GIFT_NEW = 22,	//!< rst_gift
	MODIFY_IMPEACH_NOTICE = 23,	//!< rst_impeach
	MODIFY_CANOTCE_CASHIER = 24,	//!< rst_office
}
