using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// Darkens the scene for Duration seconds when fired (OnCineSignal_FadeScene on the actor's
    /// NPlayer): fade in over m_FadeInRatio of it, fade out over m_FadeOutRatio, down to
    /// m_LightFactor. Only an actor of m_TeamFlag reacts (Max: any); m_ExceptTarget keeps the
    /// actor's targets lit.
    /// </summary>
    [CutsceneItem("Fade", "Set Fade", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.AttackItem })]
    public class SetFadeEvent : CinemaActorEvent
    {
        public float Duration = 1.0f;
        public float m_FadeInRatio = 0.1f;
        public float m_FadeOutRatio = 0.1f;
        public float m_LightFactor = 0.3f;
        public NTeamFlag m_TeamFlag = NTeamFlag.Max;
        public bool m_ExceptTarget;

        public override void Trigger(GameObject actor)
        {
            if (!Application.isPlaying || actor == null)
                return;
            actor.SendMessage("OnCineSignal_FadeScene", this);
        }
    }
}
