using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///		<see cref="TimelineItem"/> that blends a camera's field of view from one value
	/// to another over the duration of the item.
	/// </summary>
	[CutsceneItemAttribute("CinemaFov", "Cinema Fov", CutsceneItemGenre.FovItem)]
	public class CinemaFov : TimelineAction
	{
        public float m_FromFov = 45;
        public float m_ToFov = 60;

        public bool m_Recover;

        private float m_PreFov;
        private Camera m_Camera;
        /// <summary>
		/// Triggers the <see cref="TimelineItem"/>.
		/// </summary>
		public void Trigger()
		{
		    var track = TimelineTrack as FovTrack;
		    // With no FovTrack actor, m_Camera is left as it was. An actor without a Camera leaves
		    // it null, so the item has no effect.
		    if (track == null || track.Actor == null) return;

            m_Camera = track.Actor.GetComponent<Camera>();
            if (m_Camera != null)
            {
                m_PreFov = m_Camera.fov;
                m_Camera.fov = m_FromFov;
            }
		}

		/// <summary>
		/// Update the <see cref="TimelineItem"/> by the time specified and delta time.
		/// </summary>
		/// <param name="time">New time.</param>
		/// <param name="deltaTime">Time that has elapsed since last update.</param>
		public void UpdateTime(float time, float deltaTime)
		{
            // The Duration check guards the division below.
            if (m_Camera == null || Duration <= 0) return;

		    // The blend is linear and not clamped. From 45 to 60 over Duration 4, time 1 gives
		    // 0.25 and fov 48.75. Times outside 0..Duration go past the endpoints.
		    var percent = time/Duration;
		    m_Camera.fov = m_FromFov*(1.0f - percent) + m_ToFov*percent;
		}

		/// <summary>
		/// Ends the <see cref="TimelineItem"/>
		/// </summary>
		public void End()
		{
            // End snaps to m_ToFov or restores the saved value, so the final fov does not depend
            // on the last sampled time.
            if (m_Camera != null)
            {
                if (m_Recover)
                {
                    m_Camera.fov = m_PreFov;
                }
                else
                {
                    m_Camera.fov = m_ToFov;
                }
            }
        }
	}
}
