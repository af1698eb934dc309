using System;
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///		The attribute using for labeling and controlling <see cref="TrackGroup"/>s.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TrackGroupAttribute : Attribute
	{
		private string label; //The label of this track group
		/// <summary>
		/// With no genres passed, the list stays empty and the group allows no tracks.
		/// </summary>
		private List<TimelineTrackGenre> trackGenres = new List<TimelineTrackGenre>();

		/// <summary>
		/// TrackGroupAttribute constructor
		/// </summary>
		/// <param name="label">Label of the track.</param>
		/// <param name="TrackGenres">Types of tracks this group can manage.</param>
		public TrackGroupAttribute(string label, params TimelineTrackGenre[] TrackGenres)
		{
			this.label = label;

			trackGenres.AddRange(TrackGenres);
		}
		/// <summary>
		/// Lable of the Track Group.
		/// </summary>
		public string Label
		{
			get
			{
				return label;
			}
		}
		/// <summary>
		/// Types of tracks this group can manage.
		/// </summary>
		public TimelineTrackGenre[] AllowedTrackGenres
		{
			get
			{
				// Returns a copy, so callers cannot change the allowed set.
				return trackGenres.ToArray();
			}
		}
	}
}
