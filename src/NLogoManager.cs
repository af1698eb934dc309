/*
 * Plays the intro movie full screen, the silent file when music is muted, then after m_WaitTime
 * seconds sets the session's target stage to Patch and loads it.
 */
using UnityEngine;

public class NLogoManager : NManagerBase
{
	public UIScrollView m_ScrollView;
	public UIGrid m_Grid;
	public float m_WaitTime;

	protected override void Start()
	{
		base.Start();

		if (NConfigManager.MuteMusic)
		{
			Handheld.PlayFullScreenMovie("433_ci_landscape_nosound.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
		}
		else
		{
			Handheld.PlayFullScreenMovie("433_ci_landscape.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
		}

		StartCoroutine(ChangeToTitleSecCo(m_WaitTime));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public System.Collections.IEnumerator ChangeToTitleSecCo(float waitTime)
	{
		// A wait of zero or less switches straight away, without yielding.
		if (waitTime > 0.0f)
			yield return new WaitForSeconds(waitTime);

		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Patch;

		LoadToSceneStage();
	}
}
