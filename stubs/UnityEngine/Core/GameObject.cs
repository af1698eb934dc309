// Stands in for UnityEngine.GameObject: a named node holding a Transform and components. Here it keeps the live
// scene list, adds and finds components, switches activity (raising Awake/OnEnable/OnDisable) and sends messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		internal static int s_CurrentScene;  // handle of the scene new objects belong to
		internal static int s_AssetMode;    // >0 while a host builds a prefab asset: new objects stay out of the scene
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true, m_KeepOnLoad, m_IsAsset;
		internal int m_Scene = s_CurrentScene;
		string m_Tag = "Untagged";
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			m_Name = name ?? "";
			m_IsAsset = s_AssetMode > 0;
			if (!m_IsAsset) s_All.Add(this);
			m_Transform = new Transform();
			Attach(m_Transform);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public int layer { get; set; }
		public bool CompareTag(string t) { return m_Tag == t; }
		public bool activeSelf { get { return m_Active; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false;
				return !m_Destroyed;
			}
		}
		internal bool Live { get { return !m_IsAsset && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			RefreshTree();
		}

		// Raises Awake/OnEnable/OnDisable on this object and below to match the current activity.
		internal void RefreshTree()
		{
			if (m_Destroyed) return;
			foreach (Component c in m_Components.ToArray()) c.UpdateState();
			foreach (Transform ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.RefreshTree();
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.s_Behaviours.Add(mb);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_Transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.UpdateState();
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in m_Components) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); Collect(l, false, false); return l.ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(l, true, includeInactive); return l.Count > 0 ? l[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }

		public T GetComponentInParent<T>() { T[] a = GetComponentsInParent<T>(false); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.activeInHierarchy) foreach (Component c in t.m_GameObject.m_Components) if (c is T x) l.Add(x);
			return l.ToArray();
		}

		void Collect<T>(List<T> into, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (c is T t) into.Add(t);
			if (children) foreach (Transform ch in m_Transform.m_Children) ch.m_GameObject.Collect(into, true, includeInactive);
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) any |= mb.gameObject.DeliverTo(mb, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in m_Components.ToArray()) if (c is MonoBehaviour mb) any |= DeliverTo(mb, methodName, value);
			return any;
		}
		bool DeliverTo(MonoBehaviour mb, string methodName, object value)
		{
			if (mb.m_Destroyed || !activeInHierarchy) return false;
			MethodInfo m = EngineLoop.FindMethod(mb.GetType(), methodName);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object r = m.Invoke(mb, ps.Length == 0 ? null : new object[] { value });
			if (r is System.Collections.IEnumerator e) mb.StartCoroutine(e);
			return true;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			// A leading '/' is simply dropped here, so "/Name" also matches a non-root object of
			// that name, whereas Unity then finds only a root object.
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string head = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in s_All)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (slash < 0) { if (go.m_Name == head) return go; continue; }
				if (go.m_Transform.m_Parent != null || go.m_Name != head) continue;
				Transform t = go.m_Transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return s_All.FindAll(g => !g.m_Destroyed && g.m_Tag == tag && g.activeInHierarchy).ToArray();
		}

		// ---- destruction ----
		internal void DestroyGameObject()
		{
			if (m_Destroyed) return;
			foreach (Transform ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.DestroyGameObject();
			for (int i = m_Components.Count - 1; i >= 1; i--) if (i < m_Components.Count) m_Components[i].DestroyComponent();
			m_Transform.SetParentRaw(null);
			m_Destroyed = true;
			m_Transform.m_Destroyed = true;
			s_All.Remove(this);
		}
	}
}
