// Stands in for Cinema Director's RevertMode, TimelineTrackGenre and CutsceneItemGenre enums (the
// last with this game's own item genres): labels that tag tracks and items.
namespace CinemaDirector
{
	public enum RevertMode
	{
		Revert,
		Finalize
	}

	public enum TimelineTrackGenre
	{
		GlobalTrack,
		ActorTrack,
		MultiActorTrack,
		CharacterTrack
	}

	public enum CutsceneItemGenre
	{
		ActorItem,
		CameraShot,
		MultiActorCurveClipItem,
		TransformItem,
		// This game's own item genres.
		AttackItem,
		CamPathItem,
		CameraItem,
		CollisionItem,
		ColorItem,
		FocusItem,
		FogItem,
		FovItem,
		SpawnItem,
		TimeScaleCurveItem
	}
}
