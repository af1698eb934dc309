// Part of the Object stand-in (no Unity type of this name): Instantiate's copy of a GameObject hierarchy.
// Fields of the components are copied by reflection (of the game's scripts, those the engine serializes);
// references into the copied hierarchy point at the copies; arrays, lists and instances of [Serializable] classes of
// the global namespace are copied afresh (a code-set callback delegate in them is shared). Awake/OnEnable run once
// the whole copy is in place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
		static int s_Depth;	// nesting of the copied [Serializable] instances (Unity's serializer stops at 7 too)

		internal static GameObject CloneHierarchy(GameObject src, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject.s_AssetMode++;
			GameObject root;
			try { root = Copy(src, map, made); }
			finally { GameObject.s_AssetMode--; }
			root.m_Name = src.m_Name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component from && !(from is Transform)) CopyFields(from, (Component)kv.Value, map);
			foreach (GameObject go in made) { go.m_IsAsset = false; GameObject.s_All.Add(go); }
			Transform t = root.transform;
			if (parent != null)
			{
				t.SetParentRaw(parent);
				if (worldStays && !pos.HasValue) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
			}
			if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			root.RefreshTree();
			return root;
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject dst = new GameObject(src.m_Name);
			made.Add(dst);
			map[src] = dst;
			dst.m_Active = src.m_Active;
			dst.tag = src.tag;
			dst.layer = src.layer;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				Component c = src.m_Components[i];
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in st.m_Children.ToArray()) Copy(ch.gameObject, map, made).transform.SetParentRaw(dt);
			return dst;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
			foreach (FieldInfo f in FieldsOf(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static List<FieldInfo> FieldsOf(Type t)
		{
			List<FieldInfo> l;
			if (s_Fields.TryGetValue(t, out l)) return l;
			l = new List<FieldInfo>();
			for (Type c = t; c != typeof(MonoBehaviour) && c != typeof(Behaviour) && c != typeof(Component) && c != null; c = c.BaseType)
			{
				bool game = c.Assembly.GetName().Name == "Assembly-CSharp";
				foreach (FieldInfo f in c.GetFields(Fields))
					if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (!game || Serialized(f))) l.Add(f);
			}
			s_Fields[t] = l;
			return l;
		}

		// A field of the game's scripts that the engine serializes: public or [SerializeField], of a type it can hold
		// (no generic type but List<T>); the others keep what the copy's own constructor gave them.
		static bool Serialized(FieldInfo f)
		{
			Type ft = f.FieldType;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (!ft.IsGenericType || ft.GetGenericTypeDefinition() == typeof(List<>));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) { Object m; return !ReferenceEquals(o, null) && map.TryGetValue(o, out m) ? m : v; }
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) n.Add(CopyValue(e, map));
				return n;
			}
			// an instance of the game's or a library's [Serializable] class (an EventDelegate...) is copied too
			Type t = v != null ? v.GetType() : null;
			if (t != null && t.Namespace == null && t.IsClass && t.IsSerializable && s_Depth < 7)
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				s_Depth++;
				try
				{
					for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
						foreach (FieldInfo f in c.GetFields(Fields))
							if (!f.IsInitOnly && !f.IsNotSerialized) f.SetValue(n, typeof(Delegate).IsAssignableFrom(f.FieldType) ? f.GetValue(v) : CopyValue(f.GetValue(v), map));
				}
				finally { s_Depth--; }
				return n;
			}
			return v;
		}
	}
}
