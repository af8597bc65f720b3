// Stand-in for DOTween's LogBehaviour (DG.Tweening): how much DOTween logs.
namespace DG.Tweening
{
	public enum LogBehaviour
	{
		/// <summary>Warnings and errors.</summary>
		Default,
		/// <summary>Everything, including what safe mode took care of.</summary>
		Verbose,
		/// <summary>Errors only.</summary>
		ErrorsOnly,
	}
}
