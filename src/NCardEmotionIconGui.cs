/*
 * Holds the emotion sprite for an attached icon and destroys its own GameObject on update once the
 * followed object is gone.
 */
using UnityEngine;

public class NCardEmotionIconGui : NGuiAttachment
{
	public		UISprite		m_spEmotion		= null;

	protected override void Start()
	{
		base.Start();
	}

	public override void UpdateGuiAttachment()
	{
		base.UpdateGuiAttachment();
		//-------------------------------------------------------
		if (m_AttachObj == null) // 따라가는 오브젝트가 없는지 체크해서 dialog를 종료한다.
		{
			Destroy(gameObject);
			return;
		}
	}
}
