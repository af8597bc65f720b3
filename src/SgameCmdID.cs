/// <summary>
/// Game commands, with the same numbers as the cts enum in CMD.cs.
/// </summary>
public enum SgameCmdID
{
	cts_char_getlad = 15,
}
