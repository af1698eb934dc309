// Stands in for Cinema Director's ActorItemTrack: a TimelineTrack whose actor events and actions act
// on the actor of its group. The group types with an actor (ActorTrackGroup) live in the game's own
// assembly, so the actor is read through the group's public "Actor" property.
using System.Reflection;
using UnityEngine;

namespace CinemaDirector
{
	public class ActorItemTrack : TimelineTrack, IActorTrack
	{
		public Transform Actor
		{
			get
			{
				TrackGroup group = TrackGroup;
				if (group == null)
					return null;
				PropertyInfo property = group.GetType().GetProperty("Actor", typeof(Transform));
				return property != null ? property.GetValue(group) as Transform : null;
			}
		}
	}
}
