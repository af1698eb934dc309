/// <summary> Marks a web request/response pair sent through NetProxy. </summary>
public interface IWebPacket
{
}
