/// <summary>
/// Item and shop commands, with the same numbers as the cts enum of CMD.cs.
/// </summary>
public enum en_user_cmd
{
	cts_char_load = 1,
	cts_char_madeitem = 14,
	cts_char_useitem = 16,
	cts_char_buyitem = 17,
	cts_char_buyxx = 104,
	cts_char_shoplog = 125,
}
