// Stands in for Anti-Cheat Toolkit's ObscuredULong: holds its ulong value XOR-ed with a random key, so the plain
// value is never in memory; converts to and from ulong implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredULong
	{
		private ulong m_Key;
		private ulong m_Hidden;

		private ObscuredULong(ulong value)
		{
			m_Key = (ulong)Random.Shared.NextInt64();
			m_Hidden = value ^ m_Key;
		}

		public static implicit operator ObscuredULong(ulong value) { return new ObscuredULong(value); }
		public static implicit operator ulong(ObscuredULong value) { return value.m_Hidden ^ value.m_Key; }

		public override bool Equals(object obj) { return obj is ObscuredULong o ? ((ulong)this).Equals((ulong)o) : obj is ulong v && ((ulong)this).Equals(v); }
		public override int GetHashCode() { return ((ulong)this).GetHashCode(); }
		public override string ToString() { return ((ulong)this).ToString(); }
	}
}
