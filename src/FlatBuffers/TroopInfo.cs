/*
 * Builds and reads a FlatBuffers table of seven byte fields, three formation values and four camp
 * levels, each defaulting to 0. CreateTroopInfo runs the whole StartObject(7) to EndObject
 * sequence, while callers may instead call StartTroopInfo, the Add methods and EndTroopInfo
 * themselves. FinishTroopInfoBuffer writes the root with a four-character identifier that
 * TroopInfoBufferHasIdentifier checks on read. Each getter finds its byte through the table's
 * vtable and returns 0 when the field is absent.
 */
using FlatBuffers;

namespace FlatBuffers
{
public sealed class TroopInfo : Table {
  public static TroopInfo GetRootAsTroopInfo(ByteBuffer _bb) { return GetRootAsTroopInfo(_bb, new TroopInfo()); }
  public static TroopInfo GetRootAsTroopInfo(ByteBuffer _bb, TroopInfo obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public static bool TroopInfoBufferHasIdentifier(ByteBuffer _bb) { return Table.__has_identifier(_bb, "FKTI"); }
  public TroopInfo __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }
  /// <summary>
  /// Vtable offset = 4 + 2 × field index, so Formation1 (field 0) uses 4 and Camp14Level (field 6)
  /// uses 16.
  /// </summary>
  public byte Formation1 { get { int o = __offset(4); return o != 0 ? bb.Get(o + bb_pos) : (byte)0; } }
  public byte Formation2 { get { int o = __offset(6); return o != 0 ? bb.Get(o + bb_pos) : (byte)0; } }
  public byte Formation3 { get { int o = __offset(8); return o != 0 ? bb.Get(o + bb_pos) : (byte)0; } }
  public byte Camp32Level { get { int o = __offset(10); return o != 0 ? bb.Get(o + bb_pos) : (byte)0; } }
  public byte Camp23Level { get { int o = __offset(12); return o != 0 ? bb.Get(o + bb_pos) : (byte)0; } }
  public byte Camp41Level { get { int o = __offset(14); return o != 0 ? bb.Get(o + bb_pos) : (byte)0; } }
  public byte Camp14Level { get { int o = __offset(16); return o != 0 ? bb.Get(o + bb_pos) : (byte)0; } }

  /// <summary>
  /// Parameters default to 0, and the builder omits any field equal to its default, so a zero level
  /// takes no bytes and reads back as 0.
  /// </summary>
  public static Offset<TroopInfo> CreateTroopInfo(FlatBufferBuilder builder,
      byte formation_1 = 0,
      byte formation_2 = 0,
      byte formation_3 = 0,
      byte camp32_Level = 0,
      byte camp23_Level = 0,
      byte camp41_Level = 0,
      byte camp14_Level = 0) {
    builder.StartObject(7);
    // Fields are added in reverse index order; this changes only where bytes sit, not the values
    // read back, since reads go through the vtable.
    TroopInfo.AddCamp14Level(builder, camp14_Level);
    TroopInfo.AddCamp41Level(builder, camp41_Level);
    TroopInfo.AddCamp23Level(builder, camp23_Level);
    TroopInfo.AddCamp32Level(builder, camp32_Level);
    TroopInfo.AddFormation3(builder, formation_3);
    TroopInfo.AddFormation2(builder, formation_2);
    TroopInfo.AddFormation1(builder, formation_1);
    return TroopInfo.EndTroopInfo(builder);
  }

  public static void StartTroopInfo(FlatBufferBuilder builder) { builder.StartObject(7); }
  public static void AddFormation1(FlatBufferBuilder builder, byte formation1) { builder.AddByte(0, formation1, 0); }
  public static void AddFormation2(FlatBufferBuilder builder, byte formation2) { builder.AddByte(1, formation2, 0); }
  public static void AddFormation3(FlatBufferBuilder builder, byte formation3) { builder.AddByte(2, formation3, 0); }
  public static void AddCamp32Level(FlatBufferBuilder builder, byte camp32Level) { builder.AddByte(3, camp32Level, 0); }
  public static void AddCamp23Level(FlatBufferBuilder builder, byte camp23Level) { builder.AddByte(4, camp23Level, 0); }
  public static void AddCamp41Level(FlatBufferBuilder builder, byte camp41Level) { builder.AddByte(5, camp41Level, 0); }
  public static void AddCamp14Level(FlatBufferBuilder builder, byte camp14Level) { builder.AddByte(6, camp14Level, 0); }
  public static Offset<TroopInfo> EndTroopInfo(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TroopInfo>(o);
  }
  /// <summary>
  /// Called with the root table's offset after EndTroopInfo; Finish writes the root offset and the
  /// identifier that TroopInfoBufferHasIdentifier looks for.
  /// </summary>
  public static void FinishTroopInfoBuffer(FlatBufferBuilder builder, Offset<TroopInfo> offset) { builder.Finish(offset.Value, "FKTI"); }
};


}
