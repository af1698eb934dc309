using UnityEngine;

/// <summary>
/// 로비 까지 튜토리얼의 마지막 부분
/// 튜토리얼 인터페이스를 가지면 각 기능의 튜토 element 실행이 쉬워진다.
/// </summary>
public class NTutoEle_ToStory : NTutoElementGui
{
	#region Custom MonoBehaviour

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		switch(m_TutoStepGui.TutoElementIndex)
		{
		// The guide button follows the lobby story button every frame.
		case 2:
			if(m_BtnNextObj != null && NSceneLobbyRootGui.sm_Instance != null && NSceneLobbyRootGui.sm_Instance.m_BtnStoryObj != null)
			{
				m_BtnNextObj.transform.position = NSceneLobbyRootGui.sm_Instance.m_BtnStoryObj.transform.position;
			}
			break;
		}
	}

	#endregion

	#region Implement NTutoElementGui

	// 다음 튜토 element 시작 호출
	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch(m_TutoStepGui.TutoElementIndex)
	    {
		case 0:
			
			break;

		case 1:
			
			break;
		}
	}

	// 현재 튜토 element 끝낼 때 호출
	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
	}

	public override void OnFinishTalk()
	{
	}

	// 다음 튜토 element 넘어가기
	public override bool DoNextTutoElement()
	{
		switch(m_TutoStepGui.TutoElementIndex)
	    {
		case 0:
		     break;

		case 1:
			if(NSceneLobbyRootGui.sm_Instance != null && NSceneLobbyRootGui.sm_Instance.m_TgFolder != null)
			{
				// The lobby folder toggle is opened first, so the story button can be seen in
				// element 2.
				NSceneLobbyRootGui.sm_Instance.m_TgFolder.value = true;
			}
		     break;

		case 2:
			if(NRtLobbyManager.sm_RtInstance != null)
			{
				NRtLobbyManager.sm_RtInstance.ChangeToStory();
			}
		     break;
		}

		return true;
	}

	#endregion
}
