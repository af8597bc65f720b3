/*
 * Extension methods that read and write the scale and color of a tk2dSprite and the scale of a
 * tk2dTextMesh through method calls, each passing straight to the matching property.
 */
using UnityEngine;

public static class ShortExtensions2017 {
	public static Vector3 ScaleGetter(this tk2dSprite sp) {
		return sp.scale;
	}
	public static void ScaleSetter(this tk2dSprite sp, Vector3 val) {
		sp.scale = val;
	}
	public static Color ColorGetter(this tk2dSprite sp) {
		return sp.color;
	}
	public static void ColorSetter(this tk2dSprite sp, Color val) {
		sp.color = val;
	}
	public static void ScaleSetter(this tk2dTextMesh sp, Vector3 val) {
		sp.scale = val;
	}
	public static Vector3 ScaleGetter(this tk2dTextMesh sp) {
		return sp.scale;
	}
}
