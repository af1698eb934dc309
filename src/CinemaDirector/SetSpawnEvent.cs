/*
 * A cutscene event that spawns a prefab once per pass. Trigger sets a guard flag and works out an
 * attach object. In play mode it either creates a GUI through the manager or calls SpawnPrefab.
 * SpawnPrefab parents, poses and scales the new object, and may add auto-destruction and zero-time
 * updating. If its track is a SpawnTrack, the object is also recorded in that track's list. Stop
 * only clears the guard flag, so the next pass can spawn again.
 */
using UnityEngine;
namespace CinemaDirector
{
    [CutsceneItem("Spawn", "Set Spawn", new CutsceneItemGenre[] { CutsceneItemGenre.ActorItem, CutsceneItemGenre.SpawnItem })]
    public class SetSpawnEvent : CinemaActorEvent
    {
        // When true, Trigger returns at once and nothing is spawned.
        public bool m_FireOnSkip;
        public GameObject m_SpawnPrefab;
        public string m_AttachNodeName;
        public bool m_AttachLayer;
        public bool m_AttachActor;
        public bool m_AttachPos = true;
        public bool m_AttachRot = true;
        public bool m_InitTarget;
        public bool m_Gui;
        public float m_Duration;
        public float m_SmoothDestroyTime;
        // Set on the first Trigger and cleared only by Stop, so repeated Trigger calls in one pass
        // are ignored.
        private bool m_Trigger;
        public override void Trigger(GameObject actor)
        {
            if (m_FireOnSkip || !isActiveAndEnabled)
                return;
            // The guard is set before the prefab check, so a missing prefab still uses up this
            // pass.
            if (m_Trigger == true) return;
            m_Trigger = true;
            if (!m_SpawnPrefab)
            {
                return;
            }
            GameObject attachGameObj = null;
            // m_AttachActor takes precedence over m_AttachNodeName; a named child is looked up
            // only when attaching to the actor itself is off.
            if (m_AttachActor)
            {
                attachGameObj = actor;
            }
            else if (actor != null && !string.IsNullOrEmpty(m_AttachNodeName))
            {
                attachGameObj = NUtil.FindGameObjectInChild(actor, m_AttachNodeName);
            }
            // In edit mode the attach lookup still runs, but nothing is spawned.
            if (!Application.isPlaying)
            {
                return;
            }
            //接触 gui机制
            if (m_Gui)
            {
                // The GUI path ignores the attach object and ends the trigger even when no manager
                // instance exists.
                if (NManagerBase.sm_BaseInstance != null)
                {
                    GameObject guiObj = NManagerBase.sm_BaseInstance.CreateGui(
                        m_SpawnPrefab, null, GameLoad.CachingType.Mortality_LoadStep);
                    NGuiBase guiBase = guiObj.GetComponent<NGuiBase>();
                    if (guiBase != null)
                    {
                        // Calls GetComponent on actor, so this path needs a non-null actor.
                        guiBase.OnSpawnGui(actor.GetComponent<NPlayer>(), m_Duration, m_SmoothDestroyTime);
                    }
                }
                return;
            }
            SpawnPrefab(attachGameObj,actor);
        }
        public virtual void SpawnPrefab(GameObject parentObj,GameObject actor)
        {
            GameObject spawnObj = GameObject.Instantiate(m_SpawnPrefab);
            if (spawnObj == null) return;
            // With a parent, m_AttachLayer copies the parent's layer to the spawned object and its
            // children. With no parent, the object goes under the config's spawn root, chosen by
            // the cutscene's spawnRootOut flag.
            if (parentObj != null)
            {
                spawnObj.transform.parent = parentObj.transform;

                if (m_AttachLayer)
                {
                    spawnObj.layer = parentObj.layer;
                    NGUITools.SetChildLayer(spawnObj.transform, parentObj.layer);
                }
            }
            // 修改为 挂在到 NCineConfig 上
            else if (NCineConfig.sm_Instance != null)
            {
                GameObject root = NCineConfig.sm_Instance.GetSpawnRoot(Cutscene.spawnRootOut);
                if (root != null)
                {
                    spawnObj.transform.parent = root.transform;
                }
            }
            Vector3 localPosition;
            Vector3 localScale;
            Quaternion localRotation;
            // 镜像大招模型scale 为负数
            if (Cutscene.transform.localScale.x < 0)
            {
                localScale.x = transform.localScale.x*Cutscene.transform.localScale.x;
                localScale.y = transform.localScale.y * Cutscene.transform.localScale.y;
                localScale.z = transform.localScale.z * Cutscene.transform.localScale.z;
                localRotation = transform.rotation;
                localPosition = transform.position;
                
            }
            else
            {
                // Scale is the per-axis product of this event's and the cutscene's local scale,
                // e.g. (1,1,1) and (-1,1,1) give (-1,1,1). The rotation and position are this
                // event's world values.
                localScale.x = transform.localScale.x*Cutscene.transform.localScale.x;
                localScale.y = transform.localScale.y * Cutscene.transform.localScale.y;
                localScale.z = transform.localScale.z * Cutscene.transform.localScale.z;
                localRotation = transform.rotation;
                localPosition = transform.position;
            }
            spawnObj.transform.localScale = localScale;
            // With no parent, this event's world pose is written as the local pose, which becomes
            // relative to the spawn root if one was set. With a parent, this event's local pose is
            // copied.
            if (m_AttachRot)
            {
                if (parentObj == null)
                {
                    spawnObj.transform.localRotation = localRotation;
                }
                else
                {
                    spawnObj.transform.localRotation = transform.localRotation;
                }
            }
            if (m_AttachPos)
            {
                if (parentObj == null)
                {
                    spawnObj.transform.localPosition = localPosition;
                }
                else
                {
                    spawnObj.transform.localPosition = transform.localPosition;
                }
            }
            // Overrides any position set above with the cutscene's userDataVec1, in world space.
            if (m_InitTarget)
            {
                spawnObj.transform.position = Cutscene.userDataVec1;
            }
            // A positive duration makes sure an NcAutoDestruct exists with that lifetime. The
            // smooth destroy time is applied only when it is also positive.
            if (m_Duration > 0)
            {
                NcAutoDestruct autoDest = spawnObj.GetComponent<NcAutoDestruct>();
                if (autoDest == null)
                {
                    autoDest = spawnObj.AddComponent<NcAutoDestruct>();
                }
                if (autoDest != null)
                {
                    autoDest.enabled = true;
                    autoDest.m_fLifeTime = m_Duration;

                    if (m_SmoothDestroyTime > 0)
                    {
                        autoDest.m_fSmoothDestroyTime = m_SmoothDestroyTime;
                    }
                }
            }
            // Both stay 0 without an NPlayer on the actor, and then the stiffen branch below
            // cannot run.
            float stiffenTime = 0;
            float aniScale = 0.0f;
            if (actor != null)
            {
                NPlayer nPlayer = actor.GetComponent<NPlayer>();
                if (nPlayer != null)
                {
                    stiffenTime = nPlayer.GetStiffenProcTime();
                    aniScale = nPlayer.GetStiffenAniScale();
                }
            }
            
            // Real-time playback takes precedence over the stiffen case. Its zero-time updater is
            // also registered in the game manager's m_MonopolyObjList.
            if (Cutscene.realTimeUpdate)
            {
                // 使用特效的时候应使用zerotimeupdater
                NZeroTimeUpdater zeroUpdater = spawnObj.GetComponent<NZeroTimeUpdater>();
                if (zeroUpdater == null)
                {
                    zeroUpdater = spawnObj.AddComponent<NZeroTimeUpdater>();
                }
                if (zeroUpdater != null)
                {
                    zeroUpdater.StartZeroTimeUpdater();
                }
                if(NGameManager.sm_GameManager != null)
                {
                    NGameManager.sm_GameManager.m_MonopolyObjList.Add(zeroUpdater);
                }
            }
            // 自动添加NZeroTimeUpdater  腾龙怪才能动起来
            else if (stiffenTime > 0)
            {
                NZeroTimeUpdater zeroUpdater = spawnObj.GetComponent<NZeroTimeUpdater>();
                if (zeroUpdater == null)
                {
                    zeroUpdater = spawnObj.AddComponent<NZeroTimeUpdater>();
                }
				if (zeroUpdater != null)
				{
                    // The updater lives for the player's stiffen time and runs at the player's
                    // stiffen animation scale.
                    zeroUpdater.LifeTime = stiffenTime;
                    zeroUpdater.TimeScale = aniScale;
					zeroUpdater.StartZeroTimeUpdater();
				}
            }

            // 记录列表
            SpawnTrack spawnTrack = TimelineTrack as SpawnTrack;
            // Spawned objects are recorded only when the owning track is a SpawnTrack.
            if (spawnTrack != null)
            {
                spawnTrack.m_SpawnList.Add(spawnObj);
            }
        }

        // Only the guard is cleared; objects already spawned are not touched.
        public override void Stop(GameObject Actor)
        {
            m_Trigger = false;
        }
    }
}
