/*
 * Hero entry with an icon and star sprites; Init hides the first three stars, so kIconStars needs
 * at least three entries.
 */
using UnityEngine;


public class M3ExploreItem : MonoBehaviour
{
	
	[HideInInspector] public int AutoHeroID;

	public UISprite kIcon;
	public UISprite[] kIconStars = new UISprite[0];
	
	public void Init()
	{

		M3CC_LABEL.SetTeIconInst(kIconStars[0], false);
		M3CC_LABEL.SetTeIconInst(kIconStars[1], false);
		M3CC_LABEL.SetTeIconInst(kIconStars[2], false);
	}
}
