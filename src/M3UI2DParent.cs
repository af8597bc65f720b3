using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root and registry of the 2D UI. It sits on the object that frames are created under
/// (sCreateRoot) and keeps one frame per class: GetOrCreateFrame loads the prefab "Ui/&lt;class
/// name&gt;" once, and later calls hand back the same frame until DestroyFrame removes it. Dialog
/// frames are kept apart: they are made fresh by CreateDialogFrame and destroyed when dismissed.
/// </summary>
public class M3UI2DParent : MonoBehaviour
{
	//! Layout size the screens are drawn for (portrait); the *_n sizes are the ones adapted to the
	//! device by M3UIRoot.AdaptiveManualHeight, never smaller than the layout size.
	public const int	MANUAL_WIDTH		= 720;
	public const int	MANUAL_HEIGHT		= 1280;
	public const int	MANUAL_MAX_HEIGHT	= 1600;
	public static int	MANUAL_WIDTH_n		= MANUAL_WIDTH;
	public static int	MANUAL_HEIGHT_n		= MANUAL_HEIGHT;

	//! A frame's depth is its local z: the smaller, the nearer the camera, so each DEPTH_TOP* lies
	//! over the ones before it. DEPTH_OFFSET steps a child frame over the frame it opens from.
	public const float	DEPTH_OFFSET		= 10f;
	public const float	DEPTH_TOP0			= -100f;	// HUD
	public const float	DEPTH_TOP1			= -200f;	// full screens
	public const float	DEPTH_TOP2			= -300f;
	public const float	DEPTH_GUIDE_1		= -350f;	// guide backdrop, under the screens it leads to
	public const float	DEPTH_TOP3			= -400f;
	public const float	DEPTH_TOP4			= -500f;	// confirm boxes
	public const float	DEPTH_GUIDE_2		= -540f;	// guide popups over every screen
	public const float	DEPTH_GUIDE			= -560f;
	public const float	DEPTH_TOP5			= -600f;	// touch guard of the login root
	public const float	DEPTH_TOP6			= -700f;	// purchase waiting
	public const float	DEPTH_TOP7			= -800f;	// touch guard of the game root

	//! Parent of the frames created without one.
	public static Transform	sCreateRoot	= null;

	static Dictionary<Type, M3UI2DFrame>		sFrames		= new Dictionary<Type, M3UI2DFrame>();
	static Dictionary<Type, M3UIDialogFrame>	sDialogs	= new Dictionary<Type, M3UIDialogFrame>();

	void	Awake()
	{
		sCreateRoot = transform;

		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root != null)
		{
			M3UIRoot.AdaptiveManualHeight(root);
		}
	}

	void	OnDestroy()
	{
		sCreateRoot = null;
	}

	//=======================================================================
	//					frames
	//=======================================================================
	public static T	GetOrCreateFrame<T>() where T : M3UI2DFrame
	{
		return GetOrCreateFrame<T>(null);
	}

	/// <summary>
	/// A null parent puts a new frame under sCreateRoot. Returns null when the class has no prefab.
	/// </summary>
	public static T	GetOrCreateFrame<T>(Transform parent) where T : M3UI2DFrame
	{
		T frame = Find<T>();
		if (frame != null)
		{
			// A frame kept in the background is handed back active, as a frame just made is, so the
			// screen builds its shown tab before Popup or ToSlide brings it to the front.
			if (frame.DepthInBackground)
				NGUITools.SetActiveSelf(frame.gameObject, true);
			return frame;
		}

		GameObject go = Spawn(typeof(T).Name, parent);
		if (go == null)
			return null;

		frame = go.GetComponent<T>();
		sFrames[typeof(T)] = frame;
		return frame;
	}

	//! The frame of class T, shown or in the background; null if none was created or it was destroyed.
	//! The maps that M3AreaRoot makes under the scene root (the world map), and the frames that the game adds under the
	//! UI root itself (M3GameTe's search bar), are found there.
	public static T	Find<T>() where T : M3UI2DFrame
	{
		M3UI2DFrame frame;
		if (sFrames.TryGetValue(typeof(T), out frame) && frame != null)
			return (T)frame;
		GameObject scene = M3UIRoot.sSceneRoot;
		foreach (Transform root in new Transform[] { scene != null ? scene.transform : null, sCreateRoot })
			for (int i = 0; root != null && i < root.childCount; i++)
			{
				T map = root.GetChild(i).GetComponent<T>();
				if (map != null)
					return map;
			}
		return null;
	}

	//! Any active object of type T in the scene, frame or not.
	public static T	FindActive<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	//! Moves frame T to the background; it is kept for the next GetOrCreateFrame.
	public static void	DismissFrame<T>() where T : M3UI2DFrame
	{
		T frame = Find<T>();
		if (frame != null)
			frame.DismissPanel();
	}

	public static void	DestroyFrame<T>() where T : M3UI2DFrame
	{
		T frame = Find<T>();
		sFrames.Remove(typeof(T));
		if (frame == null)
			return;

		frame.KillPopper();
		NGUITools.Destroy(frame.gameObject);
	}

	/// <summary>
	/// Closes frame T as its close button does: the dismissed callbacks run, then it goes to the
	/// background. A frame that is not shown is left alone.
	/// </summary>
	public static void	FrameOnDismissedCall<T>() where T : M3UI2DFrame
	{
		T frame = Find<T>();
		if (frame == null || frame.DepthInBackground)
			return;

		frame.FrameOnDismissed();
		frame.DismissPanel();
	}

	/// <summary>
	/// The depth just over frame T while it is shown, otherwise the given depth.
	/// </summary>
	public static float	GetNearDEPTH<T>(float depth) where T : M3UI2DFrame
	{
		T frame = Find<T>();
		if (frame == null || frame.DepthInBackground)
			return depth;
		return frame.GetDepth() - DEPTH_OFFSET;
	}

	//=======================================================================
	//					dialogs
	//=======================================================================
	/// <summary>
	/// Always a new dialog: one of the same class still open is destroyed first.
	/// </summary>
	public static T	CreateDialogFrame<T>() where T : M3UIDialogFrame
	{
		DestroyDialogFrame<T>();

		GameObject go = Spawn(typeof(T).Name, null);
		if (go == null)
			return null;

		T dia = go.GetComponent<T>();
		sDialogs[typeof(T)] = dia;
		return dia;
	}

	public static T	FindDialog<T>() where T : M3UIDialogFrame
	{
		M3UIDialogFrame dia;
		if (sDialogs.TryGetValue(typeof(T), out dia) && dia != null)
			return (T)dia;
		return null;
	}

	public static void	DestroyDialogFrame<T>() where T : M3UIDialogFrame
	{
		T dia = FindDialog<T>();
		sDialogs.Remove(typeof(T));
		if (dia != null)
			DestroyDialog(dia);
	}

	//! Called by a dialog that dismisses itself.
	internal static void	DestroyDialog(M3UIDialogFrame dia)
	{
		M3UIDialogFrame cur;
		if (sDialogs.TryGetValue(dia.GetType(), out cur) && cur == dia)
			sDialogs.Remove(dia.GetType());

		dia.KillPopper();
		NGUITools.Destroy(dia.gameObject);
	}

	//=======================================================================
	//					offscreen
	//=======================================================================
	/// <summary>
	/// Moves every shown frame two screen widths aside, so only dialogs stay in view (combat).
	/// Frames shown later are not moved.
	/// </summary>
	public static void	DOPanOffscreen()
	{
		foreach (M3UI2DFrame frame in sFrames.Values)
		{
			if (frame == null || frame.DepthInBackground)
				continue;

			Transform t = frame.transform;
			Vector3 pos = t.localPosition;
			pos.x = MANUAL_WIDTH_n * 2f;
			t.localPosition = pos;
		}
	}

	//! Shown frames rest at x = 0, so that is where every shown frame goes back to.
	public static void	DORecoveryOffscreen()
	{
		foreach (M3UI2DFrame frame in sFrames.Values)
		{
			if (frame == null || frame.DepthInBackground)
				continue;

			Transform t = frame.transform;
			Vector3 pos = t.localPosition;
			pos.x = 0f;
			t.localPosition = pos;
		}
	}

	static GameObject	Spawn(string name, Transform parent)
	{
		GameObject prefab = M3CC_LABEL.LoadUI(name);
		if (prefab == null)
			return null;

		if (parent == null)
			parent = sCreateRoot;

		// NGUITools.AddChild leaves the copy at the scene's top when there is no parent at all.
		GameObject go = NGUITools.AddChild(parent != null ? parent.gameObject : null, prefab);
		go.name = name;
		return go;
	}
}
