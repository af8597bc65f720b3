/// <summary>
/// One activity's state, sent after stc_char_actget_rst_t and stc_char_actpush_rst_t and copied
/// into ActivitySCard. nTimeout4 is seconds from now.
/// </summary>
public struct Act
{
	public byte		byID1;						//!< activity ID
	public byte		byStatus2;					//!< ActivityItem status, 0 closed
	public byte		byData3;					//!< activity data
	public int		nTimeout4;					//!< seconds left in this status
	public int		nSort5;						//!< display order
}
