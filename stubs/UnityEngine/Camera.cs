// Stand-in for the Unity engine: Camera (what it sees and the screen/world conversions; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A view of the scene through its transform, looking along its forward (+z) axis, onto Screen.width x Screen.height.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_NearClipPlane = 0.3f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] float m_Depth;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }

		/// <summary>The part of the screen the camera draws into, from 0 to 1.</summary>
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		/// <summary>The part of the screen the camera draws into, in pixels.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = Screen.width, h = Screen.height;
				return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
			}
			set
			{
				float w = Screen.width, h = Screen.height;
				m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Player.FindObjects(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in Player.FindObjects(typeof(Camera)))
					if (((Camera)o).enabled)
						list.Add((Camera)o);
				return list.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		//! Point in the camera's space (x right, y up, z forward) for a viewport point (0..1) at depth z.
		Vector3 ViewportToLocal(Vector3 v)
		{
			float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
			if (m_Orthographic)
				return new Vector3(nx * m_OrthographicSize * aspect, ny * m_OrthographicSize, v.z);
			float t = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * t * aspect * v.z, ny * t * v.z, v.z);
		}

		Vector3 LocalToViewport(Vector3 p)
		{
			float nx, ny;
			if (m_Orthographic)
			{
				nx = p.x / (m_OrthographicSize * aspect);
				ny = p.y / m_OrthographicSize;
			}
			else
			{
				float t = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
				float z = p.z == 0f ? 1e-6f : p.z;
				nx = p.x / (t * aspect * z);
				ny = p.y / (t * z);
			}
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, p.z);
		}

		Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }
		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

		public Vector3 ViewportToWorldPoint(Vector3 position) { return ToWorld(ViewportToLocal(position)); }
		public Vector3 WorldToViewportPoint(Vector3 position) { return LocalToViewport(ToLocal(position)); }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		/// <summary>The world point at the screen point, position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		/// <summary>The screen point of a world point; z is its distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			if (m_Orthographic)
				return new Ray(origin, transform.rotation * Vector3.forward);
			return new Ray(origin, origin - transform.position);
		}

		/// <summary>The ray from the camera through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}
}
