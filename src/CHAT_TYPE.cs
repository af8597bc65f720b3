/// <summary>
/// Kinds of cts_map_chat_t requests (its type enum).
/// </summary>
public enum CHAT_TYPE
{
	CHAT_TYPE_GET = 0,	//!< type_getlast: fetch the latest lines
	CHAT_TYPE_WHISPER = 2,	//!< type_whisper
}
