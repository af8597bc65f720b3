using UnityEngine;

/// <summary>
/// The board shared by the screens (prefab "Ui/board/..."): the title, up to three tab check
/// boxes with their captions, and the close button. The screens fill in the texts and hook the
/// handlers themselves.
/// </summary>
public class M3UIBoard : MonoBehaviour
{
	public UILabel			biaoTi;

	public UILabel			biaoTiTab1;
	public UILabel			biaoTiTab2;
	public UILabel			biaoTiTab3;

	public UIToggledObjects	tabCheck1;
	public UIToggledObjects	tabCheck2;
	public UIToggledObjects	tabCheck3;

	public GameObject		closeButton;
}
