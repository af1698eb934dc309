// Stands in for Unity's LayerMask: a 32-bit layer mask, and the layer name table. There are no project settings
// here, so the built-in layers are named and any other name takes the next free layer from 8 on when first asked.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] sm_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null };

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_Mask = i; return m; }

		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			lock (sm_Names)
			{
				int i = Array.IndexOf(sm_Names, name);
				if (i >= 0) return i;
				for (i = 8; i < 32; i++) if (sm_Names[i] == null) { sm_Names[i] = name; return i; }
			}
			return -1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? sm_Names[layer] ?? string.Empty : string.Empty; }
		public static int GetMask(params string[] names)
		{
			int m = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
