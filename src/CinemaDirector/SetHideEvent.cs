using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// Hides or shows the players and the stage props when fired (OnSignal_ShowFlag on the actor's
    /// NPlayer); going back before it, or stopping the cutscene, shows them again
    /// (OnSignal_UndoShowFlag).
    /// </summary>
    [CutsceneItem("Hide", "Set Hide", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.AttackItem })]
    public class SetHideEvent : CinemaActorEvent
    {
        public enum ShowFlag
        {
            UnHideAll,
            HideUnUsed,
            HideAll,
            HideAllWithOutSelf,
            HideSelf,
            UnHideSelf,
        }

        public ShowFlag m_ShowFlag = ShowFlag.HideUnUsed;
        // Applies to the player models / to the stage props.
        public bool m_ApplyPlayer = true;
        public bool m_ApplyStatic = true;

        private bool m_Trigger;

        public override void Trigger(GameObject actor)
        {
            if (!Application.isPlaying || actor == null)
                return;
            m_Trigger = true;
            actor.SendMessage("OnSignal_ShowFlag", this);
        }

        public override void Reverse(GameObject actor)
        {
            Undo(actor);
        }

        public override void Stop(GameObject actor)
        {
            Undo(actor);
        }

        private void Undo(GameObject actor)
        {
            if (!m_Trigger || actor == null)
                return;
            m_Trigger = false;
            actor.SendMessage("OnSignal_UndoShowFlag", this);
        }
    }
}
