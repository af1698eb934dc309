using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// Adds the self buff of the cutscene's skill when fired: the actor's NPlayer receives
    /// OnCineSignal_Buff.
    /// </summary>
    [CutsceneItem("Buff", "Set Buff", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.AttackItem })]
    public class SetBuffEvent : CinemaActorEvent
    {
        public override void Trigger(GameObject actor)
        {
            if (!Application.isPlaying || actor == null)
                return;
            actor.SendMessage("OnCineSignal_Buff", this);
        }
    }
}
