// Stands in for Cinema Director's IActorTrack: a track that acts on one actor.
using UnityEngine;

namespace CinemaDirector
{
	public interface IActorTrack
	{
		Transform Actor { get; }
	}
}
