/// <summary>
/// Resource kinds as M3MoneyPro indexes its icons: gem, metal, oil, silicon, uranium, gold.
/// </summary>
public enum eResourceType
{
	RES_GEM = 0,
}
