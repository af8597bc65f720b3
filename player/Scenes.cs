// Plays the Unity player's part (with Program.cs): the game's two scenes as the scene files would hold them, the
// server the game talks to, and the phone's screen in text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The scenes of the build: "LoginScene" (the first one) and "Homeland" (the game, which login.setstatus loads once
/// logged in). Each builder makes the objects of the scene with the components that the game's code expects to find
/// there at its start; as in a scene file, nothing wakes before the whole scene is made (the top objects are made
/// inactive, then activated in order: Awake and OnEnable, and Start at the next frame).
/// </summary>
public static class Scenes
{
	//! The server of the stand-ins (stubs/GameServer) when none is given.
	public const string	k_HOST	= "127.0.0.1";
	public const int	k_PORT	= 45501;

	//! The project's layer of the world map's tiles (its tag manager's; the scenes' other objects are on Default).
	public const int	k_LAYER_MAP	= 8;

	/// <summary>
	/// Registers both scenes with the player, so that Application.LoadLevel finds them (LoginScene is level 0), and
	/// names the project's layer that the views use.
	/// </summary>
	public static void	Register()
	{
		Player.NameLayer(k_LAYER_MAP, "NGUI-map");
		Player.RegisterScene("LoginScene", LoginScene);
		Player.RegisterScene("Homeland", Homeland);
	}

	/// <summary>
	/// Points every address the game reads at that server. The patcher pings each portal (UDP, "host:port"), then asks
	/// the portal's host over HTTP for login.urlraw, which holds the port as the patcher drops the portal's; the
	/// update service then names the game server (login.host/port, "&amp;gps=1") and the translation server
	/// (login.trans_host/port, "&amp;trans=1"): until it does they are this server too.
	/// </summary>
	public static void	SetServer(string host, int port)
	{
		string path	= login.urlraw.Substring(login.urlraw.IndexOf('/'));

		login.portal		= new string[] { host + ":" + port };
		login.urlraw		= ":" + port + path;
		login.url			= host + login.urlraw;
		login.host			= host;
		login.port			= port;
		login.trans_host	= host;
		login.trans_port	= port;
		// The client's links to the game's servers, one after another, each received asynchronously: with the blocking
		// receive, the close of the link it leaves reaches the next link's state as that link's disconnect.
		login.asyncrecv		= true;
	}

	//=======================================================================
	//					scenes
	//=======================================================================
	/// <summary>
	/// The first scene, loaded again by the game when the language or the account changes (M3GlueRoot.Bind first).
	/// </summary>
	public static void	LoginScene()
	{
		List<GameObject> tops = new List<GameObject>();

		// Kept across loads by their own Awake (DontDestroyOnLoad): made at the first load only.
		if (UnityEngine.Object.FindObjectOfType<LowMemoryManager>() == null)
		{
			// DOTween.Init, before any frame tweens
			tops.Add(Top("LowMemoryManager", typeof(LowMemoryManager)));
			// the connection to the game server; its FixedUpdate runs the client
			tops.Add(Top("net", typeof(net)));
			// TranslateManager.TranslateOnce runs its requests on the instance that Awake keeps
			tops.Add(Top("TranslateManager", typeof(TranslateManager)));
			tops.Add(AckRoot());
			// the store bridge: iap.instance makes the kept object "IAP" that xd_gameware.SendMessage finds by name
			iap bridge = iap.instance;
		}

		// the client status (login.setstatus in Awake, login.m_tick in Update) and the accounts (Start)
		tops.Add(Top("login", typeof(login)));
		// updates the tables from the update service, then gets the game server's address (Start)
		tops.Add(Top("patcher", typeof(patcher)));

		// The UI root: frames are made under M3UI2DParent.sCreateRoot; M3GlueRoot opens the launcher (M3Lanucher)
		// or, as M3GlueRoot.Bind set it, the login screen (M3UIGlue).
		GameObject root = UIRoot("UIRoot", typeof(M3UI2DParent), typeof(M3GlueRoot));
		tops.Add(root);

		Activate(tops);
	}

	/// <summary>
	/// The game: the maps (M3AreaRoot) and the game's UI (M3GameTe makes M3UIGame, M3InfoBar and the other HUD
	/// frames under itself).
	/// </summary>
	public static void	Homeland()
	{
		List<GameObject> tops = new List<GameObject>();

		// The maps' root: M3AreaRoot makes the city, mine and world maps under itself; its statics hold the scene
		// root (M3UIRoot.sSceneRoot), the camera of the maps (camerascene) and the scale of the root that the board's
		// gestures correct for (FGTouchInputProvider.ScaleUi on mycontrib).
		GameObject area = UIRoot("AreaRoot", typeof(M3AreaRoot));
		GameObject gestures = Child("Gestures", area, typeof(Gestures), typeof(FGTouchInputProvider));
		gestures.GetComponent<FGTouchInputProvider>().ScaleUi = area.transform;
		M3AreaRoot areaRoot = area.GetComponent<M3AreaRoot>();
		areaRoot.camerascene = area.GetComponentInChildren<Camera>(true);
		areaRoot.mycontrib = gestures;
		tops.Add(area);

		// The UI root: frames are made under M3UI2DParent.sCreateRoot; M3GameTe makes the HUD and runs the game's
		// timers (FixedUpdate); DragDropRoot is where a dragged item goes (DragDropCf).
		GameObject ui = UIRoot("UIRoot", typeof(M3UI2DParent), typeof(M3GameTe), typeof(DragDropRoot));
		tops.Add(ui);

		// The world map's tiles are seen by the maps' camera only, and take no touch of their own: the map's TiledCol
		// takes it, and the map finds the tile under it (M3UIWorld.M3UI_onTiledHandler).
		int map = 1 << k_LAYER_MAP;
		area.GetComponentInChildren<UICamera>(true).eventReceiverMask = ~map;
		ui.GetComponentInChildren<Camera>(true).cullingMask = ~map;

		Activate(tops);
	}

	//! An NGUI root with its UI camera: the screen is 2 units high at the root's scale.
	static GameObject	UIRoot(string name, params Type[] components)
	{
		GameObject root = Top(name, typeof(UIRoot));
		foreach (Type t in components)
			root.AddComponent(t);

		GameObject cam = Child("Camera", root, typeof(Camera), typeof(UICamera));
		Camera camera = cam.GetComponent<Camera>();
		camera.orthographic		= true;
		camera.orthographicSize	= 1f;
		camera.nearClipPlane	= -10f;
		camera.farClipPlane		= 10f;
		return root;
	}

	//! The kept popup of M3UIAck.GO_ack, on its own root; the text goes to ackGo's "StickerMid/Label".
	static GameObject	AckRoot()
	{
		GameObject root = Top("M3UIAck", typeof(UIRoot), typeof(M3UIAck));
		GameObject ack = Child("ackGo", root);
		Child("Label", Child("StickerMid", ack), typeof(UILabel));
		root.GetComponent<M3UIAck>().ackGo = ack;
		return root;
	}

	//! A top object of the scene, inactive until Activate.
	static GameObject	Top(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	static GameObject	Child(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	static void	Activate(List<GameObject> tops)
	{
		foreach (GameObject go in tops)
			go.SetActive(true);
	}

	//=======================================================================
	//					screen
	//=======================================================================
	/// <summary>
	/// What the screen shows: each frame that is up (nearest first), and what is shown outside frames (the M3UIAck
	/// popup); under each, its labels with their text, its inputs, its bars (UISlider: how far the launcher got) and
	/// the objects a tap acts on, each with the path that GameObject.Find takes.
	/// </summary>
	public static string	Show()
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null && t.GetComponent<M3UI2DFrame>() == null)
				ShowPart(sb, t, "== " + t.name + "  " + PathOf(t));

		IEnumerable<M3UI2DFrame> frames = UnityEngine.Object.FindObjectsOfType<M3UI2DFrame>().OrderBy(f => f.GetDepth());
		foreach (M3UI2DFrame frame in frames)
			ShowPart(sb, frame.transform, "== " + frame.GetType().Name + "  " + PathOf(frame.transform) + "  depth " + frame.GetDepth());
		return sb.ToString();
	}

	//! The part under top up to the frames below it (shown on their own); a part that isn't a frame only if it shows something.
	static void	ShowPart(StringBuilder sb, Transform top, string title)
	{
		StringBuilder items = new StringBuilder();
		ShowItems(items, top, top);
		if (items.Length > 0 || top.GetComponent<M3UI2DFrame>() != null)
			sb.Append(title).Append('\n').Append(items);
	}

	static void	ShowItems(StringBuilder sb, Transform t, Transform top)
	{
		if (!t.gameObject.activeInHierarchy || (t != top && t.GetComponent<M3UI2DFrame>() != null))
			return;

		string path = PathOf(t);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
			sb.Append("  label   ").Append(path).Append("  \"").Append(label.text.Replace("\n", "\\n")).Append("\"\n");
		UIInput input = t.GetComponent<UIInput>();
		if (input != null && input.enabled)
			sb.Append("  input   ").Append(path).Append("  \"").Append(input.text).Append("\"\n");
		UISlider slider = t.GetComponent<UISlider>();
		if (slider != null && slider.enabled)
			sb.Append("  bar     ").Append(path).Append("  ").Append(slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
		if (Tappable(t.gameObject) && UICamera.Touchable(t.gameObject))
			sb.Append("  button  ").Append(path).Append('\n');
		TiledStorgeSlot tile = t.GetComponent<TiledStorgeSlot>();
		if (tile != null && !tile.CheckOutsideScreen())
			sb.Append("  tile    ").Append(path).Append('\n');

		for (int i = 0; i < t.childCount; i++)
			ShowItems(sb, t.GetChild(i), top);
	}

	/// <summary>
	/// A person's tap on the object at path: an object that takes taps (Tappable) is tapped at its place; another (a tile
	/// of the world map) is touched on the screen at its point, through the camera of its layer, and what a finger
	/// meets there takes the tap, else the object itself. An object that a touch can't reach (its collider off) takes
	/// none. Null when tapped, else what stopped it.
	/// </summary>
	public static string	Tap(string path)
	{
		GameObject go = Find(path);
		if (go == null)
			return "no object at " + path;
		UICamera cam = UICamera.FindCameraForLayer(go.layer);
		if ((Tappable(go) || cam == null || !UICamera.SimulateTouch(cam.cachedCamera.WorldToScreenPoint(go.transform.position)))
			&& !UICamera.SimulateClick(go))
			return "no touch reaches " + path;
		return null;
	}

	/// <summary>
	/// A person's drag of the slider at path to that value (0 to 1, as show gives a bar's). Null when dragged, else what
	/// stopped it.
	/// </summary>
	public static string	Drag(string path, float value)
	{
		GameObject go = Find(path);
		if (go == null)
			return "no object at " + path;
		return UICamera.SimulateDrag(go, value) ? null : "no slider a touch reaches at " + path;
	}

	//! A tap acts on the object when a script of it has OnClick (UIButton, UICheckbox, the game's items), or when its
	//! UIEventListener has an onClick.
	static bool	Tappable(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (!mb.enabled)
				continue;
			UIEventListener listener = mb as UIEventListener;
			if (listener != null)
			{
				if (listener.onClick != null)
					return true;
				continue;
			}
			for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
					return true;
		}
		return false;
	}

	//! "/top/child/..." as Find takes it: the second and later of the children of one name are "name#2", "name#3"...
	static string	PathOf(Transform t)
	{
		string path = string.Empty;
		for (; t != null; t = t.parent)
		{
			int n = 1;
			for (int i = 0; t.parent != null && t.parent.GetChild(i) != t; i++)
				if (t.parent.GetChild(i).name == t.name)
					n++;
			path = "/" + t.name + (n > 1 ? "#" + n : string.Empty) + path;
		}
		return path;
	}

	/// <summary>
	/// The active object at path as show gives it: as GameObject.Find takes it, where "name#N" is the N-th of the
	/// children of that name (rows that the game leaves unnamed, as "prefab(Clone)").
	/// </summary>
	public static GameObject	Find(string path)
	{
		string[] parts = path.Split('/');
		int first = Array.FindIndex(parts, p => p.Contains('#'));
		if (first < 0)
			return GameObject.Find(path);
		GameObject go = GameObject.Find(string.Join("/", parts, 0, first));
		for (int i = first; go != null && i < parts.Length; i++)
		{
			int n, mark = parts[i].LastIndexOf('#');
			if (mark < 0 || !int.TryParse(parts[i].Substring(mark + 1), out n))
			{
				mark = parts[i].Length;
				n = 1;
			}
			string name = parts[i].Substring(0, mark);
			Transform t = go.transform;
			go = null;
			for (int c = 0; go == null && c < t.childCount; c++)
				if (t.GetChild(c).name == name && --n == 0)
					go = t.GetChild(c).gameObject;
		}
		return go != null && go.activeInHierarchy ? go : null;
	}
}
