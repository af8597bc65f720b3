namespace EGameSvrCmd
{
	/// <summary>
	/// World boss commands, with the same numbers as cts_char_bossget and cts_char_channel in CMD.cs
	/// (their replies share the numbers).
	/// </summary>
	public enum CMD_CHAR
	{
		CMD_CHAR_BOSSGET = 139,
		CMD_CHAR_CHANNEL = 141,
	}
}
