// Stands in for Cinema Director's CinemaGlobalAction: a cutscene-wide action (no actor), started,
// updated and ended by its track; going backwards, ReverseTrigger undoes the start and ReverseEnd
// re-enters.
namespace CinemaDirector
{
	public abstract class CinemaGlobalAction : TimelineAction
	{
		public virtual void Trigger()
		{
		}

		public virtual void UpdateTime(float time, float deltaTime)
		{
		}

		public virtual void End()
		{
		}

		public virtual void ReverseTrigger()
		{
			End();
		}

		public virtual void ReverseEnd()
		{
			Trigger();
		}
	}
}
