// Stands in for Cinema Director's CinemaActorAction: an action on an actor, started, updated and
// ended by its track; going backwards, ReverseTrigger undoes the start and ReverseEnd re-enters.
using UnityEngine;

namespace CinemaDirector
{
	public abstract class CinemaActorAction : TimelineAction
	{
		public virtual void Trigger(GameObject Actor)
		{
		}

		public virtual void UpdateTime(GameObject Actor, float time, float deltaTime)
		{
		}

		public virtual void End(GameObject Actor)
		{
		}

		public virtual void ReverseTrigger(GameObject Actor)
		{
			End(Actor);
		}

		public virtual void ReverseEnd(GameObject Actor)
		{
			Trigger(Actor);
		}
	}
}
