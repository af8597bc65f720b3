/// <summary>
/// Result codes of the chat and player-card replies (stc_map_chat_t, stc_map_chardesc_rst_t).
/// Anything but Success on a chat reply still carries whisper lines for the kinds below.
/// </summary>
public enum RequestAckResults
{
	Success = 0,
	NotInTeam = 1,	//!< whisper sent
	NotOnline = 2,	//!< whisper sent to a player who is offline
	Over_Limit = 3,	//!< whisper received
	NotEnough_items = 4,	//!< muted
}
