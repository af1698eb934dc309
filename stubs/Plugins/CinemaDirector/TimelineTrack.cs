// Stands in for Cinema Director's TimelineTrack: a child of a TrackGroup holding TimelineItems.
// Moving the track's time from one point to another fires each event whose fire time is crossed
// (Trigger forward, Reverse backward) and starts, updates and ends each action over its span, in
// time order. An event fires once the time is past its fire time; an action runs while the time is
// past its start and not past its end. A track class that overrides UpdateTrack handles its items
// itself, so calling this base then only advances the time.
using System;
using UnityEngine;

namespace CinemaDirector
{
	public abstract class TimelineTrack : MonoBehaviour
	{
		protected float elapsedTime;

		public TrackGroup TrackGroup
		{
			get { return transform.parent != null ? transform.parent.GetComponent<TrackGroup>() : null; }
		}

		public Cutscene Cutscene
		{
			get { TrackGroup group = TrackGroup; return group != null ? group.Cutscene : null; }
		}

		/// <summary>The items under this track, sorted by fire time (ties keep their order).</summary>
		public virtual TimelineItem[] TimelineItems
		{
			get
			{
				TimelineItem[] items = GetComponentsInChildren<TimelineItem>();
				int[] order = new int[items.Length];
				for (int i = 0; i < order.Length; i++)
					order[i] = i;
				Array.Sort(order, (a, b) => items[a].Firetime != items[b].Firetime ? items[a].Firetime.CompareTo(items[b].Firetime) : a.CompareTo(b));
				return Array.ConvertAll(order, i => items[i]);
			}
		}

		public TimelineItem[] GetTimelineItems()
		{
			return TimelineItems;
		}

		public virtual void Initialize()
		{
			elapsedTime = 0f;
			foreach (TimelineItem item in GetTimelineItems())
				item.Initialize();
		}

		public virtual void UpdateTrack(float time, float deltaTime)
		{
			float previous = elapsedTime;
			elapsedTime = time;
			if (GetType().GetMethod(nameof(UpdateTrack)).DeclaringType == typeof(TimelineTrack))
				MoveItems(previous, time, deltaTime);
		}

		public virtual void SetTime(float time)
		{
			float previous = elapsedTime;
			elapsedTime = time;
			MoveItems(previous, time, 0f);
		}

		/// <summary>Ends the actions still running, tells each actor event to stop, goes back to 0.</summary>
		public virtual void Stop()
		{
			GameObject actor = ActorObject;
			foreach (TimelineItem item in GetTimelineItems())
			{
				CinemaActorEvent actorEvent = item as CinemaActorEvent;
				if (actorEvent != null)
					actorEvent.Stop(actor);
				TimelineAction action = item as TimelineAction;
				if (action != null && Phase(action, elapsedTime) == 1)
				{
					if (action is CinemaGlobalAction)
						((CinemaGlobalAction)action).End();
					else if (action is CinemaActorAction)
						((CinemaActorAction)action).End(actor);
				}
			}
			elapsedTime = 0f;
		}

		private GameObject ActorObject
		{
			get
			{
				IActorTrack actorTrack = this as IActorTrack;
				Transform actor = actorTrack != null ? actorTrack.Actor : null;
				return actor != null ? actor.gameObject : null;
			}
		}

		// 0 before the action, 1 while it runs, 2 after it.
		private static int Phase(TimelineAction action, float time)
		{
			return time <= action.Firetime ? 0 : time <= action.EndTime ? 1 : 2;
		}

		private void MoveItems(float from, float to, float deltaTime)
		{
			if (from == to)
				return;
			GameObject actor = ActorObject;
			TimelineItem[] items = GetTimelineItems();
			bool forward = to > from;
			for (int n = 0; n < items.Length; n++)
			{
				TimelineItem item = items[forward ? n : items.Length - 1 - n];
				CinemaActorEvent actorEvent = item as CinemaActorEvent;
				if (actorEvent != null)
				{
					bool was = from > item.Firetime, now = to > item.Firetime;
					if (!was && now)
						actorEvent.Trigger(actor);
					else if (was && !now)
						actorEvent.Reverse(actor);
					continue;
				}
				TimelineAction action = item as TimelineAction;
				if (action is CinemaGlobalAction)
					MoveGlobal((CinemaGlobalAction)action, Phase(action, from), Phase(action, to), to - action.Firetime, deltaTime);
				else if (action is CinemaActorAction)
					MoveActor((CinemaActorAction)action, actor, Phase(action, from), Phase(action, to), to - action.Firetime, deltaTime);
			}
		}

		private static void MoveGlobal(CinemaGlobalAction action, int from, int to, float localTime, float deltaTime)
		{
			if (from == 0 && to > 0)
				action.Trigger();
			else if (from == 2 && to < 2)
				action.ReverseEnd();
			if (to == 1)
				action.UpdateTime(localTime, deltaTime);
			else if (to == 2 && from < 2)
				action.End();
			else if (to == 0 && from > 0)
				action.ReverseTrigger();
		}

		private static void MoveActor(CinemaActorAction action, GameObject actor, int from, int to, float localTime, float deltaTime)
		{
			if (from == 0 && to > 0)
				action.Trigger(actor);
			else if (from == 2 && to < 2)
				action.ReverseEnd(actor);
			if (to == 1)
				action.UpdateTime(actor, localTime, deltaTime);
			else if (to == 2 && from < 2)
				action.End(actor);
			else if (to == 0 && from > 0)
				action.ReverseTrigger(actor);
		}
	}
}
