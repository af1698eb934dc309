/*
 * Plays SetColorEvent items on actor or character tracks without needing an actor. Each update
 * stores the incoming time as elapsedTime itself. The previous value decides when each event is
 * triggered, updated while inside its duration, and ended once its end is passed going forward.
 */
using UnityEngine;
namespace CinemaDirector
{
    [TimelineTrack("Color Track", new TimelineTrackGenre[] { TimelineTrackGenre.ActorTrack, TimelineTrackGenre.CharacterTrack }, new CutsceneItemGenre[] { CutsceneItemGenre.ColorItem })]
    public class ColorTrack : ActorItemTrack
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        public override void UpdateTrack(float time, float deltaTime)
        {
            float pre = elapsedTime;//开始时间
            // Set directly here instead of through base.UpdateTrack, so the old value is kept in
            // pre for comparison.
            elapsedTime = time;
            foreach (TimelineItem item in GetTimelineItems())
            {
                SetColorEvent setColorEvent = item as SetColorEvent;
                if (setColorEvent != null)
                {
                    if (pre < setColorEvent.Firetime || pre <= 0f)
                    {
                        if (elapsedTime >= setColorEvent.Firetime)
                        {
                            setColorEvent.Trigger();
                        }
                    }
                    // The check is strictly after Firetime, so the frame that lands exactly on
                    // Firetime triggers without an update. E.g. Firetime 1, Duration 2 updates for
                    // times in (1, 3].
                    if (elapsedTime > setColorEvent.Firetime && elapsedTime <= setColorEvent.Firetime + setColorEvent.Duration)
                    {
                        float itemTime = time - setColorEvent.Firetime;
                        setColorEvent.UpdateTime(itemTime, deltaTime);
                    }
                    // End also fires when one step jumps from before Firetime to past the end.
                    if (pre <= setColorEvent.Firetime + setColorEvent.Duration && elapsedTime > setColorEvent.Firetime + setColorEvent.Duration)
                    {
                        setColorEvent.End();
                    }
                }
            }
        }
    }
}
