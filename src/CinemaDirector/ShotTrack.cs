using System;
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Carries the shot that began or ended to ShotBegins and ShotEnds handlers.
    /// </summary>
    public class ShotEventArgs : System.EventArgs
    {
        public CinemaGlobalAction shot;
        public ShotEventArgs(CinemaGlobalAction shot)
        {
            this.shot = shot;
        }
    }

	/// <summary>
	///		Timeline track that manages shots.  All shots must belong to this type of track.
	/// The track controls which shots are currently in play and updates them 
	/// accordingly.  It also detects when shots are beginning and ending and lets the shots know of this so they
	/// are used at the right time.
	/// </summary>
	[TimelineTrackAttribute("Shot Track", TimelineTrackGenre.GlobalTrack, CutsceneItemGenre.CameraShot)]
	public class ShotTrack : TimelineTrack
	{
		public event ShotEndsEventHandler ShotEnds;
		public event ShotBeginsEventHandler ShotBegins;

		/// <summary>
		/// Initializes the <see cref="TimelineTrack"/>.
		/// </summary>
		public override void Initialize()
		{
			// Reset so that the first UpdateTrack measures its crossings from the start of the
			// cutscene.
			elapsedTime = 0.0f;

			CinemaGlobalAction firstShot = null;
			TimelineItem[] tlItems = GetTimelineItems();
			//Initialize all the shots in case they rely on it for start.  Make sure this is done before hand
			//or else the ordering of the first shot and a second shot could cause issues.
			for (int i = 0; i < tlItems.Length; i++)
			{
				CinemaGlobalAction shot = tlItems[i] as CinemaGlobalAction;
				shot.Initialize();
			}

			//Trigger the first shot if it exists and end all the rest
			for (int i = 0; i < tlItems.Length; i++)
			{
                CinemaGlobalAction shot = tlItems[i] as CinemaGlobalAction;

			    // This is an exact float compare. If several shots fire at 0, the last one in item
			    // order is triggered, and the other zero-time shots are neither triggered nor
			    // ended.
			    if (shot.Firetime == 0.0f)
			    {
			        firstShot = shot;
			    }
			    else
			    {
			        shot.End();
			    }
			}
			if (firstShot != null)
            {
                firstShot.Trigger();
                if (ShotBegins != null)
                {
                    ShotBegins(this, new ShotEventArgs(firstShot));
                }
            }
		}

		/// <summary>
		/// Updates the <see cref="TimelineTrack"/> by the time specified.
		/// </summary>
		/// <param name="time">New time.</param>
		public override void UpdateTrack(float time, float deltaTime)
		{
			float lastTime = elapsedTime;
			elapsedTime = time;
			
			//Check all the shots to figure out which one is currently in play
			TimelineItem[] tlItems = GetTimelineItems();
			// Worked example for the four branches, with Firetime 2 and Duration 3 (end 5). Moving
			// 1.9 to 2.1 triggers, 5.5 to 4 triggers, 4.9 to 5.1 ends, and 3 to 1 ends. A single
			// jump from 1 to 6 matches no branch, so that shot is neither triggered nor ended.
			for(int i = 0; i < tlItems.Length; i++)
			{
				CinemaGlobalAction shot = tlItems[i] as CinemaGlobalAction;
			    float endTime = shot.Firetime + shot.Duration;

			    if (lastTime <= shot.Firetime && elapsedTime >= shot.Firetime && elapsedTime < endTime) //Trigger
			    {
			        shot.Trigger();
                    if (ShotBegins != null)
                    {
                        ShotBegins(this, new ShotEventArgs(shot));
                    }
			    }
			    else if (lastTime >= endTime && elapsedTime < endTime && elapsedTime >= shot.Firetime) //Trigger
			    {
			        shot.Trigger();
                    if (ShotBegins != null)
                    {
                        ShotBegins(this, new ShotEventArgs(shot));
                    }
			    }
			    else if (lastTime >= shot.Firetime && lastTime < endTime && elapsedTime >= endTime) //End
			    {
			        shot.End();
                    if (ShotEnds != null)
                    {
                        ShotEnds(this, new ShotEventArgs(shot));
                    }
			    }
			    else if (lastTime > shot.Firetime && lastTime < endTime && elapsedTime < shot.Firetime) //End
			    {
			        shot.End();
                    if (ShotEnds != null)
                    {
                        ShotEnds(this, new ShotEventArgs(shot));
                    }
			    }
			}
		}

		/// <summary>
		/// Finds the shot that holds the old time and the shot that holds the new time. If shots
		/// overlap, the last match wins. The old shot ends before the new one triggers, so handlers
		/// see the end before the begin. Nothing fires while both times fall in the same shot.
		/// </summary>
		public override void SetTime(float time)
		{
            CinemaGlobalAction currentShot = null;
            CinemaGlobalAction newShot = null;

            TimelineItem[] tlItems = GetTimelineItems();
            for (int i = 0; i < tlItems.Length; ++i)
            {
                CinemaGlobalAction shot = tlItems[i] as CinemaGlobalAction;
                float endTime = shot.Firetime + shot.Duration;

                if (elapsedTime >= shot.Firetime && elapsedTime < endTime)
                {
                    currentShot = shot;
                }

                if (time >= shot.Firetime && time < endTime)
                {
                    newShot = shot;
                }
            }

            if (newShot != currentShot)
            {
                if (currentShot != null)
                {
                    currentShot.End();
                    if (ShotEnds != null)
                    {
                        ShotEnds(this, new ShotEventArgs(currentShot));
                    }
                }

                if (newShot != null)
                {
                    newShot.Trigger();
                    if (ShotBegins != null)
                    {
                        ShotBegins(this, new ShotEventArgs(newShot));
                    }
                }
            }

            // Must stay after the loop, because the current-shot search reads the old elapsedTime.
            elapsedTime = time;
		}
	}
}
