using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// Drives the CinemaFov items on the camera actor of its group: trigger at the fire time,
    /// update over the duration, end after it.
    /// </summary>
    [TimelineTrack("Fov Track", new TimelineTrackGenre[] { TimelineTrackGenre.ActorTrack }, new CutsceneItemGenre[] { CutsceneItemGenre.FovItem })]
    public class FovTrack : ActorItemTrack
    {
        public override void UpdateTrack(float time, float deltaTime)
        {
            float pre = elapsedTime;
            elapsedTime = time;
            foreach (TimelineItem item in GetTimelineItems())
            {
                CinemaFov fov = item as CinemaFov;
                if (fov == null)
                    continue;
                if ((pre < fov.Firetime || pre <= 0f) && elapsedTime >= fov.Firetime)
                {
                    fov.Trigger();
                }
                if (elapsedTime > fov.Firetime && elapsedTime <= fov.Firetime + fov.Duration)
                {
                    fov.UpdateTime(time - fov.Firetime, deltaTime);
                }
                if (pre <= fov.Firetime + fov.Duration && elapsedTime > fov.Firetime + fov.Duration)
                {
                    fov.End();
                }
            }
        }
    }
}
