using UnityEngine;

/// <summary>
/// Name label that follows a quest marker through m_AttachObj.
/// </summary>
public class NQuestNameGui : NGuiAttachment {
	
	public UILabel m_QuestName;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	}
}
