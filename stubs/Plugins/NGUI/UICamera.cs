// Stand-in for NGUI's UICamera: the event system of the UI. There is no pointer or keyboard here,
// so a tap, a slider's drag or typing reaches the game through SimulateClick, SimulateDrag and
// SimulateInput, which send the same event messages (OnPress, OnSelect, OnClick, OnInput, OnSubmit)
// and slider changes that NGUI sends on a real touch.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends NGUI's event messages to the objects that are touched, and keeps the state of the touch
/// being handled (currentTouch, currentTouchID, current, currentCamera, lastHit).
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>
	/// When a release counts as a click.
	/// </summary>
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	/// <summary>
	/// The state of one touch (or of the mouse).
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;

		public Camera pressedCam;

		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;

		public float clickTime = 0f;

		public ClickNotification clickNotification = ClickNotification.Always;
		public bool touchBegan = true;
		public bool pressStarted = false;
		public bool dragStarted = false;
	}

	static List<UICamera> mList = new List<UICamera>();

	/// <summary>
	/// A press that started on an object keeps reporting to it while dragging.
	/// </summary>
	public bool stickyPress = true;

	/// <summary>
	/// The layers whose objects a touch can reach through this camera (with the camera's culling mask).
	/// </summary>
	public LayerMask eventReceiverMask = -1;

	/// <summary>
	/// Gets a copy of every event message sent to any object.
	/// </summary>
	public static GameObject genericEventHandler;

	/// <summary>
	/// The last raycast hit of a touch.
	/// </summary>
	public static RaycastHit lastHit;

	/// <summary>
	/// The UI camera handling the current event.
	/// </summary>
	public static UICamera current = null;

	/// <summary>
	/// The camera of the current event.
	/// </summary>
	public static Camera currentCamera = null;

	/// <summary>
	/// The touch being handled; -1 is the left mouse button. Null between events.
	/// </summary>
	public static int currentTouchID = -1;

	public static MouseOrTouch currentTouch = null;

	/// <summary>
	/// Where the last touch was, in screen pixels.
	/// </summary>
	public static Vector2 lastTouchPosition = Vector2.zero;

	static GameObject mSel = null;

	Camera mCam = null;

	/// <summary>
	/// The Camera component beside this one.
	/// </summary>
	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
				mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	/// <summary>
	/// The object that has the input focus (an input field being typed into). Changing it sends
	/// OnSelect(false) to the old one and OnSelect(true) to the new one.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value)
				return;
			if (mSel != null)
			{
				UICamera uicam = FindCameraForLayer(mSel.layer);
				if (uicam != null)
				{
					current = uicam;
					currentCamera = uicam.cachedCamera;
				}
				Notify(mSel, "OnSelect", false);
			}
			mSel = value;
			if (mSel != null)
			{
				UICamera uicam = FindCameraForLayer(mSel.layer);
				if (uicam != null)
				{
					current = uicam;
					currentCamera = uicam.cachedCamera;
				}
				Notify(mSel, "OnSelect", true);
			}
		}
	}

	void Awake()
	{
		mList.Add(this);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	/// <summary>
	/// The UI camera that draws the given layer, or null.
	/// </summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < mList.Count; ++i)
		{
			UICamera cam = mList[i];
			if (cam == null)
				continue;
			Camera uc = cam.cachedCamera;
			if (uc != null && (uc.cullingMask & layerMask) != 0)
				return cam;
		}
		return null;
	}

	/// <summary>
	/// Sends an event message to the object (only while it is active) and a copy to the generic
	/// event handler.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go))
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (genericEventHandler != null && genericEventHandler != go)
				genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	//! stand-in input ------------------------------------------------------------------------------

	/// <summary>
	/// Taps the object as a finger would, at its place on the screen. False when the object is not
	/// active (nothing happens then).
	/// </summary>
	public static bool SimulateClick(GameObject go)
	{
		UICamera uicam = go != null ? FindCameraForLayer(go.layer) : null;
		Vector2 pos = Vector2.zero;
		if (uicam != null && uicam.cachedCamera != null)
			pos = uicam.cachedCamera.WorldToScreenPoint(go.transform.position);
		return SimulateClick(go, pos);
	}

	/// <summary>
	/// Touches the screen at pos as a finger would: the nearest collider there that a UI camera takes events from
	/// (on its culling and event layers, the highest camera first) is tapped there. False when there is none.
	/// </summary>
	public static bool SimulateTouch(Vector2 pos)
	{
		List<UICamera> cams = mList.FindAll(c => c != null && c.enabled && c.cachedCamera != null);
		cams.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
		foreach (UICamera cam in cams)
		{
			RaycastHit hit;
			Ray ray = cam.cachedCamera.ScreenPointToRay(pos);
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, cam.cachedCamera.cullingMask & cam.eventReceiverMask))
			{
				lastHit = hit;
				return SimulateClick(hit.collider.gameObject, pos);
			}
		}
		return false;
	}

	/// <summary>
	/// Whether a touch can reach the object: it is active, and its collider, where it has one, is on
	/// (a touch meets only the colliders that are on; the game locks a button or a row by turning its
	/// collider off). An object with no collider, as the plain views leave most, is reached.
	/// </summary>
	public static bool Touchable(GameObject go)
	{
		Collider col = go != null ? go.GetComponent<Collider>() : null;
		return NGUITools.GetActive(go) && (col == null || col.enabled);
	}

	/// <summary>
	/// Taps the object with the touch at the given screen position: the object is pressed
	/// (OnPress(true)), selected (OnSelect), released (OnPress(false)) and clicked (OnClick), as NGUI
	/// does on a tap. OnClick runs the object's UIEventListener.onClick, the UIButton onClick event
	/// delegates, the UICheckbox toggle and the OnClick methods of its other scripts. An object that
	/// a finger can't touch (Touchable) gets nothing: false then.
	/// </summary>
	public static bool SimulateClick(GameObject go, Vector2 pos)
	{
		if (!Touchable(go))
			return false;
		UICamera uicam = FindCameraForLayer(go.layer);
		current = uicam;
		currentCamera = uicam != null ? uicam.cachedCamera : Camera.main;
		currentTouchID = -1;

		MouseOrTouch touch = new MouseOrTouch();
		touch.pos = pos;
		touch.lastPos = pos;
		touch.current = go;
		touch.pressed = go;
		touch.pressedCam = currentCamera;
		touch.clickTime = Time.unscaledTime;
		touch.clickNotification = ClickNotification.Always;
		touch.pressStarted = true;
		currentTouch = touch;
		lastTouchPosition = pos;

		Notify(go, "OnPress", true);
		if (currentTouch != null)
		{
			selectedObject = go;
			current = uicam;
			currentCamera = uicam != null ? uicam.cachedCamera : Camera.main;
			currentTouch = touch;
			currentTouchID = -1;
		}
		Notify(go, "OnPress", false);
		if (touch.clickNotification != ClickNotification.None)
			Notify(go, "OnClick", null);
		touch.touchBegan = false;
		touch.pressed = null;
		currentTouch = null;
		current = null;
		return true;
	}

	/// <summary>
	/// Drags the UISlider on the object to the value (0 to 1), as a finger slides its thumb along it: the
	/// slider takes the value and reports the change. False when a touch can't reach the object or its
	/// thumb, where it has one (Touchable: the game locks a slider by its thumb's collider), or it has no
	/// enabled UISlider (nothing happens then).
	/// </summary>
	public static bool SimulateDrag(GameObject go, float value)
	{
		UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
		if (!Touchable(go) || slider == null || !slider.enabled || (slider.thumb != null && !Touchable(slider.thumb.gameObject)))
			return false;
		UICamera uicam = FindCameraForLayer(go.layer);
		current = uicam;
		currentCamera = uicam != null ? uicam.cachedCamera : Camera.main;
		slider.sliderValue = value;
		current = null;
		return true;
	}

	/// <summary>
	/// Types text into the UIInput on the object, as the on-screen keyboard does: the input gets
	/// the focus, its text becomes the given text (through its validator and maxChars), OnInput is
	/// sent to the object, and when submit is true the input is submitted (its onSubmit event
	/// delegates, then OnSubmit to its event receiver, and the focus is dropped). False when the
	/// object is not active or has no enabled UIInput (nothing happens then).
	/// </summary>
	public static bool SimulateInput(GameObject go, string text, bool submit)
	{
		if (!NGUITools.GetActive(go))
			return false;
		UIInput input = go.GetComponent<UIInput>();
		if (input == null || !input.enabled)
			return false;
		UICamera uicam = FindCameraForLayer(go.layer);
		current = uicam;
		currentCamera = uicam != null ? uicam.cachedCamera : Camera.main;
		selectedObject = go;
		input.Type(text);
		Notify(go, "OnInput", input.text);
		if (submit)
			input.Submit();
		current = null;
		return true;
	}
}
