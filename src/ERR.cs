/// <summary>
/// Result codes of the refit reply: the rst enum of stc_char_refit_rst_t in stc_char.cs.
/// </summary>
public enum ERR
{
	ERR_INDEX_NULL = -2,	//!< rst_pos
	ERR_RESOURCE = -3,	//!< rst_res
	ERR_EVENT = -4,	//!< rst_te
	ERR_PRODUCE_LVLLIMIT = -5,	//!< rst_lvl
	ERR_PRODUCE_INDEX = -6,	//!< rst_wait
	ERR_PRODUCE_QUEUEFULL = -7,	//!< rst_waiterr
	ERR_PRODUCE_FINISHED = -8,	//!< rst_ship
	ERR_ShipNumMax = -10,	//!< rst_max
}
