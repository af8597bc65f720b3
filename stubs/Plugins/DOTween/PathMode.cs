// Stand-in for DOTween's PathMode (DG.Tweening): the space a path lives in (it decides how a target
// looking along the path turns; the position along the path is the same in every mode).
namespace DG.Tweening
{
	public enum PathMode
	{
		Ignore,
		Full3D,
		TopDown2D,
		Sidescroller2D,
	}
}
