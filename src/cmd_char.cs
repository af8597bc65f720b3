/// <summary>
/// Mail commands, with the same numbers as the cts enum in CMD.cs.
/// </summary>
public enum cmd_char
{
	cts_char_getmail_cmd = 7,
	cts_char_addmail_cmd = 10,
	cts_char_opmail_cmd = 11,
	cts_char_sendtogm_cmd = 108,
	cts_char_getmaillist_cmd = 109,
}
