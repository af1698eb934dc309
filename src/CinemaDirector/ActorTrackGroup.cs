using System;
using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///		This Group of <see cref="TimelineTrack"/>s controls actos in a scene such as a character model or a camera.
	/// </summary>
	[TrackGroupAttribute("Actor Track Group", TimelineTrackGenre.ActorTrack)]
	public class ActorTrackGroup : TrackGroup
	{
		[SerializeField]
		private Transform actor; //Object controlled by this group
		[SerializeField]
		private string actor_path; //Hierarchy path of the object controlled by this group
		//Did we initialize actor?
		private	bool initialize = false;

		/// <summary>
		/// Object this group controls.
		/// </summary>
		public Transform Actor
		{
			get
			{
				return actor;
			}
			set
			{
				actor = value;
			}
		}

		public string Actor_path
		{
			get
			{
				return actor_path;
			}
			set
			{
				actor_path = value;
			}
		}

		/// <summary>
		/// Builds a rooted path from the top of the hierarchy, e.g. an object "Camera" under "Rig"
		/// gives "/Rig/Camera".
		/// </summary>
		public static string GetFullHierarchyPath(Transform transform)
		{
			string path = "/" + transform.name;
			while (transform.parent != null)
			{
				transform = transform.parent;
				path = "/" + transform.name + path;
			}
			return path;
		}

		/// <summary>
		/// Initializes the <see cref="TrackGroup"/>.
		/// </summary>
		public override void Initialize()
		{
			initialize = true;

			// The stored path is used only when there is no direct reference. GameObject.Find
			// returns only active objects, so an inactive actor leaves actor null.
			if (actor == null && string.IsNullOrEmpty(actor_path) == false)
			{
				GameObject go = GameObject.Find(actor_path);
				if (go)
				{
					actor = go.transform;
				}
			}
			// The path is filled in only when it is empty. An existing path is never overwritten,
			// even if the actor has since moved in the hierarchy.
			if (actor != null && string.IsNullOrEmpty(actor_path))
			{
				string path = GetFullHierarchyPath(actor);
				if (path != actor_path)
				{
					actor_path = path; //Cache
				}
			}

			base.Initialize();
		}

		/// <summary>
		/// Cutscene has stopped
		/// </summary>
		public override void Stop()
		{
			// Stop can arrive before Initialize. Initializing first resolves the actor before the
			// child tracks stop.
			if (initialize == false)
			{
				Initialize();
			}
			base.Stop();
		}
	}
}
