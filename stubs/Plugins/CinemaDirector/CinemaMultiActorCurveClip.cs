// Stands in for Cinema Director's CinemaMultiActorCurveClip: a clip of property curves over several
// actors, sampled by MultiCurveTrack. Its curves come only from editor-authored prefab data, which
// no code here can build, so a clip has nothing to sample or revert.
namespace CinemaDirector
{
	public class CinemaMultiActorCurveClip : TimelineAction
	{
		public virtual void SampleTime(float time)
		{
		}

		public virtual void Revert()
		{
		}
	}
}
