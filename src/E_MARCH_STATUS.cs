/// <summary>
/// March states as the scout panel names them; the same codes as E_MarchStatus.
/// </summary>
public enum E_MARCH_STATUS
{
	move = 1,	//!< going out
	attack = 2,
	collect = 3,	//!< coming back with loot
	garrison = 4,
	auxiliary = 5,	//!< reinforcing
}
