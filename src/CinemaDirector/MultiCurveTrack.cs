using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    ///     <see cref="TimelineTrack"/> that contains a set of <see cref="CurveControl"/> timeline items.
    /// </summary>
    [TimelineTrackAttribute("Curve Track", TimelineTrackGenre.MultiActorTrack, CutsceneItemGenre.MultiActorCurveClipItem)]
    public class MultiCurveTrack : TimelineTrack, IActorTrack
    {
        /// <summary>
        ///     Gets the list of  <see cref="CurveControl"/> timeline items.
        /// </summary>
        public override TimelineItem[] TimelineItems
        {
            // Unity's GetComponentsInChildren skips components on inactive objects, so clips under
            // a disabled child are never initialized, sampled or reverted. Every result is a
            // CinemaMultiActorCurveClip, so the casts below never give null.
            get { return GetComponentsInChildren<CinemaMultiActorCurveClip>(); }
        }
        /// <summary>
        ///     Initializes the <see cref="TimelineTrack"/>.
        /// </summary>
        public override void Initialize()
        {
            var curveItems = TimelineItems;

            for (int i = 0; i < curveItems.Length; i++)
            {
                CinemaMultiActorCurveClip CurveClip = curveItems[i] as CinemaMultiActorCurveClip;
                CurveClip.Initialize();
            }
        }
        /// <summary>
        ///     Updates the <see cref="TimelineTrack"/> by the time specified.
        /// </summary>
        /// <param name="time"> New time. </param>
        /// <param name="deltaTime"> Time that has elapsed since last update. </param>
        public override void UpdateTrack(float time, float deltaTime)
        {
            elapsedTime = time;

            var curveItems = TimelineItems;

            // Every clip gets the same track time on every update, not only clips whose range
            // contains it.
            for (int i = 0; i < curveItems.Length; i++)
            {
                CinemaMultiActorCurveClip CurveClip = curveItems[i] as CinemaMultiActorCurveClip;
                CurveClip.SampleTime(time);
            }
        }

        /// <summary>
        /// Cutscene has stopped
        /// </summary>
        public override void Stop()
        {
            var curveItems = TimelineItems;
            for (int i = 0; i < curveItems.Length; i++)
            {
                CinemaMultiActorCurveClip CurveClip = curveItems[i] as CinemaMultiActorCurveClip;
                // Stop reverts every clip, including ones the playhead never reached.
                CurveClip.Revert();
            }
        }

        public Transform Actor
        {
            get
            {
                // The track must sit directly under an ActorTrackGroup. Under any other parent,
                // Actor is null.
                var actorTrackGroup = transform.parent.GetComponent<ActorTrackGroup>();
                if (actorTrackGroup == null) return null;

                return actorTrackGroup.Actor;
            }
        }
    }
}
