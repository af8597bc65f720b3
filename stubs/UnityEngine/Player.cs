// Stand-in for the Unity engine: the player loop that the engine runs (not a Unity API; the start program and the
// tests drive it): scenes, frames in Unity's order, pending destroys, and the objects of the scene.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Runs the game as the Unity player would: one frame at a time, single-threaded.
	/// </summary>
	public static class Player
	{
		//! Game time a frame lasts: 1/Application.targetFrameRate, by default 1/30 s as on a phone.
		static double FrameStep
		{
			get { return Application.targetFrameRate > 0 ? 1.0 / Application.targetFrameRate : 1.0 / 30.0; }
		}

		static string s_dataFolder;
		static string s_resourcesFolder;
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly List<string> s_sceneOrder = new List<string>();
		static string s_pendingLevel;
		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel = -1;
		internal static bool s_quitRequested;
		internal static bool s_quit;

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static int s_fixedSteps;
		internal static bool s_inFixedUpdate;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
			public float rate;
			public int frame;
			public bool cancelled;
		}

		/// <summary>Application.persistentDataPath; by default the folder "data" beside the build.</summary>
		public static string DataFolder
		{
			get { return s_dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data"); }
			set { s_dataFolder = value; }
		}

		/// <summary>Where Resources.Load finds its files; by default "Resources" beside the build.</summary>
		public static string ResourcesFolder
		{
			get { return s_resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_resourcesFolder = value; }
		}

		/// <summary>Registers the builder that Application.LoadLevel(name) runs to make that scene's objects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!s_scenes.ContainsKey(name))
				s_sceneOrder.Add(name);
			s_scenes[name] = build;
		}

		/// <summary>Names one of the project's layers (8 to 31), as its tag manager does, for LayerMask.NameToLayer.</summary>
		public static void NameLayer(int layer, string name)
		{
			LayerMask.s_names[layer] = name;
		}

		/// <summary>
		/// One frame of 1/30 s of game time (1/Application.targetFrameRate when set), in Unity's order: a pending level
		/// load, Start of new scripts, FixedUpdate steps, Update, Invokes and coroutines, Animators, LateUpdate,
		/// end-of-frame waits, then the pending destroys.
		/// </summary>
		public static void Frame()
		{
			if (s_quit)
				return;
			LoadPendingLevel();
			Time.BeginFrame(FrameStep);

			RunStarts();

			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				s_inFixedUpdate = true;
				s_fixedSteps++;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.m_fixedUpdate != null && Runs(mb))
						Run(mb, mb.m_fixedUpdate);
				foreach (Coroutine c in s_coroutines.ToArray())
					if (!c.m_done && c.m_wait == Coroutine.Wait.FixedUpdate && c.m_fixedStep < s_fixedSteps)
						c.Resume();
				s_inFixedUpdate = false;
			}

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_update != null && Runs(mb))
					Run(mb, mb.m_update);

			RunInvokes();
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.ReadyAfterUpdate())
					c.Resume();
			Animator.UpdateAll();

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_lateUpdate != null && Runs(mb))
					Run(mb, mb.m_lateUpdate);

			foreach (Coroutine c in s_coroutines.ToArray())
				if (!c.m_done && c.m_wait == Coroutine.Wait.EndOfFrame)
					c.Resume();

			ProcessDestroys();
			Compact();

			if (s_quitRequested)
				Quit();
		}

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void Run(float seconds)
		{
			double end = Time.s_time + seconds;
			while (Time.s_time + FrameStep * Time.timeScale * 0.5 < end)
			{
				if (Time.timeScale <= 0f || s_quit)
					break;
				Frame();
			}
		}

		/// <summary>
		/// Destroys every object and clears scenes, time, PlayerPrefs in memory and the engine's state, so that each test
		/// starts clean (DataFolder and ResourcesFolder stay as set).
		/// </summary>
		public static void Reset()
		{
			// OnDestroy may make new objects: go on until none is left (a few rounds at most)
			for (int round = 0; round < 8 && s_objects.Exists(go => !go.m_destroyed); round++)
				foreach (GameObject go in s_objects.ToArray())
					if (!go.m_destroyed && go.m_transform.m_parent == null)
						DestroyNow(go);
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			s_scenes.Clear();
			s_sceneOrder.Clear();
			s_pendingLevel = null;
			s_loadedLevelName = "";
			s_loadedLevel = -1;
			s_quitRequested = false;
			s_quit = false;
			s_fixedSteps = 0;
			s_inFixedUpdate = false;
			Time.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Input.Reset();
			Application.Reset();
		}

		//! Scripts ----------------------------------------------------------------------------------------------

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_onEnableCalled;
		}

		static void Run(MonoBehaviour mb, Action message)
		{
			if (!mb.m_started)
			{
				if (DestroyScheduled(mb))
					return;
				Start(mb);
				if (!Runs(mb))
					return;
			}
			try
			{
				message();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		//! A script whose object is to be destroyed at the end of the frame gets no Start (destroyed in Awake, say).
		static bool DestroyScheduled(MonoBehaviour mb)
		{
			if (mb.m_destroyScheduled)
				return true;
			for (Transform t = mb.transform; t != null; t = t.m_parent)
				if (t.m_gameObject.m_destroyScheduled)
					return true;
			return false;
		}

		static void Start(MonoBehaviour mb)
		{
			mb.m_started = true;
			Messages.Call(mb, "OnApplicationPause", false);
			if (!mb.m_destroyed)
				Messages.Call(mb, "Start");
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_started && Runs(mb) && !DestroyScheduled(mb))
					Start(mb);
		}

		/// <summary>Brings a script in line with its object's state: Awake, OnEnable or OnDisable as due.</summary>
		internal static void Sync(MonoBehaviour mb)
		{
			if (mb.m_destroyed || mb.m_gameObject == null)
				return;
			GameObject go = mb.m_gameObject;
			if (!go.activeInHierarchy)
			{
				if (mb.m_onEnableCalled)
				{
					mb.m_onEnableCalled = false;
					Messages.Call(mb, "OnDisable");
				}
				if (mb.m_coroutines.Count > 0 && !go.activeInHierarchy)
					mb.StopAllCoroutines();
				return;
			}
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				mb.m_update = Messages.Bind(mb, "Update");
				mb.m_lateUpdate = Messages.Bind(mb, "LateUpdate");
				mb.m_fixedUpdate = Messages.Bind(mb, "FixedUpdate");
				s_behaviours.Add(mb);
				Messages.Call(mb, "Awake");
				if (mb.m_destroyed)
					return;
			}
			bool want = mb.enabled && go.activeInHierarchy;
			if (want && !mb.m_onEnableCalled)
			{
				mb.m_onEnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
			else if (!want && mb.m_onEnableCalled)
			{
				mb.m_onEnableCalled = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		/// <summary>Syncs every script of the object and of the objects below it, parents first.</summary>
		internal static void SyncTree(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			foreach (GameObject go in tree)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour)
						Sync((MonoBehaviour)c);
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform t in go.m_transform.m_children.ToArray())
				Collect(t.m_gameObject, tree);
		}

		//! Invoke ---------------------------------------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.s_time + time, rate = rate, frame = Time.frameCount });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_invokes)
				if (e.owner == (object)owner && (method == null || e.method == method))
					e.cancelled = true;
			s_invokes.RemoveAll(e => e.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_invokes)
				if (!e.cancelled && e.owner == (object)owner && (method == null || e.method == method))
					return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.cancelled || e.frame >= Time.frameCount || Time.s_time < e.time - 1e-6)
					continue;
				if (e.owner.m_destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (e.rate > 0f)
				{
					e.time += e.rate;
					e.frame = Time.frameCount;
				}
				else
					e.cancelled = true;
				Messages.Call(e.owner, e.method);
			}
			s_invokes.RemoveAll(e => e.cancelled);
		}

		//! Objects and destroy ------------------------------------------------------------------------------------

		internal static void RegisterObject(GameObject go)
		{
			s_objects.Add(go);
		}

		/// <summary>The live objects of the scene (not prefab assets), in creation order.</summary>
		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && !go.m_asset)
					yield return go;
		}

		/// <summary>The objects of that type (a GameObject or a component type) on active objects of the scene.</summary>
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.m_components.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f)
				obj.m_destroyScheduled = true;
			s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
		}

		static void ProcessDestroys()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (KeyValuePair<Object, double> e in s_destroyQueue.ToArray())
				{
					if (e.Value > Time.s_time)
						continue;
					s_destroyQueue.Remove(e);
					any = true;
					if (!e.Key.m_destroyed)
						DestroyNow(e.Key);
				}
			}
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy on the scripts concerned, then marks all destroyed.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				List<MonoBehaviour> scripts = new List<MonoBehaviour>();
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components)
						if (c is MonoBehaviour && !c.m_destroyed)
							scripts.Add((MonoBehaviour)c);
				foreach (MonoBehaviour mb in scripts)
					if (mb.m_onEnableCalled && !mb.m_destroyed)
					{
						mb.m_onEnableCalled = false;
						Messages.Call(mb, "OnDisable");
					}
				foreach (MonoBehaviour mb in scripts)
					EndScript(mb);
				if (go.m_transform.m_parent != null)
				{
					go.m_transform.m_parent.m_children.Remove(go.m_transform);
					go.m_transform.m_parent = null;
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_components)
						c.m_destroyed = true;
					g.m_destroyed = true;
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null && comp.m_gameObject != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					if (mb.m_onEnableCalled)
					{
						mb.m_onEnableCalled = false;
						Messages.Call(mb, "OnDisable");
					}
					EndScript(mb);
				}
				comp.m_gameObject.m_components.Remove(comp);
			}
			obj.m_destroyed = true;
		}

		static void EndScript(MonoBehaviour mb)
		{
			if (mb.m_destroyed)
				return;
			mb.StopAllCoroutines();
			CancelInvoke(mb, null);
			if (mb.m_awoken)
				Messages.Call(mb, "OnDestroy");
			mb.m_destroyed = true;
			mb.StopAllCoroutines();
		}

		static void Compact()
		{
			s_objects.RemoveAll(go => go.m_destroyed);
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
		}

		//! Levels and quit ------------------------------------------------------------------------------------------

		internal static void RequestLevel(string name)
		{
			if (!s_scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_pendingLevel = name;
		}

		internal static void RequestLevel(int index)
		{
			if (index < 0 || index >= s_sceneOrder.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_pendingLevel = s_sceneOrder[index];
		}

		/// <summary>Destroys the scene's objects that are not kept with DontDestroyOnLoad, then builds the new scene.</summary>
		static void LoadPendingLevel()
		{
			if (s_pendingLevel == null)
				return;
			string name = s_pendingLevel;
			s_pendingLevel = null;
			foreach (GameObject go in SceneObjects())
				if (go.m_transform.m_parent == null && !go.m_dontDestroyOnLoad && !go.m_destroyed)
					DestroyNow(go);
			s_destroyQueue.RemoveAll(e => e.Key.m_destroyed);
			Compact();
			s_loadedLevelName = name;
			s_loadedLevel = s_sceneOrder.IndexOf(name);
			Time.s_levelLoadTime = Time.s_time;
			s_scenes[name]();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed)
					Messages.Call(mb, "OnLevelWasLoaded", s_loadedLevel);
		}

		/// <summary>
		/// Application.Quit: OnApplicationQuit to every script, every object destroyed, PlayerPrefs saved; then
		/// Application.isPlaying is false and Frame does nothing (the start program ends its loop on that).
		/// </summary>
		static void Quit()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed)
					Messages.Call(mb, "OnApplicationQuit");
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent == null)
					DestroyNow(go);
			PlayerPrefs.Save();
			s_quit = true;
		}
	}
}
