/// <summary>
/// A limited gift pack on sale (from a Hot record): nItemID1 the pack, iapID4 its purchase in
/// mb.iap_map, wNum3 how many were bought of wMax2 allowed. The first-charge card
/// (M3CC_HOT.k_firstcharge) uses 0xFFFF for iapID4 and discount.
/// </summary>
public class HotGiftSCard
{
	public int nItemID1;
	public int wMax2;
	public int wNum3;
	public int iapID4;
	public int discount;
}
