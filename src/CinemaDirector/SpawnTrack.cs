using System.Collections.Generic;
using UnityEngine;
namespace CinemaDirector
{
    /// <summary>
    /// Track of SetSpawnEvent items; keeps the objects they spawned so the stiffen of the actor can
    /// slow them too. The list starts empty at each initialize.
    /// </summary>
    [TimelineTrack("Spawn Track", new TimelineTrackGenre[] { TimelineTrackGenre.ActorTrack, TimelineTrackGenre.CharacterTrack }, new CutsceneItemGenre[] { CutsceneItemGenre.SpawnItem })]
    public class SpawnTrack : ActorItemTrack
    {
        public List<GameObject> m_SpawnList = new List<GameObject>();

        public override void Initialize()
        {
            m_SpawnList.Clear();
            base.Initialize();
        }
    }
}
