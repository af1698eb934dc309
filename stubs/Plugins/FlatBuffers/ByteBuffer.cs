// Stands in for the FlatBuffers C# runtime's ByteBuffer (class-based API): a byte array read and
// written little-endian at absolute positions; Position marks where the finished buffer starts.
using System;
using System.Buffers.Binary;

namespace FlatBuffers
{
	public class ByteBuffer
	{
		byte[] m_data;

		public ByteBuffer(byte[] data) : this(data, 0) { }

		public ByteBuffer(byte[] data, int position)
		{
			m_data = data;
			Position = position;
		}

		public int Position { get; set; }
		public int Length { get { return m_data.Length; } }
		public byte[] Data { get { return m_data; } }

		// The builder fills its buffer from the back; growing keeps the written bytes at the end.
		internal void GrowFront(int newLength)
		{
			byte[] bigger = new byte[newLength];
			Buffer.BlockCopy(m_data, 0, bigger, newLength - m_data.Length, m_data.Length);
			m_data = bigger;
		}

		public byte Get(int index) { return m_data[index]; }
		public sbyte GetSbyte(int index) { return (sbyte)m_data[index]; }
		public short GetShort(int index) { return BinaryPrimitives.ReadInt16LittleEndian(m_data.AsSpan(index)); }
		public int GetInt(int index) { return BinaryPrimitives.ReadInt32LittleEndian(m_data.AsSpan(index)); }
		public ulong GetUlong(int index) { return BinaryPrimitives.ReadUInt64LittleEndian(m_data.AsSpan(index)); }

		public void PutByte(int index, byte v) { m_data[index] = v; }
		public void PutSbyte(int index, sbyte v) { m_data[index] = (byte)v; }
		public void PutShort(int index, short v) { BinaryPrimitives.WriteInt16LittleEndian(m_data.AsSpan(index), v); }
		public void PutInt(int index, int v) { BinaryPrimitives.WriteInt32LittleEndian(m_data.AsSpan(index), v); }
		public void PutUlong(int index, ulong v) { BinaryPrimitives.WriteUInt64LittleEndian(m_data.AsSpan(index), v); }
	}
}
