using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	/// Group of Track's that handle cutscene wide actions.
	/// </summary>
	[TrackGroupAttribute("Director Group", TimelineTrackGenre.GlobalTrack)]
	public sealed class DirectorGroup : TrackGroup
	{
	}
}
