// Stands in for the FlatBuffers C# runtime's FlatBufferBuilder (class-based API): builds a buffer
// back to front with aligned scalars, vtables, vectors and strings. Offsets count from the end of
// the buffer. The typed offsets (Offset<T>, StringOffset, VectorOffset) live in src, which this
// project cannot see, so CreateString and EndVector return the raw int offset (wrap it:
// new StringOffset(builder.CreateString(s))).
using System;
using System.Text;

namespace FlatBuffers
{
	public class FlatBufferBuilder
	{
		ByteBuffer m_bb;
		int m_space;
		int m_minAlign = 1;
		int[] m_vtable;
		int m_objectStart;
		int m_vectorCount;

		public FlatBufferBuilder(int initialSize)
		{
			m_bb = new ByteBuffer(new byte[Math.Max(initialSize, 1)]);
			m_space = m_bb.Length;
		}

		// Bytes written so far, i.e. the offset of the last thing written.
		public int Offset { get { return m_bb.Length - m_space; } }

		public void Pad(int size)
		{
			for (int i = 0; i < size; i++)
				m_bb.PutByte(--m_space, 0);
		}

		// Makes room for `size` bytes after `additionalBytes` more, aligned to `size`.
		public void Prep(int size, int additionalBytes)
		{
			if (size > m_minAlign)
				m_minAlign = size;
			int alignSize = (~(Offset + additionalBytes) + 1) & (size - 1);
			while (m_space < alignSize + size + additionalBytes)
			{
				int used = Offset;
				m_bb.GrowFront(m_bb.Length * 2);
				m_space = m_bb.Length - used;
			}
			Pad(alignSize);
		}

		public void PutByte(byte v) { m_bb.PutByte(--m_space, v); }
		public void PutSbyte(sbyte v) { m_bb.PutSbyte(--m_space, v); }
		public void PutShort(short v) { m_bb.PutShort(m_space -= 2, v); }
		public void PutInt(int v) { m_bb.PutInt(m_space -= 4, v); }
		public void PutUlong(ulong v) { m_bb.PutUlong(m_space -= 8, v); }

		public void AddByte(byte v) { Prep(1, 0); PutByte(v); }
		public void AddShort(short v) { Prep(2, 0); PutShort(v); }
		public void AddSbyte(sbyte v) { Prep(1, 0); PutSbyte(v); }
		public void AddInt(int v) { Prep(4, 0); PutInt(v); }
		public void AddUlong(ulong v) { Prep(8, 0); PutUlong(v); }

		// Writes a uoffset pointing back at something already written.
		public void AddOffset(int off)
		{
			Prep(4, 0);
			PutInt(Offset - off + 4);
		}

		// Field adders: a value equal to its default is left out, as the format allows.
		public void AddByte(int slot, byte v, int d) { if (v != d) { AddByte(v); m_vtable[slot] = Offset; } }
		public void AddSbyte(int slot, sbyte v, int d) { if (v != d) { AddSbyte(v); m_vtable[slot] = Offset; } }
		public void AddInt(int slot, int v, int d) { if (v != d) { AddInt(v); m_vtable[slot] = Offset; } }
		public void AddUlong(int slot, ulong v, ulong d) { if (v != d) { AddUlong(v); m_vtable[slot] = Offset; } }
		public void AddOffset(int slot, int off, int d) { if (off != d) { AddOffset(off); m_vtable[slot] = Offset; } }

		public void StartObject(int numFields)
		{
			m_vtable = new int[numFields];
			m_objectStart = Offset;
		}

		// Writes the soffset to the vtable, then the vtable itself just before the table.
		public int EndObject()
		{
			AddInt(0);
			int objectOffset = Offset;
			int count = m_vtable.Length;
			while (count > 0 && m_vtable[count - 1] == 0)
				count--;
			for (int i = count - 1; i >= 0; i--)
				AddShort((short)(m_vtable[i] != 0 ? objectOffset - m_vtable[i] : 0));
			AddShort((short)(objectOffset - m_objectStart));
			AddShort((short)((count + 2) * 2));
			m_bb.PutInt(m_bb.Length - objectOffset, Offset - objectOffset);
			m_vtable = null;
			return objectOffset;
		}

		public void StartVector(int elemSize, int count, int alignment)
		{
			m_vectorCount = count;
			Prep(4, elemSize * count);
			Prep(alignment, elemSize * count);
		}

		public void Finish(int rootTable)
		{
			Prep(m_minAlign, 4);
			AddOffset(rootTable);
			m_bb.Position = m_space;
		}

		public void Finish(int rootTable, string fileIdentifier)
		{
			Prep(m_minAlign, 8);
			for (int i = 3; i >= 0; i--)
				AddByte((byte)fileIdentifier[i]);
			Finish(rootTable);
		}
	}
}
