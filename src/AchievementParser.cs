using System.Collections.Generic;
using System.IO;

namespace AchievementParser
{
	/// <summary>
	/// The achievement units a response changed, unpacked from NetAchievement.updateRawData.
	/// The packed form is a run of little-endian records, one per unit:
	/// id (uint32), step (uint16), state (byte), count (uint32), then the number of conditions
	/// still open (uint16) followed by that many condition values (uint32 each).
	/// </summary>
	public class Achievement
	{
		public class Unit
		{
			public uint id;
			public ushort step;
			public NAchieveState state;
			public uint count;
			public List<uint> conditionList = new List<uint>();
		}

		/// Units by id; a later record with the same id replaces the earlier one.
		public Dictionary<uint, Unit> datas = new Dictionary<uint, Unit>();

		/// Null or empty data gives an empty set; a record cut short ends the parse and is dropped.
		public static Achievement Parse(byte[] rawData)
		{
			Achievement achievement = new Achievement();
			if (rawData == null)
				return achievement;

			using (BinaryReader reader = new BinaryReader(new MemoryStream(rawData)))
			{
				try
				{
					while (reader.BaseStream.Position < reader.BaseStream.Length)
					{
						Unit unit = new Unit();
						unit.id = reader.ReadUInt32();
						unit.step = reader.ReadUInt16();
						unit.state = (NAchieveState)reader.ReadByte();
						unit.count = reader.ReadUInt32();
						int conditions = reader.ReadUInt16();
						for (int i = 0; i < conditions; ++i)
							unit.conditionList.Add(reader.ReadUInt32());
						achievement.datas[unit.id] = unit;
					}
				}
				catch (EndOfStreamException)
				{
				}
			}
			return achievement;
		}
	}
}
