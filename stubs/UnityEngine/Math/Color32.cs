// Stands in for Unity's Color32: an RGBA byte colour.
using System;

namespace UnityEngine
{
	public struct Color32
	{
		public byte r, g, b, a;

		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}
}
