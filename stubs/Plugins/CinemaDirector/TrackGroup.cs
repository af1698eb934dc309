// Stands in for Cinema Director's TrackGroup: a child of a Cutscene holding TimelineTracks; passes
// initialize, update, stop and jumps on to each of its tracks.
using UnityEngine;

namespace CinemaDirector
{
	public abstract class TrackGroup : MonoBehaviour
	{
		public Cutscene Cutscene
		{
			get { return transform.parent != null ? transform.parent.GetComponent<Cutscene>() : null; }
		}

		public TimelineTrack[] GetTracks()
		{
			return GetComponentsInChildren<TimelineTrack>();
		}

		public virtual void Initialize()
		{
			foreach (TimelineTrack track in GetTracks())
				track.Initialize();
		}

		public virtual void UpdateTrackGroup(float time, float deltaTime)
		{
			foreach (TimelineTrack track in GetTracks())
				track.UpdateTrack(time, deltaTime);
		}

		public virtual void SetRunningTime(float time)
		{
			foreach (TimelineTrack track in GetTracks())
				track.SetTime(time);
		}

		public virtual void Stop()
		{
			foreach (TimelineTrack track in GetTracks())
				track.Stop();
		}
	}
}
