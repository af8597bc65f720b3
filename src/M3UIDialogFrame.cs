/// <summary>
/// Base of the dialog frames (combat, scout, ship and hero pickers). They pop up like any frame,
/// but M3UI2DParent.CreateDialogFrame makes a fresh one each time, and dismissing one destroys it,
/// so FindDialog finds only a dialog that is open.
/// </summary>
public class M3UIDialogFrame : M3UI2DFrame
{
	public override void	DismissPanel()
	{
		M3UI2DParent.DestroyDialog(this);
	}
}
