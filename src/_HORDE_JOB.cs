/// <summary>
/// Alliance posts, the byJob4 of cts_horde_op_t. 1 is the leader (M3HordeJob.k_post_leader).
/// </summary>
public enum _HORDE_JOB
{
	JOB_NULL = 0,	//!< no post; sent by every request that does not set one
}
