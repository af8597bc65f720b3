/// <summary>
/// Map commands, with the same numbers as cts_map_* in CMD.cs.
/// </summary>
public enum ProtoIndexes
{
	CTS_MAP_CHAT = 23,
	CTS_MAP_CHARDESC = 26,
}
