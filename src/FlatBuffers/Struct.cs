namespace FlatBuffers
{
/// <summary>
/// Struct, which is like a table, only it is stored inline w.r.t. another table,
/// and cannot be base classes for others.
/// </summary>
public abstract class Struct
{
    /// <summary>
    /// Absolute position of this struct's first byte within bb.
    /// </summary>
    protected int bb_pos;
    protected ByteBuffer bb;
};


}
