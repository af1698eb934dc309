/*
 * In play mode, sends the message "OnCineSignal_UnBuff" to the actor, with this event as its
 * argument, so components on the actor can respond. In edit mode, or without an actor, nothing is
 * sent. GetCollideObj returns null here and is virtual, so subclasses can supply an object.
 */
using UnityEngine;
namespace CinemaDirector
{
    [CutsceneItem("UnBuff", "Set UnBuff",
    new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.AttackItem })]
    public class SetUnBuffEvent : CinemaActorEvent
    {
        public int m_TargetOrder;
        public override void Trigger(GameObject actor)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            string msgName = "OnCineSignal_UnBuff";
            if (actor != null)
            {
                actor.SendMessage(msgName, this);
            }
        }
        public virtual GameObject GetCollideObj()
        {
            return null;
        }
    }
}
