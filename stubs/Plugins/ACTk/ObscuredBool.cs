// Stands in for Anti-Cheat Toolkit's ObscuredBool: holds its bool value XOR-ed with a random key, so the plain
// value is never in memory; converts to and from bool implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredBool
	{
		private int m_Key;
		private int m_Hidden;

		private ObscuredBool(bool value)
		{
			m_Key = (int)Random.Shared.NextInt64();
			m_Hidden = (value ? 1 : 0) ^ m_Key;
		}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return (value.m_Hidden ^ value.m_Key) != 0; }

		public override bool Equals(object obj) { return obj is ObscuredBool o ? ((bool)this).Equals((bool)o) : obj is bool v && ((bool)this).Equals(v); }
		public override int GetHashCode() { return ((bool)this).GetHashCode(); }
		public override string ToString() { return ((bool)this).ToString(); }
	}
}
