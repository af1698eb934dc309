// Stands in for NGUI's UICamera: the event source of the UI on one camera. Here nothing is rendered, so
// Raycast finds no widget (lastHit stays empty); it keeps the event state the game reads (current touch,
// scheme, tooltip, last position) and finds the enabled UI camera that draws a layer. A click is simulated
// as UICamera sends it: SendMessage("OnClick") to the object.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static MouseOrTouch currentTouch;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static Vector2 lastEventPosition;
	public static RaycastHit lastHit;
	public static GameObject tooltipObject;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	protected void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera c in list)
		{
			Camera cam = c != null ? c.cachedCamera : null;
			if (cam != null && (cam.cullingMask & mask) != 0) return c;
		}
		return null;
	}

	// Nothing is drawn, so no widget lies under a screen point.
	public static bool Raycast(Vector3 inPos)
	{
		lastEventPosition = inPos;
		lastHit = new RaycastHit();
		return false;
	}
}
