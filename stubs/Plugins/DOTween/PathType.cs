// Stand-in for DOTween's PathType (DG.Tweening): how a path joins its waypoints.
namespace DG.Tweening
{
	public enum PathType
	{
		/// <summary>Straight lines.</summary>
		Linear,
		/// <summary>A Catmull-Rom curve through the waypoints.</summary>
		CatmullRom,
	}
}
