/// <summary>
/// Layouts of the confirm dialog (M3UIConfirm.M3UC_SetChoice): 1 confirm and cancel, 2 OK only.
/// </summary>
public enum UICC
{
	eConfirm = 1,
}
