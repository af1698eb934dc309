// Stands in for Cinema Director's TimelineTrackAttribute: labels a track class with its name, the
// track genres it belongs to and the item genres it holds.
using System;

namespace CinemaDirector
{
	[AttributeUsage(AttributeTargets.Class)]
	public class TimelineTrackAttribute : Attribute
	{
		public string Label { get; }
		public TimelineTrackGenre[] TrackGenres { get; }
		public CutsceneItemGenre[] AllowedItemGenres { get; }

		public TimelineTrackAttribute(string label, TimelineTrackGenre trackGenre, params CutsceneItemGenre[] allowedItemGenres)
			: this(label, new[] { trackGenre }, allowedItemGenres)
		{
		}

		public TimelineTrackAttribute(string label, TimelineTrackGenre[] trackGenres, params CutsceneItemGenre[] allowedItemGenres)
		{
			Label = label;
			TrackGenres = trackGenres;
			AllowedItemGenres = allowedItemGenres;
		}
	}
}
