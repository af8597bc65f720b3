/// <summary>
/// Result codes of the item replies (buy, use, make, buy-xx). Each code is the value of the
/// reply's own rst enum in stc_char.cs, so several names share a number across replies; compare a
/// code only within the reply it belongs to.
/// </summary>
public enum en_char_props
{
	rst_ok = 0,
	//! stc_char_buyitem_rst_t
	rst_propid_is_null = -2,	//!< rst_null, also in the use reply
	err_prop_limit_max = -4,	//!< rst_max
	no_enough_alliance_cups = -7,	//!< rst_cup
	you_have_no_alliance = -8,	//!< rst_horde
	cant_hire_remove_alliance = -9,	//!< rst_hordelevel
	item_hero_invalid = -10,	//!< rst_heronull
	rst_hero_have_you = -11,	//!< rst_herohas
	cantuse_troop_token = -12,	//!< rst_use
	//! stc_char_useitem_rst_t
	rst_deck_death = 1,	//!< rst_ok_deck
	rst_propid_is_error_x = -3,	//!< rst_err
	my_player_level_limit = -10,	//!< rst_cmdmax
	no_enough_peace_flag = -11,	//!< rst_cmdfail
	battle_hold_event = -12,	//!< rst_nofree
	r_islandmove = -13,	//!< rst_thatbusy
	cantuse_energy_more = -14,	//!< rst_energy
	cantuse_troop = -15,	//!< rst_use2
	cantuse_hero = -16,	//!< rst_use3
	//! stc_char_madeitem_rst_t
	rst_ok_te_full = 1,	//!< rst_ok_wait: made, but queued behind a full queue
	rst_player_level_limit = -2,	//!< rst_lvl
	rst_gold_not_enough = -3,	//!< rst_res
	rst_peace_de_limit = -6,	//!< rst_wait
	rst_te_limit = -7,	//!< rst_waiterr
	made_deque_prompt = -8,	//!< rst_slot
	made_deque_gem_not_enough = -9,	//!< rst_gem
	//! stc_char_buyxx_rst_t
	err_buy_today_limit = -2,	//!< rst_max
}
