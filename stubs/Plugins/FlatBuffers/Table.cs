// Stands in for the FlatBuffers C# runtime's Table (class-based API): base of the generated tables
// in src/FlatBuffers. Reads fields through the table's vtable; offsets are relative as the format says.
using System;
using System.Text;

namespace FlatBuffers
{
	public abstract class Table
	{
		protected int bb_pos;
		protected ByteBuffer bb;

		// Offset of a field from the table start, or 0 when the vtable has no entry for it.
		protected int __offset(int vtableOffset)
		{
			int vtable = bb_pos - bb.GetInt(bb_pos);
			return vtableOffset < bb.GetShort(vtable) ? bb.GetShort(vtable + vtableOffset) : 0;
		}

		protected int __indirect(int offset)
		{
			return offset + bb.GetInt(offset);
		}

		protected string __string(int offset)
		{
			offset += bb.GetInt(offset);
			return Encoding.UTF8.GetString(bb.Data, offset + 4, bb.GetInt(offset));
		}

		protected int __vector_len(int offset)
		{
			offset += bb_pos;
			return bb.GetInt(offset + bb.GetInt(offset));
		}

		// Position of the first element of the vector field at this offset.
		protected int __vector(int offset)
		{
			offset += bb_pos;
			return offset + bb.GetInt(offset) + 4;
		}

		protected ArraySegment<byte>? __vector_as_arraysegment(int vtableOffset)
		{
			int o = __offset(vtableOffset);
			if (o == 0)
				return null;
			return new ArraySegment<byte>(bb.Data, __vector(o), __vector_len(o));
		}

		public static bool __has_identifier(ByteBuffer bb, string ident)
		{
			for (int i = 0; i < 4; i++)
			{
				if (ident[i] != (char)bb.Get(bb.Position + 4 + i))
					return false;
			}
			return true;
		}
	}
}
