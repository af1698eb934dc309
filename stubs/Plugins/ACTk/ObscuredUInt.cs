// Stands in for Anti-Cheat Toolkit's ObscuredUInt: holds its uint value XOR-ed with a random key, so the plain
// value is never in memory; converts to and from uint implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredUInt
	{
		private uint m_Key;
		private uint m_Hidden;

		private ObscuredUInt(uint value)
		{
			m_Key = (uint)Random.Shared.NextInt64();
			m_Hidden = value ^ m_Key;
		}

		public static implicit operator ObscuredUInt(uint value) { return new ObscuredUInt(value); }
		public static implicit operator uint(ObscuredUInt value) { return value.m_Hidden ^ value.m_Key; }

		public override bool Equals(object obj) { return obj is ObscuredUInt o ? ((uint)this).Equals((uint)o) : obj is uint v && ((uint)this).Equals(v); }
		public override int GetHashCode() { return ((uint)this).GetHashCode(); }
		public override string ToString() { return ((uint)this).ToString(); }
	}
}
