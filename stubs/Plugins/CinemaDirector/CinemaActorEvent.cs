// Stands in for Cinema Director's CinemaActorEvent: a one-shot event on an actor, fired when the
// track passes its fire time, reversed when the track goes back before it, told when the cutscene stops.
using UnityEngine;

namespace CinemaDirector
{
	public abstract class CinemaActorEvent : TimelineItem
	{
		public virtual void Trigger(GameObject actor)
		{
		}

		public virtual void Reverse(GameObject actor)
		{
		}

		public virtual void Stop(GameObject actor)
		{
		}
	}
}
