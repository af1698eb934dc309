// Stands in for Anti-Cheat Toolkit's ObscuredString: holds the characters XOR-ed with a random key,
// so the plain text is never in memory; converts to and from string implicitly and prints like it.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public sealed class ObscuredString
	{
		private readonly char m_Key;
		private readonly char[] m_Hidden;

		private ObscuredString(string value)
		{
			m_Key = (char)Random.Shared.Next(1, char.MaxValue);
			m_Hidden = Xor(value.ToCharArray(), m_Key);
		}

		private static char[] Xor(char[] chars, char key)
		{
			for (int i = 0; i < chars.Length; i++)
				chars[i] = (char)(chars[i] ^ key);
			return chars;
		}

		public static implicit operator ObscuredString(string value) { return value is null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value is null ? null : new string(Xor((char[])value.m_Hidden.Clone(), value.m_Key)); }

		public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

		public override bool Equals(object obj) { return obj is ObscuredString o ? this == o : obj is string s && (string)this == s; }
		public override int GetHashCode() { return ((string)this).GetHashCode(); }
		public override string ToString() { return this; }
	}
}
