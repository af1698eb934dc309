using System;
using System.Collections.Generic;
using UnityEngine;


namespace CinemaDirector
{
	/// <summary>
	///		This Group of <see cref="TimelineTrack"/>s controls multiple actors in a scene such as a lighting settings.
	/// </summary>
	[TrackGroupAttribute("MultiActor Track Group", TimelineTrackGenre.MultiActorTrack)]
	public class MultiActorTrackGroup : TrackGroup
	{
		[SerializeField]
		private List<Transform> actors = new List<Transform>(); //Object controlled by this group

		/// <summary>
		/// The getter returns the live list, so callers that edit it change this group's actors
		/// directly.
		/// </summary>
		public List<Transform> Actors
		{
			get
			{
				return actors;
			}
			set
			{
				actors = value;
			}
		}
	}
}
