// Stands in for Cinema Director's Cutscene (with this game's additions ChildCine, SkillIndex,
// realTimeUpdate, spawnRootOut, userDataVec1): the timeline itself. While playing it advances its
// running time on the frame loop (game or unscaled time) x PlaybackSpeed and updates its child
// TrackGroups; at the end it stops (state Stopped, time back to 0) or loops.
using UnityEngine;

namespace CinemaDirector
{
	public class Cutscene : MonoBehaviour
	{
		public enum CutsceneState { Inactive, Playing, Paused, Stopped }

		private float duration = 30f;
		private float playbackSpeed = 1f;
		private bool isLooping;
		private bool isSkippable = true;
		private float runningTime;
		private CutsceneState state = CutsceneState.Inactive;
		private TrackGroup[] m_CachedGroups;

		// This game's additions.
		public bool ChildCine;
		public int SkillIndex;
		public bool realTimeUpdate;
		public bool spawnRootOut;
		public Vector3 userDataVec1;

		public float Duration { get { return duration; } set { duration = value; } }
		public float PlaybackSpeed { get { return playbackSpeed; } set { playbackSpeed = value; } }
		public bool IsLooping { get { return isLooping; } set { isLooping = value; } }
		public bool IsSkippable { get { return isSkippable; } set { isSkippable = value; } }
		public float RunningTime { get { return runningTime; } }
		public CutsceneState State { get { return state; } }
		public bool IsPlaying { get { return state == CutsceneState.Playing; } }

		private TrackGroup[] TrackGroups
		{
			get { return m_CachedGroups ?? GetComponentsInChildren<TrackGroup>(); }
		}

		/// <summary>Looks the track groups up once and keeps them for every later update.</summary>
		public void Optimize()
		{
			m_CachedGroups = GetComponentsInChildren<TrackGroup>();
		}

		/// <summary>Starts from 0 (initializing every group), or resumes a paused cutscene.</summary>
		public void Play()
		{
			if (state == CutsceneState.Playing)
				return;
			if (state != CutsceneState.Paused)
			{
				runningTime = 0f;
				foreach (TrackGroup group in TrackGroups)
					if (group != null)
						group.Initialize();
			}
			state = CutsceneState.Playing;
		}

		/// <summary>Stops every group (ending running actions), puts the time back to 0.</summary>
		public void Stop()
		{
			runningTime = 0f;
			foreach (TrackGroup group in TrackGroups)
				if (group != null)
					group.Stop();
			state = CutsceneState.Stopped;
		}

		/// <summary>Jumps to a time; the tracks fire or undo what lies between, in that direction.</summary>
		public void SetRunningTime(float time)
		{
			foreach (TrackGroup group in TrackGroups)
				if (group != null)
					group.SetRunningTime(time);
			runningTime = time;
		}

		protected void Update()
		{
			if (state != CutsceneState.Playing)
				return;
			float deltaTime = (realTimeUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * playbackSpeed;
			runningTime += deltaTime;
			foreach (TrackGroup group in TrackGroups)
				if (group != null)
					group.UpdateTrackGroup(runningTime, deltaTime);
			if (state == CutsceneState.Playing && runningTime >= duration)
			{
				Stop();
				if (isLooping)
					Play();
			}
		}
	}
}
