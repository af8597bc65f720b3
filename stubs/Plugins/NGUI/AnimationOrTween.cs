// Stand-in for NGUI's AnimationOrTween namespace (the settings shared by NGUI's animation and tween
// players). The game only names the namespace; it holds the play direction.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
