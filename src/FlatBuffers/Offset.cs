namespace FlatBuffers
{
/// An offset to a table, used in table construction.
public struct Offset<T> where T : class
{
    /// <summary>
    /// Position from the end of the builder's buffer, not from its start.
    /// </summary>
    public int Value;
    public Offset(int value)
    {
        Value = value;
    }
};

/// An offset to a string, used in table construction.
public struct StringOffset
{
    public int Value;
    public StringOffset(int value)
    {
        Value = value;
    }
};

/// An offset to a vector of scalars or structs, used in table construction.
public struct VectorOffset
{
    public int Value;
    public VectorOffset(int value)
    {
        Value = value;
    }
};


}
