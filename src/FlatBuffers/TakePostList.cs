using System;
using FlatBuffers;

namespace FlatBuffers
{
public sealed class TakePostList : Table {
  public static TakePostList GetRootAsTakePostList(ByteBuffer _bb) { return GetRootAsTakePostList(_bb, new TakePostList()); }
  public static TakePostList GetRootAsTakePostList(ByteBuffer _bb, TakePostList obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public TakePostList __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }
  public NLoginPlatform LoginPlatform { get { int o = __offset(4); return o != 0 ? (NLoginPlatform)bb.GetSbyte(o + bb_pos) : NLoginPlatform.None; } }
  public bool MutateLoginPlatform(NLoginPlatform loginPlatform) { int o = __offset(4); if (o != 0) { bb.PutSbyte(o + bb_pos, (sbyte)loginPlatform); return true; } else { return false; } }
  public NOSType OsType { get { int o = __offset(6); return o != 0 ? (NOSType)bb.GetSbyte(o + bb_pos) : NOSType.None; } }
  public bool MutateOsType(NOSType osType) { int o = __offset(6); if (o != 0) { bb.PutSbyte(o + bb_pos, (sbyte)osType); return true; } else { return false; } }
  public string SocialID { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetSocialIDBytes() { return __vector_as_span(8); }
#else
  public ArraySegment<byte>? GetSocialIDBytes() { return __vector_as_arraysegment(8); }
#endif
  public int ClientVersion { get { int o = __offset(10); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }
  public bool MutateClientVersion(int clientVersion) { int o = __offset(10); if (o != 0) { bb.PutInt(o + bb_pos, clientVersion); return true; } else { return false; } }

  public static Offset<TakePostList> CreateTakePostList(FlatBufferBuilder builder,
      NLoginPlatform loginPlatform = NLoginPlatform.None,
      NOSType osType = NOSType.None,
      StringOffset socialIDOffset = default(StringOffset),
      int clientVersion = 0) {
    builder.StartObject(4);
    TakePostList.AddClientVersion(builder, clientVersion);
    TakePostList.AddSocialID(builder, socialIDOffset);
    TakePostList.AddOsType(builder, osType);
    TakePostList.AddLoginPlatform(builder, loginPlatform);
    return TakePostList.EndTakePostList(builder);
  }

  public static void StartTakePostList(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddLoginPlatform(FlatBufferBuilder builder, NLoginPlatform loginPlatform) { builder.AddSbyte(0, (sbyte)loginPlatform, (sbyte)0); }
  public static void AddOsType(FlatBufferBuilder builder, NOSType osType) { builder.AddSbyte(1, (sbyte)osType, (sbyte)0); }
  public static void AddSocialID(FlatBufferBuilder builder, StringOffset socialIDOffset) { builder.AddOffset(2, socialIDOffset.Value, 0); }
  public static void AddClientVersion(FlatBufferBuilder builder, int clientVersion) { builder.AddInt(3, clientVersion, 0); }
  public static Offset<TakePostList> EndTakePostList(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TakePostList>(o);
  }
};


}
