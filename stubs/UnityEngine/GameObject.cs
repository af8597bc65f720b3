// Stand-in for the Unity engine: GameObject (name, tag, layer, active state, components, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An object of the scene: a Transform and the components added to it.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_active = true;
		//! Part of a prefab asset (Resources placeholder): never active, no messages.
		[NonSerialized] internal bool m_asset;
		//! Being built by Instantiate: no messages until the whole clone is ready.
		[NonSerialized] internal bool m_building;
		[NonSerialized] internal bool m_dontDestroyOnLoad;
		[NonSerialized] string m_name;
		[NonSerialized] string m_tag = "Untagged";
		[NonSerialized] int m_layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool building)
		{
			m_name = name;
			m_building = building;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Player.RegisterObject(this);
		}

		internal override string GetName() { return m_name; }
		internal override void SetName(string value) { m_name = value; }

		public string tag
		{
			get { return m_tag; }
			// Any string is taken as a tag in this stub, and null or empty becomes "Untagged";
			// Unity throws when the tag is not defined in the project's tag list.
			set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer
		{
			get { return m_layer; }
			// Any int is stored in this stub; Unity accepts only layers 0 to 31 and logs an error
			// for others.
			set { m_layer = value; }
		}

		public bool isStatic { get; set; }

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_active || m_asset || m_building || m_destroyed)
					return false;
				Transform p = m_transform.m_parent;
				return p == null || p.m_gameObject.activeInHierarchy;
			}
		}

		//! Active with all its parents, whether in the scene or in a prefab asset (for the component searches).
		internal bool activeInTree
		{
			get
			{
				if (!m_active)
					return false;
				Transform p = m_transform.m_parent;
				return p == null || p.m_gameObject.activeInTree;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), activeSelf or activeInHierarchy.")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		/// <summary>Activates or deactivates the object: Awake/OnEnable or OnDisable on the scripts below it.</summary>
		public void SetActive(bool value)
		{
			if (m_active == value || m_destroyed)
				return;
			m_active = value;
			Player.SyncTree(this);
		}

		/// <summary>
		/// A plain string comparison here: an undefined tag just gives false, where Unity also logs
		/// an error.
		/// </summary>
		public bool CompareTag(string tag) { return m_tag == tag; }

		//! Components -------------------------------------------------------------------------------------

		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentInternal(componentType);
			if (c is MonoBehaviour)
				Player.Sync((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponentInternal(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added");
				return null;
			}
			if (componentType == typeof(Transform))
				return m_transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null && !req.IsAbstract)
						AddComponent(req);
			}
			Component c = (Component)Cloner.New(componentType);
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		static bool Matches(Component c, Type type)
		{
			return !c.m_destroyed && type.IsInstanceOfType(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (Matches(c, type))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_components)
				if (Matches(c, type))
					list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_components)
				if (Matches(c, typeof(T)))
					results.Add((T)(object)c);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (includeInactive || activeInTree)
			{
				Component c = GetComponent(type);
				if (c != null)
					return c;
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				Component c = child.m_gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null)
					return c;
			}
			return null;
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInTree)
				return;
			foreach (Component c in m_components)
				if (Matches(c, type))
					list.Add(c);
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_gameObject.CollectInChildren(type, includeInactive, list);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list);
			results.Clear();
			foreach (Component c in list)
				results.Add((T)(object)c);
		}

		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.activeInTree)
					continue;
				Component c = t.m_gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.m_gameObject.activeInTree)
					continue;
				foreach (Component c in t.m_gameObject.m_components)
					if (Matches(c, typeof(T)))
						list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		//! Messages ---------------------------------------------------------------------------------------

		/// <summary>Calls the method named methodName on every script of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method named methodName on every script of this object and of its children.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object parameter)
		{
			bool any = Messages.Send(this, methodName, parameter);
			foreach (Transform child in m_transform.m_children.ToArray())
				any |= child.m_gameObject.Broadcast(methodName, parameter);
			return any;
		}

		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		/// <summary>Calls the method named methodName on every script of this object and of its parents.</summary>
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent)
				any |= Messages.Send(t.m_gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		//! Find -------------------------------------------------------------------------------------------

		/// <summary>Finds an active object by name, or by path ("a/b/c"; "/a/b/c" from a root object).</summary>
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') >= 0)
			{
				bool fromRoot = name.StartsWith("/");
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Player.SceneObjects())
				{
					if ((fromRoot && go.m_transform.m_parent != null) || go.m_name != first || !go.activeInHierarchy)
						continue;
					if (slash < 0)
						return go;
					Transform t = go.m_transform.Find(path.Substring(slash + 1));
					if (t != null && t.m_gameObject.activeInHierarchy)
						return t.m_gameObject;
				}
				return null;
			}
			foreach (GameObject go in Player.SceneObjects())
				if (go.m_name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag no object has gives null here without complaint; Unity throws when the tag is not
		/// defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Player.SceneObjects())
				if (go.m_tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		/// <summary>
		/// A tag no object has gives an empty array here; Unity throws when the tag is not defined
		/// in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Player.SceneObjects())
				if (go.m_tag == tag && go.activeInHierarchy)
					list.Add(go);
			return list.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}
