/*
 * Runs the items of an attack track against the actor of its ActorTrackGroup. Each update saves
 * the old elapsedTime, lets the base class advance it, and compares the old and new values against
 * each item's times. That comparison tells a forward crossing from a backward scrub or steady
 * play. Instant events are fired or reversed. Timed actions go through trigger, end, reverse and
 * per-frame update handlers. Stop hands every actor event the actor's GameObject, or null when the
 * group has no actor.
 */
using System;
using UnityEngine;
namespace CinemaDirector
{
    [TimelineTrack("Attack Track", TimelineTrackGenre.CharacterTrack, new CutsceneItemGenre[] { CutsceneItemGenre.AttackItem })]
    public class AttackTrack : ActorItemTrack
    {
        public override void UpdateTrack(float time, float deltaTime)
        {
            // A track outside an ActorTrackGroup has no actor, so nothing runs and elapsedTime is
            // not advanced.
            ActorTrackGroup group = TrackGroup as ActorTrackGroup;
            if (group == null)
                return;
            Transform actor = group.Actor;
            // Read before base.UpdateTrack, which moves elapsedTime on; the old value is what lets
            // crossings be detected.
            float pre = elapsedTime;//当前时间
            base.UpdateTrack(time, deltaTime);
            foreach (TimelineItem item in GetTimelineItems())
            {
                //----------------------- actor特有效果【注意顺序】
                // 附加其他效果还可添加item
                // 派生类为CinemaActorEvent分时段
                CinemaActorEvent actorEvent = item as CinemaActorEvent;
                if (actorEvent != null)
                {
                    // Fires when playback crosses Firetime going forward. The pre <= 0 case also
                    // catches an event placed at zero, e.g. Firetime 0, pre 0, elapsedTime 0.1.
                    if (pre < actorEvent.Firetime || pre <= 0f)
                    {
                        if (elapsedTime >= actorEvent.Firetime && actor != null)
                        {
                            actorEvent.Trigger(actor.gameObject);
                        }
                    }
                    // Backward scrub over the event, e.g. Firetime 2, pre 2.5, new elapsedTime 1.
                    if (pre >= actorEvent.Firetime && elapsedTime < actorEvent.Firetime && actor != null)
                    {
                        actorEvent.Reverse(actor.gameObject);
                    }
                }

                // 活动特效
                CinemaActorAction actorAction = item as CinemaActorAction;
                // The cases below are an if/else-if chain, so at most one handler runs per action
                // per frame. Their ranges overlap, so the order decides which one wins.
                if (actorAction != null)
                {
                    // 第一次触发
                    if (pre < actorAction.Firetime && elapsedTime >= actorAction.Firetime && elapsedTime < actorAction.EndTime)
                    {
                        // Forward entry into [Firetime, EndTime), e.g. Firetime 1, EndTime 3, pre
                        // 0.9, elapsedTime 1.2 calls Trigger.
                        if (actor != null)
                        {
                            actorAction.Trigger(actor.gameObject);
                        }
                    }
                    // 完全结束
                    else if (pre <= actorAction.EndTime && elapsedTime > actorAction.EndTime)
                    {
                        // Forward exit past EndTime. A large step from before Firetime to past
                        // EndTime also lands here, so End can run without a Trigger.
                        if (actor != null)
                        {
                            actorAction.End(actor.gameObject);
                        }
                    }
                    // 倒序
                    else if (pre >= actorAction.Firetime && pre < actorAction.EndTime && elapsedTime < actorAction.Firetime)
                    {
                        // Scrubbed backward from inside the window to before Firetime.
                        if (actor != null)
                        {
                            actorAction.ReverseTrigger(actor.gameObject);
                        }
                    }
                    // 非第一次结束
                    else if (pre > actorAction.EndTime && elapsedTime > actorAction.Firetime && elapsedTime <= actorAction.EndTime)
                    {
                        // Scrubbed back into the window from after EndTime, e.g. pre 4,
                        // elapsedTime 2 for a 1–3 window.
                        if (actor != null)
                        {
                            actorAction.ReverseEnd(actor.gameObject);
                        }
                    }                        
                    // 持续
                    else if (elapsedTime > actorAction.Firetime && elapsedTime <= actorAction.EndTime)
                    {
                        if (actor != null)
                        {
                            // Measured from Firetime using the incoming time, e.g. time 2.5 and
                            // Firetime 1 give 1.5.
                            float activeTime = time - actorAction.Firetime;
                            actorAction.UpdateTime(actor.gameObject, activeTime, deltaTime);
                        }
                    }
                } // cinemaAction.
            } // for
        }
        public override void Stop()
        {
            ActorTrackGroup group = TrackGroup as ActorTrackGroup;
            if (group == null)
                return;
            GameObject trackGroupObj = null;
            if (group.Actor != null)
            {
                trackGroupObj = group.Actor.gameObject;
            }
            // Only CinemaActorEvent items are reset here; actions get no Stop call.
            foreach (TimelineItem item in GetTimelineItems())
            {
                CinemaActorEvent actorEvent = item as CinemaActorEvent;
                if (actorEvent != null)
                {
                    actorEvent.Stop(trackGroupObj);
                }
            }
        }
    }
}
