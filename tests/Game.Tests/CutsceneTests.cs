using System.Collections.Generic;
using CinemaDirector;
using UnityEngine;
using Xunit;

// Cinematic cutscenes. A Cutscene built from the game's CinemaDirector groups, tracks and items
// plays on the frame loop: an actor event signals the group's actor once when its time passes, and a
// time-scale clip slows the game while it runs and restores the speed when it ends.
public class CutsceneTests
{
	static T Child<T>(Component parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	static CinemaTimeScale Clip(Component track, string name, float fire, float duration, float scale)
	{
		CinemaTimeScale clip = Child<CinemaTimeScale>(track, name);
		clip.Firetime = fire;
		clip.Duration = duration;
		clip.m_TimeScale = scale;
		clip.m_StartInterpolateTime = 0f;
		clip.m_EndInterpolateTime = 0f;
		return clip;
	}

	class Hero : MonoBehaviour
	{
		public List<int> UnBuffs = new List<int>();
		void OnCineSignal_UnBuff(SetUnBuffEvent e) { UnBuffs.Add(e.m_TargetOrder); }
	}

	[Fact]
	public void CutsceneSignalsItsActorAndTheTimeScaleClipSlowsThenRestoresTheGame()
	{
		Frames.Reset();
		Cutscene cutscene = Frames.Spawn<Cutscene>();
		cutscene.Duration = 2f;
		cutscene.PlaybackSpeed = 4f;

		ActorTrackGroup actorGroup = Child<ActorTrackGroup>(cutscene, "Actor");
		Hero hero = new GameObject("hero").AddComponent<Hero>();
		actorGroup.Actor = hero.transform;
		TransformTrack track = Child<TransformTrack>(actorGroup, "Track");
		SetUnBuffEvent unbuff = Child<SetUnBuffEvent>(track, "unbuff");
		unbuff.Firetime = 0.25f;
		unbuff.m_TargetOrder = 3;
		Clip(track, "slow", 0.5f, 0.5f, 0.5f);

		cutscene.Play();
		Frames.RunUntil(() => Time.timeScale < 1f || !cutscene.IsPlaying);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.InRange(cutscene.RunningTime, 0.5f, 1f);
		Frames.RunUntil(() => cutscene.State == Cutscene.CutsceneState.Stopped);

		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new[] { 3 }, hero.UnBuffs);
		Assert.Equal("/hero", actorGroup.Actor_path);
	}
}
