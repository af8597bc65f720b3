/// <summary>
/// The price and time of making one mech. priceItem: item ID and count, pair after pair.
/// </summary>
public class mb_mech_made
{
	public int nID;
	public int priceMetal;
	public int priceOil;
	public int priceSilicon;
	public int priceUnrauim;
	public int priceGold;
	public int[] priceItem = new int[0];
	public int nTimeCount;

	public mb_mech_made() { }
}
