// Stand-in for DOTween's DOTweenComponent (DG.Tweening.Core): the script on DOTween's hidden object
// that advances the tweens in Update, LateUpdate and FixedUpdate.
using UnityEngine;

namespace DG.Tweening.Core
{
	/// <summary>
	/// Lives on the "[DOTween]" object (kept across level loads). Tweens advance by Time.deltaTime
	/// × DOTween.timeScale, or by the unscaled time for tweens set to ignore Unity's time scale.
	/// </summary>
	public class DOTweenComponent : MonoBehaviour, IDOTweenInit
	{
		void Update()
		{
			TweenManager.Update(UpdateType.Normal, Time.deltaTime * DOTween.timeScale, Time.unscaledDeltaTime * DOTween.timeScale);
		}

		void LateUpdate()
		{
			TweenManager.Update(UpdateType.Late, Time.deltaTime * DOTween.timeScale, Time.unscaledDeltaTime * DOTween.timeScale);
		}

		void FixedUpdate()
		{
			if (Time.timeScale > 0f)
				TweenManager.Update(UpdateType.Fixed, Time.deltaTime * DOTween.timeScale, Time.deltaTime / Time.timeScale * DOTween.timeScale);
		}

		void OnDestroy()
		{
			if (DOTween.instance == this)
			{
				DOTween.instance = null;
				TweenManager.PurgeAll(false);
			}
		}

		public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			DOTween.SetTweensCapacity(tweenersCapacity, sequencesCapacity);
			return this;
		}
	}
}
