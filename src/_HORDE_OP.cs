/// <summary>
/// Alliance request kinds. The HORDE_OP_MY..HORDE_OP_BUILD group is the byType3 of cts_horde_get_t
/// (its type enum); the rest is the byOP2 of cts_horde_op_t (its op enum), so the two groups share
/// numbers.
/// </summary>
public enum _HORDE_OP
{
	//! cts_horde_get_t.type
	HORDE_OP_OTHER = 0,	//!< type_other
	HORDE_OP_MY = 1,	//!< type_my
	HORDE_OP_REQ = 2,	//!< type_myreq
	HORDE_OP_MAN = 3,	//!< type_man
	HORDE_OP_APPLY = 4,	//!< type_hordereq
	HORDE_OP_BUILD = 5,	//!< type_hordebuild
	//! cts_horde_op_t.op
	HORDE_OP_QUIT = 8,	//!< op_quit
	HORDE_OP_JOB = 9,	//!< op_job
	HORDE_OP_GATHER_GET = 10,	//!< op_gather_get
	HORDE_OP_GATHER = 11,	//!< op_gather
	HORDE_OP_CHALLENGE = 12,	//!< op_got_get; its reply is read by AckHordeOperateRst_got_get
	HORDE_OP_GIVE = 13,	//!< op_got
	HORDE_HHELP_GIVE_GET = 21,	//!< op_help_get
	HORDE_HHELP = 22,	//!< op_help_add
	HORDE_HHELP_DO = 23,	//!< op_help_do
	HORDE_OP_GIFT_REQ = 24,	//!< op_gift
	HORDE_OP_IMPEACH = 25,	//!< op_impeach
	HORDE_OP_STORAGE_GET = 28,	//!< op_store_get
	HORDE_OP_STORAGE_IN = 29,	//!< op_store_in
	HORDE_OP_STORAGE_OUT = 30,	//!< op_store_out
	HORDE_OP_DONATE_RESET = 31,	//!< op_store_reset
	HORDE_OP_BUILD_BREAK = 32,	//!< op_build_del
}
