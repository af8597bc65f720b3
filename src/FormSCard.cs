/// <summary>
/// One saved formation: six ship slots and the hero leading it. CombatForm.s_CombatForm holds three.
/// </summary>
public class FormSCard
{
	public format[] formset;
	public int heroID;
}
