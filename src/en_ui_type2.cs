/// <summary>
/// Micro-panel ids for M3UIMicro.StatsUpdateMicro_now.
/// </summary>
public enum en_ui_type2
{
	u_jianzao = 6,	//!< building queue
}
