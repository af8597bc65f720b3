/// <summary>
/// Display data of a hero. open: 0 hidden, 1 shown among the hero icons, 2 also sent exploring.
/// </summary>
public class mb_explore_hero_app
{
	public int nID;
	public string szName;
	public string szDesc;
	public string szIconAddr;
	public int nStars;
	public int open;
	public string szSrcDesc;

	public mb_explore_hero_app() { }
}
