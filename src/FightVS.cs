/*
 * Serializable group of UI references for two opposing sides: labels, level labels, sliders and
 * two sprites.
 */
using System;
using UnityEngine;

[Serializable]
public class FightVS
{
	public UILabel fight1;
	public UILabel fightLv1;
	public UILabel fight2;
	public UILabel fightLv2;
	public UISlider bloodLeft;
	public UISlider bloodRight;
	public tk2dSprite V;
	public tk2dSprite S;
}
