using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// Blends the rim colour of the ColorTrack's actor (an NPlayer) from m_FromColor to m_ToColor
    /// over the duration; at the end keeps m_ToColor, or restores the backed-up colours when
    /// m_Recover is set.
    /// </summary>
    [CutsceneItem("Color", "Set Color", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.ColorItem })]
    public class SetColorEvent : TimelineAction
    {
        public Color m_FromColor = Color.white;
        public Color m_ToColor = Color.white;
        public bool m_IncludeAlpha;
        public bool m_Recover = true;

        private NPlayer m_Player;

        public void Trigger()
        {
            ColorTrack track = TimelineTrack as ColorTrack;
            m_Player = (track != null && track.Actor != null) ? track.Actor.GetComponent<NPlayer>() : null;
            if (m_Player != null)
            {
                m_Player.SetRimColor(m_FromColor, m_IncludeAlpha);
            }
        }

        public void UpdateTime(float time, float deltaTime)
        {
            if (m_Player == null || Duration <= 0)
                return;
            m_Player.SetRimColor(Color.Lerp(m_FromColor, m_ToColor, time / Duration), m_IncludeAlpha);
        }

        public void End()
        {
            if (m_Player == null)
                return;
            if (m_Recover)
                m_Player.RecoverColor();
            else
                m_Player.SetRimColor(m_ToColor, m_IncludeAlpha);
        }
    }
}
