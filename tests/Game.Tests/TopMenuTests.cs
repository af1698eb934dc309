using UnityEngine;
using Xunit;

// Result screens: the invade results hand their numbers to NUINumberCounter by assigning m_Number
// (NPanelInvadeRewardGui.Set_InvadePointGui); the counter must still run up to that number on its label.
public class TopMenuTests
{
	[Fact]
	public void CounterGivenItsNumberByFieldCountsUpToIt()
	{
		Frames.Reset();
		NUINumberCounter counter = Frames.Spawn<UILabel>("GoldOre").gameObject.AddComponent<NUINumberCounter>();
		counter.m_Duration = 0.1f;

		counter.m_Number = 12345;
		Frames.RunUntil(() => counter.Label.text == "12,345", 5);
	}
}
