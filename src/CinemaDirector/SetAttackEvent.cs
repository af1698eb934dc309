using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// Applies the cutscene's skill to the actor's targets at this event's place (transform) when
    /// fired: the actor's NPlayer receives OnCineSignal_Attack.
    /// </summary>
    [CutsceneItem("Attack", "Set Attack", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.AttackItem })]
    public class SetAttackEvent : CinemaActorEvent
    {
        // 0: every target; n: only the nth target.
        public int m_TargetOrder;
        // Turns the actor to its first target before attacking.
        public bool m_AimRotation;

        public override void Trigger(GameObject actor)
        {
            if (!Application.isPlaying || actor == null)
                return;
            actor.SendMessage("OnCineSignal_Attack", this);
        }

        /// <summary> The object this event hit; a plain attack hits nothing by itself. </summary>
        public virtual GameObject GetCollideObj()
        {
            return null;
        }
    }
}
