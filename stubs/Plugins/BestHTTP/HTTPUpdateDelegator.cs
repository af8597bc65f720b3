// Stand-in for BestHTTP (the HTTP client plug-in for Unity): HTTPUpdateDelegator, the hidden script whose Update
// drives HTTPManager on the game's thread.
using UnityEngine;

namespace BestHTTP
{
	/// <summary>
	/// Made on the first Send, on a hidden GameObject kept across scenes; each frame it lets
	/// HTTPManager finish the requests whose download is over.
	/// </summary>
	public sealed class HTTPUpdateDelegator : MonoBehaviour
	{
		private static HTTPUpdateDelegator instance;

		internal static void CheckInstance()
		{
			if (instance != null)
				return;
			GameObject go = new GameObject("HTTP Update Delegator");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			instance = go.AddComponent<HTTPUpdateDelegator>();
		}

		void Update()
		{
			HTTPManager.OnUpdate();
		}
	}
}
