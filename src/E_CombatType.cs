/// <summary>
/// Combat kinds of an alliance war march (TEHordeBuildSCard.byCombatType); the numbers of gcombat.
/// </summary>
public enum E_CombatType
{
	CT_ALLIES_WAR_GRAB = 12,	//!< gcombat.k_combat_hordebuild: raid on an alliance building
}
