/// <summary>
/// The buff a chapter gives at a star count (16, 32, 48); keyed by mb.PosAndIDToU16(nID, nStars).
/// </summary>
public class mb_gamelvl_buff
{
	public int nID;
	public int nStars;
	public string szName;
	public string szDesc;
	public string szDesc1;
	public string szIconAddr;
	public int nBuff_val;

	public mb_gamelvl_buff() { }
}
