/// <summary>
/// Explore and hero commands. CTS_ codes are the request numbers of the cts enum in CMD.cs; ACK_
/// codes are the numbers of the replies (stc enum in EXTERN.cs), which the waiting mark is cleared
/// by. The two differ from 161 on, because the reply list has stc_char_hordebuild_data (160) where
/// the request list has none.
/// </summary>
public enum CMD
{
	CTS_CHAR_EXPLOREGET = 132,
	ACK_CHAR_EXPLOREGET = 132,
	CTS_CHAR_EXPLORERST = 133,
	ACK_CHAR_EXPLORERST = 133,
	CTS_CHAR_HEROGET = 134,
	ACK_CHAR_HEROGET = 134,
	CTS_CHAR_HEROTRAIN = 135,
	ACK_CHAR_HEROTRAIN = 135,
	CTS_CHAR_HEROCONFIRM = 136,
	ACK_CHAR_HEROCONFIRM = 136,
	CTS_CHAR_HERODEV = 161,
	ACK_CHAR_HERODEV = 162,
	CTS_CHAR_HEROKILL = 162,
	ACK_CHAR_HEROKILL = 163,
}
