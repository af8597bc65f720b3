/// <summary>
/// One level of the deck (table "deck").
/// </summary>
public class mb_deck
{
	public int nLevel;
	public int deckVal;

	public mb_deck() { }
}
