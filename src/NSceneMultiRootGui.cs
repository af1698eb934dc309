using UnityEngine;              // Unity 엔진 네임스페이스. 유니티 엔진 인터페이스 사용에 필요.
using System.Collections;       // Coroutine 인터페이스 사용에 필요. MonoBehavior의 메서드 중에
                                //  Coroutine을 반환하는 메서드들이 존재.
using UnityEngine.UI;           // Unity GUI 네임스페이스. 유니티에 존재하는 GUI 컴포넌트 사용에 필요.

/// <summary>
/// Lobby screen for the multiplayer modes; each button handler forwards to NMultiManager and does
/// nothing when no instance exists.
/// </summary>
public class NSceneMultiRootGui : NSceneRootGuiBase
{
	// Use this for initialization
	public NSceneMultiRootGui()
	{
		
	}
	/// <summary>
	/// Overrides chain to the base class so the shared root-GUI setup and teardown still run.
	/// </summary>
	protected override void Awake()
	{
        base.Awake();
	}
	
	// Use this for initialization
	protected override void Start()
	{
        base.Start();
    }

	protected override void OnDestroy()
	{
		base.OnDestroy(); 
    }
	
	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// The null check lets a click that lands before NMultiManager exists, or after it is
	/// destroyed, pass without an exception.
	/// </summary>
	public void OnClick_PreSceneStage()
	{
		if(NMultiManager.sm_Instance != null)
		{
			NMultiManager.sm_Instance.ChangeToPreSceneStage();
		}
	}
	
	public void OnClick_Guild()
	{
		if(NMultiManager.sm_Instance != null)
		{
			NMultiManager.sm_Instance.ChangeToGuild();
		}
	}	
	
	public void OnClick_Invade()
	{
		if(NMultiManager.sm_Instance != null)
		{
			NMultiManager.sm_Instance.ChangeToInvade();
		}
	}	
	
	/// <summary>
	/// Leads to the same ChangeToPreSceneStage call as OnClick_PreSceneStage.
	/// </summary>
	public void OnClick_Challenge()
	{
		if(NMultiManager.sm_Instance != null)
		{
			NMultiManager.sm_Instance.ChangeToPreSceneStage();
		}
	}
}
