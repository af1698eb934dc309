using System;
using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///		<see cref="TimelineItem"/> for adjusting the current playback speed.  This item only controls 
	/// the current <see cref="UnityEngine.Time.timeScale"/>.  The playback speed of the <see cref="Cutscene"/>
	/// is calculated separately using the Cutscene's duration and current Game Time.  The playback speed
	/// affect many <see cref="TimelineItem"/>s.
	/// </summary>
	[Serializable]
	[CutsceneItemAttribute("TimeScale Clip", "TimeScale Curve Clip", CutsceneItemGenre.TimeScaleCurveItem)]
	public class CinemaTimeScale : CinemaGlobalAction
	{
        public	float	m_TimeScale = 1.0f;
        public float    m_StartInterpolateTime =0.1f;
        public float m_EndInterpolateTime =0.1f;
    
        private float m_PreTimeScale;

        [SerializeField]
        private RevertMode editorRevertMode = RevertMode.Revert;
        [SerializeField]
        private RevertMode runtimeRevertMode = RevertMode.Revert;
        public RevertMode EditorRevertMode
        {
            get
            {
                return editorRevertMode;
            }
            set
            {
                editorRevertMode = value;
            }
        }
        public RevertMode RuntimeRevertMode
        {
            get
            {
                return runtimeRevertMode;
            }
            set
            {
                runtimeRevertMode = value;
            }
        }

        /// <summary>
		/// Initializes the <see cref="TimelineItem"/>.
		/// </summary>
		public override void Initialize()
		{
		}

		/// <summary>
		/// Triggers the <see cref="TimelineItem"/>
		/// </summary>
		public override void Trigger()
		{
            // Only captures the speed. The scale changes in UpdateTime, so a trigger with no
            // update leaves the speed unchanged.
            m_PreTimeScale = Time.timeScale;
		}

		/// <summary>
		/// Updates the <see cref="TimelineItem"/> by the time specified.
		/// </summary>
		/// <param name="time">New time.</param>
		/// <param name="deltaTime">Time that has elapsed since last update.</param>
		public override void UpdateTime(float time, float deltaTime)
		{
			// With zero duration the speed is never changed, but End still restores
			// m_PreTimeScale.
			if (duration > 0)
            {
                // The target is relative to the speed at trigger time, e.g. a speed of 1 with
                // m_TimeScale 0.5 gives 0.5.
                float newTimeScale = m_PreTimeScale * m_TimeScale;

                // Ramps in from the old speed. With the example above, time 0.05 of 0.1 gives
                // 0.75. When the item is shorter than both ramps, the ramp-in wins.
                if (time < m_StartInterpolateTime)
                {
                    float decreaseRatio = time / m_StartInterpolateTime;

                    // The result is clamped between NConstantsCS.GameSetting.MonopolyTimeScale and
                    // 10. A very small m_TimeScale cannot push the speed below that floor.
                    Time.timeScale = Mathf.Clamp((newTimeScale - m_PreTimeScale) * decreaseRatio + m_PreTimeScale,
                        NConstantsCS.GameSetting.MonopolyTimeScale, 10f);
                }
                else if (time > duration - m_EndInterpolateTime)
                {
                    // Ramps back out over the last m_EndInterpolateTime. With duration 2 and a
                    // ramp of 0.1, time 1.95 gives ratio 0.5.
                    float incresaseRatio = (time - (duration - m_EndInterpolateTime)) / m_EndInterpolateTime;

                    Time.timeScale = Mathf.Clamp((m_PreTimeScale - newTimeScale) * incresaseRatio + newTimeScale,
                        NConstantsCS.GameSetting.MonopolyTimeScale, 10f);
                }
                else
                {
                    Time.timeScale = Mathf.Clamp(newTimeScale,
                        NConstantsCS.GameSetting.MonopolyTimeScale, 10f);
                }
            }
		}

		/// <summary>
		/// Ends the <see cref="TimelineItem"/>
		/// </summary>
		public override void End()
		{
            // Restores the saved speed exactly, without the clamp.
            Time.timeScale = m_PreTimeScale;
		}
	}
}
