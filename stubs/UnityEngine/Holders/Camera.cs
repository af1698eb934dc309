// Stands in for Unity's Camera: holds its view settings and maps points between world, viewport and screen with
// plain projection math (perspective by fieldOfView, or orthographic); nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> sm_All = new List<Camera>();
		Matrix4x4? m_Projection;
		float? m_Aspect;

		public Camera() { lock (sm_All) sm_All.Add(this); }

		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float aspect
		{
			get { Rect p = pixelRect; return m_Aspect ?? (p.height > 0f ? p.width / p.height : 1f); }
			set { m_Aspect = value; }
		}
		public Matrix4x4 projectionMatrix
		{
			// Unless one is set, this is always a perspective matrix, even for an orthographic
			// camera. Unity builds an orthographic one in that case.
			get { return m_Projection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
			set { m_Projection = value; }
		}
		public void ResetProjectionMatrix() { m_Projection = null; }

		static Camera[] Live()
		{
			lock (sm_All)
			{
				sm_All.RemoveAll(c => c.m_Destroyed);
				return sm_All.FindAll(c => c.isActiveAndEnabled).ToArray();
			}
		}
		public static Camera main { get { foreach (Camera c in Live()) if (c.CompareTag("MainCamera")) return c; return null; } }
		public static int allCamerasCount { get { return Live().Length; } }
		public static int GetAllCameras(Camera[] cameras)
		{
			Camera[] live = Live();
			int n = Math.Min(live.Length, cameras.Length);
			Array.Copy(live, cameras, n);
			return n;
		}

		// half the view's height at distance z in front of the camera
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		/// <summary>
		/// The mapping uses fieldOfView or orthographicSize directly, so a projectionMatrix
		/// assigned by hand has no effect on it. In Unity these conversions go through the camera's
		/// matrices.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect p = pixelRect; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (s.x - p.x) / p.width : 0f, p.height != 0f ? (s.y - p.y) / p.height : 0f, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, dir);
		}
	}
}
