// Part of the Resources/AssetBundle stand-ins (no Unity type of this name): builds GameObjects from prefab and
// scene files in plain JSON, {"name", "active", "components": {"<Type>": {"<field>": value}}, "children": [...]}
// (a scene file: an array of root objects). Components are found by type name in the loaded assemblies; values
// go to fields (any access level) or properties of that name: numbers, strings, bools, enums by name, vectors and
// colours as {"x":..}/{"r":..} or arrays, JSON arrays into arrays and lists, objects into [Serializable] classes;
// a GameObject/component field takes a path in the file ("" the root, "A/B" a child; a path the file doesn't
// declare makes a blank object there) or a ".prefab" path. The tree is built in asset mode and every field is set
// before anything is live: a prefab stays an asset (Instantiate makes live copies), a scene's roots go live at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class PrefabFile
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, MemberInfo> s_Members = new Dictionary<string, MemberInfo>();
		static Dictionary<string, Type> s_Types;
		static int s_TypesFrom;

		sealed class Build
		{
			public string File;
			public readonly List<GameObject> Roots = new List<GameObject>();
			public readonly List<GameObject> Made = new List<GameObject>();
			public readonly List<KeyValuePair<Component, JsonElement>> Fields = new List<KeyValuePair<Component, JsonElement>>();
		}

		// Builds a scene file's root objects live in the current scene; Awake/OnEnable run once every field is set.
		public static GameObject[] LoadScene(string file)
		{
			Build b;
			GameObject.s_AssetMode++;
			try { b = Parse(file, File.ReadAllText(file)); }
			finally { GameObject.s_AssetMode--; }
			foreach (GameObject go in b.Made) { go.m_IsAsset = false; go.m_Scene = GameObject.s_CurrentScene; GameObject.s_All.Add(go); }
			foreach (GameObject go in b.Roots) go.RefreshTree();
			return b.Roots.ToArray();
		}

		// Builds the prefab held in the JSON text as an asset (out of the scene).
		internal static GameObject BuildAsset(string file, string json)
		{
			GameObject.s_AssetMode++;
			try
			{
				Build b = Parse(file, json);
				return b.Roots.Count > 0 ? b.Roots[0] : null;
			}
			catch (Exception e) { Debug.LogError("prefab " + file + ": " + e.Message); return null; }
			finally { GameObject.s_AssetMode--; }
		}

		static Build Parse(string file, string json)
		{
			Build b = new Build { File = file };
			JsonDocumentOptions opt = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(json, opt))
			{
				JsonElement r = doc.RootElement;
				if (r.ValueKind == JsonValueKind.Array) { foreach (JsonElement e in r.EnumerateArray()) b.Roots.Add(Node(b, e, null)); }
				else b.Roots.Add(Node(b, r, null));
				foreach (KeyValuePair<Component, JsonElement> kv in b.Fields) SetMembers(b, kv.Key.gameObject, kv.Key, kv.Value);
			}
			return b;
		}

		static GameObject Node(Build b, JsonElement e, Transform parent)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			b.Made.Add(go);
			if (parent != null) go.transform.SetParentRaw(parent);
			if (e.TryGetProperty("active", out v) && v.ValueKind == JsonValueKind.False) go.m_Active = false;
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("localPosition", out v)) go.transform.localPosition = (Vector3)Convert(b, go, v, typeof(Vector3), null);
			if (e.TryGetProperty("position", out v)) go.transform.position = (Vector3)Convert(b, go, v, typeof(Vector3), null);
			if (e.TryGetProperty("localScale", out v)) go.transform.localScale = (Vector3)Convert(b, go, v, typeof(Vector3), null);
			if (e.TryGetProperty("components", out v))
				foreach (JsonProperty p in v.EnumerateObject())
				{
					Type t = FindType(p.Name);
					if (t == null) { Debug.LogWarning("prefab " + b.File + ": no component type " + p.Name); continue; }
					Component c = t == typeof(Transform) ? go.transform : go.AddComponent(t);
					if (p.Value.ValueKind == JsonValueKind.Object) b.Fields.Add(new KeyValuePair<Component, JsonElement>(c, p.Value));
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement ch in v.EnumerateArray()) Node(b, ch, go.transform);
			return go;
		}

		// Sets the fields held in a JSON object on an asset that is no component (an animator controller's behaviour).
		internal static void SetFields(string file, object target, JsonElement obj)
		{
			GameObject.s_AssetMode++;
			try { SetMembers(new Build { File = file }, null, target, obj); }
			finally { GameObject.s_AssetMode--; }
		}

		// ---- values ----
		static void SetMembers(Build b, GameObject at, object target, JsonElement obj)
		{
			Type type = target.GetType();
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				MemberInfo m = FindMember(type, p.Name);
				if (m == null) { Debug.LogWarning("prefab " + b.File + ": " + type.Name + " has no field " + p.Name); continue; }
				try
				{
					if (m is FieldInfo f) f.SetValue(target, Convert(b, at, p.Value, f.FieldType, f.GetValue(target)));
					else
					{
						PropertyInfo pi = (PropertyInfo)m;
						object cur = pi.PropertyType.IsValueType && pi.GetGetMethod(true) != null ? pi.GetValue(target) : null;
						pi.SetValue(target, Convert(b, at, p.Value, pi.PropertyType, cur));
					}
				}
				catch (Exception e) { Debug.LogWarning("prefab " + b.File + ": " + type.Name + "." + p.Name + ": " + e.GetBaseException().Message); }
			}
		}

		static MemberInfo FindMember(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MemberInfo found;
			if (s_Members.TryGetValue(key, out found)) return found;
			for (int pass = 0; pass < 2 && found == null; pass++)
			{
				StringComparison cmp = pass == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
				for (Type c = type; found == null && c != null && c != typeof(Object) && c != typeof(object); c = c.BaseType)
				{
					foreach (FieldInfo f in c.GetFields(Members)) if (string.Equals(f.Name, name, cmp) && !f.IsInitOnly) { found = f; break; }
					if (found == null)
						foreach (PropertyInfo p in c.GetProperties(Members))
							if (string.Equals(p.Name, name, cmp) && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0) { found = p; break; }
				}
			}
			s_Members[key] = found;
			return found;
		}

		static object Convert(Build b, GameObject at, JsonElement v, Type t, object current)
		{
			Type under = Nullable.GetUnderlyingType(t);
			if (under != null) { if (v.ValueKind == JsonValueKind.Null) return null; t = under; }
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			// an object value (an EventDelegate parameter): the JSON number, text or bool as it is
			if (t == typeof(object))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False ? v.GetBoolean() : v.TryGetInt32(out int n) ? n : (object)v.GetDouble();
			if (t.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(object))	// an event parameter's value: a number, text or bool as written
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Number ? (v.TryGetInt32(out int n) ? n : (object)v.GetDouble()) : v.GetBoolean();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal))
				return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetDecimal(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (v.ValueKind != JsonValueKind.String) throw new FormatException("a reference is a path string");
				return Reference(b, at, v.GetString(), t);
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Convert(b, at, e, et, null), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) l.Add(Convert(b, at, e, et, null));
				return l;
			}
			object o = current ?? Activator.CreateInstance(t, true);
			if (v.ValueKind == JsonValueKind.Array)
			{
				// vectors and colours as [x, y, z] / [r, g, b, a]: the public fields in their order
				List<FieldInfo> fs = new List<FieldInfo>(t.GetFields(BindingFlags.Instance | BindingFlags.Public));
				fs.Sort((x, y) => x.MetadataToken.CompareTo(y.MetadataToken));
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) { if (i < fs.Count) fs[i].SetValue(o, Convert(b, at, e, fs[i].FieldType, null)); i++; }
				return o;
			}
			if (v.ValueKind == JsonValueKind.Object) { SetMembers(b, at, o, v); return o; }
			throw new FormatException("cannot read " + v.GetRawText() + " as " + t.Name);
		}

		// A GameObject/component by path in this file or by .prefab path; another asset type through Resources.
		static object Reference(Build b, GameObject at, string path, Type t)
		{
			if (path.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) return Resources.As(Resources.PrefabAt(path), t);
			// a plain Object (an EventDelegate parameter's obj) is the object of the file at that path
			if (t != typeof(GameObject) && t != typeof(Object) && !typeof(Component).IsAssignableFrom(t)) return Resources.Load(path, t);
			GameObject go = PathIn(b, at, path);
			if (t == typeof(GameObject) || t == typeof(Object)) return go;
			Component c = go.GetComponent(t);
			if (c == null && !t.IsAbstract) c = go.AddComponent(t);
			return c;
		}

		static GameObject PathIn(Build b, GameObject at, string path)
		{
			Transform root = at.transform.root;
			if (path.Length == 0) return root.gameObject;
			Transform t = root.Find(path);
			if (t != null) return t.gameObject;
			int slash = path.IndexOf('/');
			string head = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject r in b.Roots)
				if (r.m_Name == head)
				{
					t = slash < 0 ? r.transform : r.transform.Find(path.Substring(slash + 1));
					if (t != null) return t.gameObject;
				}
			Transform cur = root;
			foreach (string part in path.Split('/'))
			{
				Transform next = cur.Find(part);
				if (next == null)
				{
					GameObject g = new GameObject(part);
					b.Made.Add(g);
					g.transform.SetParentRaw(cur);
					next = g.transform;
				}
				cur = next;
			}
			return cur.gameObject;
		}

		// ---- component types by name ----
		static Type FindType(string name)
		{
			Type found;
			if (s_Types != null && s_Types.TryGetValue(name, out found)) return found;
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			if (s_Types == null || s_TypesFrom != all.Length)
			{
				s_TypesFrom = all.Length;
				s_Types = new Dictionary<string, Type>();
				foreach (Assembly a in all)
				{
					Type[] types;
					try { types = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
					{
						if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
						s_Types[t.FullName] = t;
						Type had;
						// a short name: the global namespace first, then UnityEngine
						if (!s_Types.TryGetValue(t.Name, out had) || Rank(t) < Rank(had)) s_Types[t.Name] = t;
					}
				}
			}
			return s_Types.TryGetValue(name, out found) ? found : null;
		}
		static int Rank(Type t) { return t.Namespace == null ? 0 : t.Namespace == "UnityEngine" ? 1 : 2; }
	}
}
