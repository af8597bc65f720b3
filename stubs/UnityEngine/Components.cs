// Stand-in for the Unity engine: the engine's own components and assets the scripts use (colliders, renderers,
// materials, animator, scriptable objects). Nothing is drawn; a ray hits the colliders by their bounds. The Animator plays only its
// clip's events: a clip is the text file Resources/Anim/<object name>.anim, one line an event (seconds TAB method
// [TAB int or string]), a line "loop" to loop (see Animator).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A shape for hit tests (Physics.Raycast), by its bounds in the world.</summary>
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger { get; set; }

		/// <summary>The world bounds of the shape.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
				Vector3 h = m_Size * 0.5f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(m_Center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return b;
			}
		}
	}

	/// <summary>Draws a mesh with materials; here it only keeps them.</summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isVisible { get { return false; } }

		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>The renderer's own copy of its first material (made on first use, as the engine does).</summary>
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null)
					return null;
				if (!m_Materials[0].m_instanceOf)
				{
					Material m = new Material(m_Materials[0]);
					m.name = m_Materials[0].name + " (Instance)";
					m.m_instanceOf = true;
					m_Materials[0] = m;
				}
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	/// <summary>A shader by name; nothing is drawn, so it only has its name.</summary>
	public sealed class Shader : Object
	{
		Shader(string name) { this.name = name; }

		public static Shader Find(string name) { return string.IsNullOrEmpty(name) ? null : new Shader(name); }
	}

	/// <summary>How something is drawn: a shader, a colour and a texture.</summary>
	public class Material : Object
	{
		[NonSerialized] internal bool m_instanceOf;

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			color = mat.color;
			mainTexture = mat.mainTexture;
			renderQueue = mat.renderQueue;
		}
	}

	/// <summary>An image: only its size is known.</summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>
	/// Plays Mecanim animations: here only the events of its clip, no curves. The clip of an Animator is the text file
	/// "Anim/NAME" under Resources (any extension, e.g. Anim/ClipStatus.anim), NAME being its object's name; one line an
	/// event: time in seconds, TAB, the method, optionally TAB and an int or string argument; a line "loop" makes the clip
	/// start over at its end, which is its last event's time (else it stops there); lines starting with # are comments.
	/// While enabled on an active object and speed > 0, the clip time advances by Time.deltaTime * speed after Update, and
	/// each event it passes is sent (SendMessage) to the scripts on the object. With no clip file nothing plays.
	/// </summary>
	public class Animator : Behaviour
	{
		[SerializeField] float m_Speed = 1f;

		//! The clip's events (time, method, argument or null), read on first play; its length and whether it loops.
		[NonSerialized] List<KeyValuePair<float, KeyValuePair<string, object>>> m_Events;
		[NonSerialized] float m_Length;
		[NonSerialized] bool m_Loop;
		[NonSerialized] float m_Time;
		[NonSerialized] int m_Next;
		[NonSerialized] bool m_Stopped;

		static readonly List<Animator> s_all = new List<Animator>();

		public Animator() { s_all.Add(this); }

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		/// <summary>Advances every playing Animator of the scene by this frame's time (the player loop calls it after Update).</summary>
		internal static void UpdateAll()
		{
			s_all.RemoveAll(a => a.m_destroyed);
			foreach (Animator a in s_all.ToArray())
				if (!a.m_destroyed && a.isActiveAndEnabled && a.m_Speed > 0f)
					a.Advance(Time.deltaTime * a.m_Speed);
		}

		void Advance(float dt)
		{
			if (m_Events == null)
				ReadClip();
			if (m_Stopped || m_Events.Count == 0)
				return;
			m_Time += dt;
			while (true)
			{
				while (m_Next < m_Events.Count && m_Events[m_Next].Key <= m_Time)
				{
					KeyValuePair<string, object> e = m_Events[m_Next++].Value;
					m_gameObject.SendMessage(e.Key, e.Value, SendMessageOptions.DontRequireReceiver);
					if (m_destroyed || m_gameObject == null)
						return;
				}
				if (m_Time < m_Length)
					return;
				if (!m_Loop || m_Length <= 0f)
				{
					m_Stopped = true;
					return;
				}
				m_Time -= m_Length;
				m_Next = 0;
			}
		}

		void ReadClip()
		{
			m_Events = new List<KeyValuePair<float, KeyValuePair<string, object>>>();
			TextAsset clip = Resources.Load("Anim/" + name) as TextAsset;
			if (clip == null)
				return;
			foreach (string raw in clip.text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				if (line.Trim() == "loop")
				{
					m_Loop = true;
					continue;
				}
				string[] cells = line.Split('\t');
				float t;
				if (line.StartsWith("#") || cells.Length < 2 || !float.TryParse(cells[0], NumberStyles.Float, CultureInfo.InvariantCulture, out t))
					continue;
				object arg = null;
				int n;
				if (cells.Length > 2)
					arg = int.TryParse(cells[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? (object)n : cells[2];
				m_Events.Add(new KeyValuePair<float, KeyValuePair<string, object>>(t, new KeyValuePair<string, object>(cells[1].Trim(), arg)));
			}
			m_Events.Sort((a, b) => a.Key.CompareTo(b.Key));
			if (m_Events.Count > 0)
				m_Length = m_Events[m_Events.Count - 1].Key;
		}
	}

	/// <summary>A data object that is not attached to a GameObject.</summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Cloner.New(type);
			so.name = "";
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	/// <summary>
	/// Hit tests against the colliders of the scene: a ray hits the enabled colliders on active objects of the mask's
	/// layers whose bounds it enters within maxDistance (not those it starts in), nearest first.
	/// </summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray) { return Raycast(ray, Mathf.Infinity, DefaultRaycastLayers); }

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Player.FindObjects(typeof(Collider)))
			{
				Collider c = (Collider)o;
				RaycastHit hit;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Enter(ray, c.bounds, out hit) && hit.m_Distance <= maxDistance)
				{
					hit.m_Collider = c;
					hits.Add(hit);
				}
			}
			hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }

		//! Where the ray enters the box: the distance along it, the point and the face's normal; false when it misses
		//! the box or starts inside it.
		static bool Enter(Ray ray, Bounds b, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int face = -1;
			for (int axis = 0; axis < 3; axis++)
			{
				if (d[axis] == 0f)
				{
					if (o[axis] < lo[axis] || o[axis] > hi[axis])
						return false;
					continue;
				}
				float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
				if (Mathf.Min(t1, t2) > enter)
				{
					enter = Mathf.Min(t1, t2);
					face = axis;
				}
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			if (face < 0 || enter < 0f || enter > exit)
				return false;
			Vector3 normal = Vector3.zero;
			normal[face] = d[face] > 0f ? -1f : 1f;
			hit.m_Distance = enter;
			hit.m_Point = ray.GetPoint(enter);
			hit.m_Normal = normal;
			return true;
		}
	}
}
