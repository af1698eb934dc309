using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// An attack that lands on the actor's targets within m_Radius of this event's position, each
    /// at most once per run of the CollisionTrack. For each hit the actor's NPlayer receives
    /// OnCineSignal_Collision and then OnCineSignal_Stiffen (a short slow-down of the hitter).
    /// </summary>
    [CutsceneItem("Collision", "Set Collision", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.CollisionItem })]
    public class SetCollisionEvent : SetAttackEvent
    {
        public float m_Radius = 1.0f;
        public bool m_StiffenDisable;

        private GameObject m_CollideObj;

        public ActorTrackGroup ActorTrackGroup
        {
            get { return TimelineTrack != null ? TimelineTrack.TrackGroup as ActorTrackGroup : null; }
        }

        public override GameObject GetCollideObj()
        {
            return m_CollideObj;
        }

        public override void Trigger(GameObject actor)
        {
            if (!Application.isPlaying || actor == null)
                return;
            NPlayer player = actor.GetComponent<NPlayer>();
            if (player == null || player.m_Ai == null || player.m_Ai.m_TargetList == null)
                return;

            CollisionTrack track = TimelineTrack as CollisionTrack;
            NPlayer[] targets = player.m_Ai.m_TargetList.ToArray();
            foreach (NPlayer target in targets)
            {
                if (target == null)
                    continue;
                if (track != null && track.CollisionList.Contains(target.gameObject))
                    continue;
                if (Vector3.Distance(target.transform.position, transform.position) > m_Radius + target.GetRadius())
                    continue;

                if (track != null)
                    track.CollisionList.Add(target.gameObject);
                m_CollideObj = target.gameObject;
                actor.SendMessage("OnCineSignal_Collision", this);
                actor.SendMessage("OnCineSignal_Stiffen", this);
            }
            m_CollideObj = null;
        }
    }
}
