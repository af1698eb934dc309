using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	/// Track group for the character a skill cutscene plays on; the game sets its Actor.
	/// </summary>
	[TrackGroupAttribute("Character Track Group", TimelineTrackGenre.CharacterTrack)]
	public class CharacterTrackGroup : ActorTrackGroup
	{
	}
}
