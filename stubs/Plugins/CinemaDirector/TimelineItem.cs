// Stands in for Cinema Director's TimelineItem: an item under a TimelineTrack, placed at a fire time.
using UnityEngine;

namespace CinemaDirector
{
	public abstract class TimelineItem : MonoBehaviour
	{
		protected float firetime;

		public float Firetime { get { return firetime; } set { firetime = value; } }

		public TimelineTrack TimelineTrack
		{
			get { return transform.parent != null ? transform.parent.GetComponent<TimelineTrack>() : null; }
		}

		public Cutscene Cutscene
		{
			get { TimelineTrack track = TimelineTrack; return track != null ? track.Cutscene : null; }
		}

		public virtual void Initialize()
		{
		}
	}
}
