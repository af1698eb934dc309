using UnityEngine;

public class NAchieveManager : NManagerBase
{
	public static NAchieveManager sm_Instance = null;
	private NSceneStage m_PreSceneStage;

	public NAchieveManager()
	{
	}

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	protected override void Start()
	{
		if (NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Achieve;
			// The stage is pushed here so that ChangeToPreSceneStage can pop it again when leaving
			// this scene.
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		base.Start();
	}

	/// <summary>
	/// OnDestroy is called when this object is destroy.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	/// <summary>
	/// Pre Scene Stage 로 돌아가는 작업을 담당한다.
	/// </summary>
	public void ChangeToPreSceneStage()
	{
		// Requests made while a screen fade is present are ignored, so a double tap cannot pop two
		// stages.
		if (IsScreenFadePresent())
		{
			return;
		}

		if (NSession.sm_Session != null)
		{
			// Without a session, m_PreSceneStage keeps whatever value it already held when
			// loading.
			m_PreSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}
}
