using System;
using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///		<see cref="TimelineItem"/> holding camera focus settings for an actor.
	/// </summary>
	[CutsceneItemAttribute("CinemaFocus", "Cinema Focus", CutsceneItemGenre.FocusItem)]
	public class CinemaFocus : CinemaActorAction
	{
        public float m_FocusDist = 13f;
	    /// <summary>
	    /// Range only limits the inspector slider. Values set from code are not clamped.
	    /// </summary>
	    [Range(0.0f, 0.5f)]
        public float m_FollowRatio = 0.2f;

        public bool m_UseHitPosition = true;
	    public NTeamFlag m_TeamFlag = NTeamFlag.User;

		/// <summary>
		/// Triggers the <see cref="TimelineItem"/>.
		/// </summary>
		public override void Trigger(GameObject Actor)
		{
		}

		/// <summary>
		/// Ends the <see cref="TimelineItem"/>
		/// </summary>
        public override void End(GameObject Actor)
		{
		}
	}
}
