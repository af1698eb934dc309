// Replacement for ProudNet's Message: a growable little-endian byte buffer with a read offset.
// Strings go as an int32 UTF-8 byte count followed by the bytes; RmiID as a uint16.
// Read returns false (and moves nothing) when the bytes left are too few.
using System;
using System.Buffers.Binary;
using System.Text;

namespace Nettention.Proud
{
	public class Message
	{
		byte[] m_data;
		int m_length;
		public int ReadOffset;
		public bool SimplePacketMode;

		public Message()
		{
			m_data = new byte[64];
		}

		// Wraps the payload of one received frame.
		public Message(byte[] payload)
		{
			m_data = payload;
			m_length = payload.Length;
		}

		public int Length { get { return m_length; } }

		public byte[] ToArray()
		{
			return m_data.AsSpan(0, m_length).ToArray();
		}

		Span<byte> Grow(int count)
		{
			if (m_length + count > m_data.Length)
				Array.Resize(ref m_data, Math.Max(m_data.Length * 2, m_length + count));
			m_length += count;
			return m_data.AsSpan(m_length - count, count);
		}

		bool Take(int count, out ReadOnlySpan<byte> bytes)
		{
			bytes = default;
			if (count < 0 || ReadOffset + count > m_length)
				return false;
			bytes = m_data.AsSpan(ReadOffset, count);
			ReadOffset += count;
			return true;
		}

		public void Write(byte v) { Grow(1)[0] = v; }
		public void Write(int v) { BinaryPrimitives.WriteInt32LittleEndian(Grow(4), v); }
		public void Write(long v) { BinaryPrimitives.WriteInt64LittleEndian(Grow(8), v); }
		public void Write(RmiID v) { BinaryPrimitives.WriteUInt16LittleEndian(Grow(2), (ushort)v); }

		public void Write(string v)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
			Write(bytes.Length);
			bytes.CopyTo(Grow(bytes.Length));
		}

		public bool Read(out byte v)
		{
			v = Take(1, out ReadOnlySpan<byte> b) ? b[0] : (byte)0;
			return b.Length == 1;
		}

		public bool Read(out int v)
		{
			v = Take(4, out ReadOnlySpan<byte> b) ? BinaryPrimitives.ReadInt32LittleEndian(b) : 0;
			return b.Length == 4;
		}

		public bool Read(out long v)
		{
			v = Take(8, out ReadOnlySpan<byte> b) ? BinaryPrimitives.ReadInt64LittleEndian(b) : 0;
			return b.Length == 8;
		}

		public bool Read(out RmiID v)
		{
			v = Take(2, out ReadOnlySpan<byte> b) ? (RmiID)BinaryPrimitives.ReadUInt16LittleEndian(b) : RmiID.None;
			return b.Length == 2;
		}

		public bool Read(out string v)
		{
			v = string.Empty;
			int start = ReadOffset;
			if (!Read(out int count) || !Take(count, out ReadOnlySpan<byte> b))
			{
				ReadOffset = start;
				return false;
			}
			v = Encoding.UTF8.GetString(b);
			return true;
		}
	}
}
