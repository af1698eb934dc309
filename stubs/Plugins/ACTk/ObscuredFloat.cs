// Stands in for Anti-Cheat Toolkit's ObscuredFloat: holds its float value XOR-ed with a random key, so the plain
// value is never in memory; converts to and from float implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredFloat
	{
		private int m_Key;
		private int m_Hidden;

		private ObscuredFloat(float value)
		{
			m_Key = (int)Random.Shared.NextInt64();
			m_Hidden = BitConverter.SingleToInt32Bits(value) ^ m_Key;
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return BitConverter.Int32BitsToSingle(value.m_Hidden ^ value.m_Key); }

		public override bool Equals(object obj) { return obj is ObscuredFloat o ? ((float)this).Equals((float)o) : obj is float v && ((float)this).Equals(v); }
		public override int GetHashCode() { return ((float)this).GetHashCode(); }
		public override string ToString() { return ((float)this).ToString(); }
	}
}
