/// <summary>
/// A talk choice made in a quest.
/// </summary>
public class NetQuestSelectElement
{
	public int talk_scene;
	public int talk_step;
	public int talk_index;
}
