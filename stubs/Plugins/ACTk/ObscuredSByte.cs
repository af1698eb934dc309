// Stands in for Anti-Cheat Toolkit's ObscuredSByte: holds its sbyte value XOR-ed with a random key, so the plain
// value is never in memory; converts to sbyte implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredSByte
	{
		private sbyte m_Key;
		private sbyte m_Hidden;

		public static implicit operator sbyte(ObscuredSByte value) { return (sbyte)(value.m_Hidden ^ value.m_Key); }

		public override bool Equals(object obj) { return obj is ObscuredSByte o ? ((sbyte)this).Equals((sbyte)o) : obj is sbyte v && ((sbyte)this).Equals(v); }
		public override int GetHashCode() { return ((sbyte)this).GetHashCode(); }
		public override string ToString() { return ((sbyte)this).ToString(); }
	}
}
