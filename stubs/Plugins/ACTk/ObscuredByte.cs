// Stands in for Anti-Cheat Toolkit's ObscuredByte: holds its byte value XOR-ed with a random key, so the plain
// value is never in memory; converts to and from byte implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredByte
	{
		private byte m_Key;
		private byte m_Hidden;

		private ObscuredByte(byte value)
		{
			m_Key = (byte)Random.Shared.NextInt64();
			m_Hidden = (byte)(value ^ m_Key);
		}

		public static implicit operator ObscuredByte(byte value) { return new ObscuredByte(value); }
		public static implicit operator byte(ObscuredByte value) { return (byte)(value.m_Hidden ^ value.m_Key); }

		public override bool Equals(object obj) { return obj is ObscuredByte o ? ((byte)this).Equals((byte)o) : obj is byte v && ((byte)this).Equals(v); }
		public override int GetHashCode() { return ((byte)this).GetHashCode(); }
		public override string ToString() { return ((byte)this).ToString(); }
	}
}
