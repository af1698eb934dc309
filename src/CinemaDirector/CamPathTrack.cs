using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace CinemaDirector
{
    [TimelineTrack("CamPath Track", TimelineTrackGenre.ActorTrack, new CutsceneItemGenre[] { CutsceneItemGenre.CamPathItem })]
    public class CamPathTrack : ActorItemTrack
    {
        [SerializeField]
        private Transform camPath;
        [SerializeField]
        private string camPath_path;

        public Transform CamPath { get { return camPath; } }

        public override void Initialize()
        {
            base.Initialize();
            //camPath init
            if (camPath == null && !string.IsNullOrEmpty(camPath_path)) //get camPath 
            {
                GameObject obj = GameObject.Find(camPath_path);
                if (obj)
                {
                    camPath = obj.transform;
                }
            }
            if (camPath != null && string.IsNullOrEmpty(camPath_path)) //get camPath_path
            {
                string path = ActorTrackGroup.GetFullHierarchyPath(camPath);
                if (path != camPath_path)
                {
                    camPath_path = path;
                }
            }
        }

        public override void UpdateTrack(float time, float deltaTime)
        {
            float pre = elapsedTime;//开始时间
            elapsedTime = time;
            foreach (TimelineItem item in GetTimelineItems())
            {
                CinemaCamPath camPathEvent = item as CinemaCamPath;
                if (camPathEvent != null)
                {
                    if (pre < camPathEvent.Firetime || pre <= 0f)
                    {
                        if (elapsedTime >= camPathEvent.Firetime)
                        {
                            camPathEvent.Trigger();
                        }
                    }
                    if (elapsedTime > camPathEvent.Firetime && elapsedTime <= camPathEvent.Firetime + camPathEvent.Duration)
                    {
                        float itemTime = time - camPathEvent.Firetime;
                        camPathEvent.UpdateTime(itemTime, deltaTime);
                    }
                    if (pre <= camPathEvent.Firetime + camPathEvent.Duration && elapsedTime > camPathEvent.Firetime + camPathEvent.Duration)
                    {
                        camPathEvent.End();
                    }
                }
            }
        }
    }
}
