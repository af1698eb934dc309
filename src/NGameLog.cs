using UnityEngine;

/// <summary>
/// One line of the in-game battle log; NGameManager.AddGameLog writes m_txLog. The line removes
/// itself after m_LifeTime seconds.
/// </summary>
public class NGameLog : NGuiBase
{
	public UILabel m_txLog;
	public float m_LifeTime = 3f;

	protected override void Start()
	{
		base.Start();
		Destroy(gameObject, m_LifeTime);
	}
}
