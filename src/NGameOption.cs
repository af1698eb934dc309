using UnityEngine;

/// <summary>
/// In-battle options: x2 speed, auto skill, auto repeat and pause. Speed and auto skill are kept in
/// NConfigManager; changing speed or pause applies the game's time scale at once.
/// </summary>
public class NGameOption : MonoBehaviour
{
	public static NGameOption sm_Instance = null;

	private bool m_Acceleration;
	private bool m_AutoSkill;
	private bool m_GamePause;

	public bool GameRepeat { get; set; }

	public bool Acceleration
	{
		get { return m_Acceleration; }
		set
		{
			m_Acceleration = value;
			NConfigManager.GameAcceleration = value;
			if (m_GamePause == false)
				NSession.TimeScale = GameAcceleration();
		}
	}

	public bool AutoSkill
	{
		get { return m_AutoSkill; }
		set
		{
			m_AutoSkill = value;
			NConfigManager.GameAuto = value;
		}
	}

	// A pause stops game time; leaving it goes back to the chosen speed.
	public bool GamePause
	{
		get { return m_GamePause; }
		set
		{
			m_GamePause = value;
			NSession.TimeScale = value ? 0.0f : GameAcceleration();
		}
	}

	void Awake()
	{
		sm_Instance = this;
		m_Acceleration = NConfigManager.GameAcceleration;
		m_AutoSkill = NConfigManager.GameAuto;
	}

	void OnDestroy()
	{
		if (sm_Instance == this)
			sm_Instance = null;
	}

	// Turns auto skill on for this battle only (forced modes), leaving the saved choice as it is.
	public void SetAutoSkill(bool autoSkill)
	{
		m_AutoSkill = autoSkill;
	}

	public float GameAcceleration()
	{
		return m_Acceleration ? NConstantsCS.GameSetting.Acceleration : NConstantsCS.GameSetting.DefAcceleration;
	}
}
