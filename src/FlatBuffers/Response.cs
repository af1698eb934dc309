/*
 * Reads and builds a FlatBuffers table holding an int result code and an optional nested
 * lobby-info table. Readers wrap a buffer position through GetRootAsResponse and __init and find
 * each field through the table's vtable. Writers add fields between StartObject(2) and EndObject,
 * and FinishResponseBuffer stamps a four-character identifier on the root that
 * ResponseBufferHasIdentifier checks.
 */
using FlatBuffers;

namespace FlatBuffers
{
public sealed class Response : Table {
  public static Response GetRootAsResponse(ByteBuffer _bb) { return GetRootAsResponse(_bb, new Response()); }
  /// <summary>
  /// The root table's position is an int stored at the buffer's current Position, added to that
  /// Position: a stored 12 at Position 0 puts the table at 12.
  /// </summary>
  public static Response GetRootAsResponse(ByteBuffer _bb, Response obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public static bool ResponseBufferHasIdentifier(ByteBuffer _bb) { return Table.__has_identifier(_bb, "RESP"); }
  public Response __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }
  /// <summary>
  /// Vtable offset 4 is field 0; an offset of 0 means the field was not written, so the default 0
  /// is returned.
  /// </summary>
  public int ResultCode { get { int o = __offset(4); return o != 0 ? bb.GetInt(o + bb_pos) : (int)0; } }
  /// <summary>
  /// Mutation only overwrites a value already stored; an omitted field has no slot, so false is
  /// returned.
  /// </summary>
  public bool MutateResultCode(int resultCode) { int o = __offset(4); if (o != 0) { bb.PutInt(o + bb_pos, resultCode); return true; } else { return false; } }
  public LobbyInfo LobbyInfo { get { return GetLobbyInfo(new LobbyInfo()); } }
  /// <summary>
  /// Field 1 holds an offset to a child table, which __indirect follows; null means no lobby info
  /// was written.
  /// </summary>
  public LobbyInfo GetLobbyInfo(LobbyInfo obj) { int o = __offset(6); return o != 0 ? obj.__init(__indirect(o + bb_pos), bb) : null; }

  public static Offset<Response> CreateResponse(FlatBufferBuilder builder,
      int resultCode = 0,
      Offset<LobbyInfo> lobbyInfoOffset = default(Offset<LobbyInfo>)) {
    // Values equal to the default 0, including a default lobbyInfoOffset, are not stored, which is
    // why the readers fall back to 0 or null.
    builder.StartObject(2);
    Response.AddLobbyInfo(builder, lobbyInfoOffset);
    Response.AddResultCode(builder, resultCode);
    return Response.EndResponse(builder);
  }

  public static void StartResponse(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddResultCode(FlatBufferBuilder builder, int resultCode) { builder.AddInt(0, resultCode, 0); }
  public static void AddLobbyInfo(FlatBufferBuilder builder, Offset<LobbyInfo> lobbyInfoOffset) { builder.AddOffset(1, lobbyInfoOffset.Value, 0); }
  public static Offset<Response> EndResponse(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<Response>(o);
  }
  public static void FinishResponseBuffer(FlatBufferBuilder builder, Offset<Response> offset) { builder.Finish(offset.Value, "RESP"); }
};


}
