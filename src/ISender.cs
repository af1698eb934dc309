/// <summary> A request waiting in NetSender's send queue (FBSender holds one POST). </summary>
public interface ISender
{
}
