// Stands in for Cinema Director's TimelineAction: a TimelineItem that lasts from its fire time for
// its duration.

namespace CinemaDirector
{
	public abstract class TimelineAction : TimelineItem
	{
		protected float duration;

		public float Duration { get { return duration; } set { duration = value; } }
		public float EndTime { get { return firetime + duration; } }
	}
}
