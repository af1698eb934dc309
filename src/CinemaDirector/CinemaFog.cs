using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///		<see cref="TimelineItem"/> that sets the fog start and end distances,
	/// optionally restoring the previous values when it ends.
	/// </summary>
	[CutsceneItemAttribute("CinemaFog", "Cinema Fog", CutsceneItemGenre.FogItem)]
	public class CinemaFog : TimelineAction
	{
		public float  m_FogStart;
		public float m_FogEnd;
        public bool m_Recover;

	    private float m_PreFogStart;
        private float m_PreFogEnd;

        /// <summary>
		/// Triggers the <see cref="TimelineItem"/>.
		/// </summary>
		public void Trigger()
		{
	        // The current distances are saved before they are overwritten, so End can put them
	        // back.
	        m_PreFogStart = RenderSettings.fogStartDistance;
            m_PreFogEnd = RenderSettings.fogEndDistance;
            
            RenderSettings.fogStartDistance = m_FogStart;
		    RenderSettings.fogEndDistance = m_FogEnd;
		}

		/// <summary>
		/// Update the <see cref="TimelineItem"/> by the time specified and delta time.
		/// </summary>
		/// <param name="time">New time.</param>
		/// <param name="deltaTime">Time that has elapsed since last update.</param>
		public void UpdateTime(float time, float deltaTime)
		{
		}

		/// <summary>
		/// Ends the <see cref="TimelineItem"/>
		/// </summary>
		public void End()
		{
            // Without m_Recover, the fog keeps this item's distances after it ends.
            if (m_Recover)
            {
                RenderSettings.fogStartDistance = m_PreFogStart;
                RenderSettings.fogEndDistance = m_PreFogEnd;  
            }
		}
	}
}
