// Stands in for Unity's Shader: a named handle. Find hands out one shared handle per name (there are no real shaders).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> sm_Shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (sm_Shaders)
			{
				Shader s;
				if (!sm_Shaders.TryGetValue(name, out s) || s == null) sm_Shaders[name] = s = new Shader { name = name };
				return s;
			}
		}
	}
}
