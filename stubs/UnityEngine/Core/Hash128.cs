// Stands in for UnityEngine.Hash128: a 128-bit version hash of an asset bundle, kept as 32 hex digits.
using System;

namespace UnityEngine
{
	public struct Hash128 : IEquatable<Hash128>
	{
		readonly string m_Hex;
		Hash128(string hex) { m_Hex = hex; }

		public static Hash128 Parse(string hashString) { return new Hash128((hashString ?? "").Trim().ToLowerInvariant().PadLeft(32, '0')); }
		public override string ToString() { return m_Hex ?? new string('0', 32); }
		public bool Equals(Hash128 other) { return ToString() == other.ToString(); }
		public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
		public override int GetHashCode() { return ToString().GetHashCode(); }
	}
}
