using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///		<see cref="TimelineItem"/> that moves the track's actor along a camera path
	/// over the duration of the item.
	/// </summary>
	[CutsceneItemAttribute("CinemaCamPath", "Cinema CamPath", CutsceneItemGenre.CamPathItem)]
	public class CinemaCamPath : TimelineAction
	{
	    private CameraPath m_CameraPath;
	    private CameraPathAnimator m_CameraPathAnimator;

	    /// <summary>
		/// Triggers the <see cref="TimelineItem"/>.
		/// </summary>
		public void Trigger()
		{
		    // Nothing is set up unless the item sits on a CamPathTrack with a CamPath object.
		    // UpdateTime then uses whatever an earlier trigger left, or does nothing.
		    var track = TimelineTrack as CamPathTrack;
		    if (track == null) return;

		    var actor = track.CamPath;
		    if (actor == null) return;

		    m_CameraPath = actor.GetComponent<CameraPath>();
		    m_CameraPathAnimator = actor.GetComponent<CameraPathAnimator>();

            if (m_CameraPathAnimator != null)
            {
                m_CameraPathAnimator.animationObject = track.Actor;
            }
		}

		/// <summary>
		/// Update the <see cref="TimelineItem"/> by the time specified and delta time.
		/// </summary>
		/// <param name="time">New time.</param>
		/// <param name="deltaTime">Time that has elapsed since last update.</param>
		public void UpdateTime(float time, float deltaTime)
		{
            if (m_CameraPath == null || m_CameraPathAnimator == null) return;

		    // Converts item time to the animator's normalized position, e.g. time 2 with
		    // animationTime 8 seeks to 0.25.
		    m_CameraPathAnimator.Seek(time/m_CameraPathAnimator.animationTime);
		}

		/// <summary>
		/// Ends the <see cref="TimelineItem"/>
		/// </summary>
		public void End()
		{
		}
	}
}
