/// <summary>
/// Slots of a hero's device array (HeroDevSCard.pro). Slots 1-6 hold the six devices.
/// </summary>
public enum FLD_ITEMDEV
{
	e_propLight1 = 1,
	e_propLight6 = 6,
}
