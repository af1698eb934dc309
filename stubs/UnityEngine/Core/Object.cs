// Stands in for UnityEngine.Object: the base of every engine object. Here it holds the name, compares equal
// to null once destroyed, clones GameObjects (Instantiate), destroys at the end of the frame and finds live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;
		int m_Id = s_NextId++;
		internal string m_Name = "";

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
			set { if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value ?? ""; }
		}

		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && !IsAlive(this)); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool la = IsAlive(a), lb = IsAlive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Clone(original, parent, instantiateInWorldSpace, null, null); }

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (ReferenceEquals(go, null))
			{
				// Any object that is neither a GameObject nor a component is copied field by
				// field, so its reference fields, such as lists or arrays, are shared with the
				// original. Unity copies the serialized data instead.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_Id = s_NextId++;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			GameObject clone = Cloner.CloneHierarchy(go, parent, worldStays, pos, rot);
			if (original is Component oc)
			{
				int idx = go.m_Components.IndexOf(oc);
				return clone.m_Components[idx];
			}
			return clone;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj) || obj.m_DestroyQueued) return;
			if (t > 0f) { EngineLoop.DestroyLater(obj, t); return; }
			obj.m_DestroyQueued = true;
			EngineLoop.s_ToDestroy.Add(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (!IsAlive(obj)) return;
			if (obj is GameObject go) go.DestroyGameObject();
			else if (obj is Component c) c.DestroyComponent();
			else obj.m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Here an object anywhere in a hierarchy marks its root to be kept. Unity logs a
			// warning when the object is not a root or a component on one.
			if (IsAlive(go)) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}
}
