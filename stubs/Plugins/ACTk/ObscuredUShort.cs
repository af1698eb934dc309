// Stands in for Anti-Cheat Toolkit's ObscuredUShort: holds its ushort value XOR-ed with a random key, so the plain
// value is never in memory; converts to and from ushort implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredUShort
	{
		private ushort m_Key;
		private ushort m_Hidden;

		private ObscuredUShort(ushort value)
		{
			m_Key = (ushort)Random.Shared.NextInt64();
			m_Hidden = (ushort)(value ^ m_Key);
		}

		public static implicit operator ObscuredUShort(ushort value) { return new ObscuredUShort(value); }
		public static implicit operator ushort(ObscuredUShort value) { return (ushort)(value.m_Hidden ^ value.m_Key); }

		public override bool Equals(object obj) { return obj is ObscuredUShort o ? ((ushort)this).Equals((ushort)o) : obj is ushort v && ((ushort)this).Equals(v); }
		public override int GetHashCode() { return ((ushort)this).GetHashCode(); }
		public override string ToString() { return ((ushort)this).ToString(); }
	}
}
