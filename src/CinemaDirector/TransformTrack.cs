using UnityEngine;


namespace CinemaDirector
{
	/// <summary>
	///		Timeline track that moves, scales, or rotates an actor in the scene 
	/// to the absolute value of the key it's currently on.
	/// </summary>
	[TimelineTrackAttribute("Transform Track", TimelineTrackGenre.CharacterTrack, CutsceneItemGenre.TransformItem)]
	public class TransformTrack : ActorItemTrack
	{
	}
}
