/// <summary>
/// Pairs a tech id with its level, widening the byte level to int.
/// </summary>
public class TechSCard
{
	public int nID;

	public int nLevel;

	public TechSCard(int id, byte level)
	{
		this.nID = id;
		this.nLevel = (int)level;
	}
}
