// Stand-in for DOTween's UpdateType (DG.Tweening): in which step of the player loop a tween advances.
namespace DG.Tweening
{
	public enum UpdateType
	{
		/// <summary>In Update, by Time.deltaTime.</summary>
		Normal,
		/// <summary>In LateUpdate.</summary>
		Late,
		/// <summary>In FixedUpdate, by the fixed step.</summary>
		Fixed,
		/// <summary>Only through DOTween.ManualUpdate.</summary>
		Manual,
	}
}
