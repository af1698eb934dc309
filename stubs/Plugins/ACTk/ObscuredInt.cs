// Stands in for Anti-Cheat Toolkit's ObscuredInt: holds its int value XOR-ed with a random key, so the plain
// value is never in memory; converts to and from int implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		private int m_Key;
		private int m_Hidden;

		private ObscuredInt(int value)
		{
			m_Key = (int)Random.Shared.NextInt64();
			m_Hidden = value ^ m_Key;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.m_Hidden ^ value.m_Key; }

		public override bool Equals(object obj) { return obj is ObscuredInt o ? ((int)this).Equals((int)o) : obj is int v && ((int)this).Equals(v); }
		public override int GetHashCode() { return ((int)this).GetHashCode(); }
		public override string ToString() { return ((int)this).ToString(); }
	}
}
