/*
 * Plays cutscenes for the player and tracks them in a list where entry 0 is treated as the main
 * one. PlayCine stops and removes the current main cutscene, then loads or instantiates a new one.
 * It places and scales the new one, binds its character groups to this object's transform, and
 * starts it. Update destroys cutscenes that have stopped and are not looping. The getters and
 * speed controls act only on entry 0; ShowCine acts on every entry.
 */
using System.Collections.Generic;
using UnityEngine;
using CinemaDirector;

/// <summary>
/// 大招控制器
/// 用于播放大招过场动画
/// </summary>
public class NCinemaHandle : MonoBehaviour
{
    // 场景中的NPlayer对象
    public NPlayer m_Player;

    [HideInInspector]
    protected List<Cutscene> m_CineList;

    #region PublicFunction
    public List<Cutscene> CineList
    {
        get { return m_CineList; }
    }

    /// <summary>
    /// The list is created in Awake, so the methods below assume it exists.
    /// </summary>
    void Awake()
    {
        m_CineList = new List<Cutscene>();
    }

    void Start()
    {

    }

    /// <summary>
    /// Cutscenes still playing are stopped. Only those not marked ChildCine have their GameObjects
    /// destroyed here.
    /// </summary>
    protected void OnDestroy()
    {
        foreach (Cutscene cine in m_CineList)
        {
            if (cine != null && cine.State == Cutscene.CutsceneState.Playing)
            {
                cine.Stop();
            }
            if (cine != null && cine.ChildCine == false)
            {
                Destroy(cine.gameObject);
            }
        }
        m_CineList.Clear();
    }
    /// <summary>
    /// Removes cutscenes that have reached Stopped and do not loop, destroying their GameObjects.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < m_CineList.Count; i++)
        {
            Cutscene cine = m_CineList[i];
            if (cine != null && cine.State == Cutscene.CutsceneState.Stopped && !cine.IsLooping)
            {
                cine.Stop();
                if (cine.gameObject != null)
                    Destroy(cine.gameObject);
                m_CineList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Negative rates become 0, which pauses the main cutscene; other entries keep their speed.
    /// </summary>
    public void SetPlaybackRate(float rate)
    {
        if (rate < 0) rate = 0;
        if (m_CineList != null && m_CineList.Count > 0 && m_CineList[0] != null)
        {
            m_CineList[0].PlaybackSpeed = rate;
        }
    }
    /// <summary>
    /// Returns 1 when there is no main cutscene.
    /// </summary>
    public float GetPlaybackRate()
    {
        if (m_CineList != null && m_CineList.Count > 0 && m_CineList[0] != null)
            return m_CineList[0].PlaybackSpeed;
        return 1;
    }

    public bool IsPlayCine()
    {
        if (m_CineList != null && m_CineList.Count > 0 && m_CineList[0] != null)
            return m_CineList[0].State == Cutscene.CutsceneState.Playing;
        return false;
    }

    /// <summary>
    /// Destroys the main cutscene's GameObject even when it is not playing, and drops it from the
    /// list.
    /// </summary>
    public void StopCine()
    {
        if (m_CineList != null && m_CineList.Count > 0 && m_CineList[0] != null)
        {
            if (m_CineList[0].State == Cutscene.CutsceneState.Playing)
            {
                m_CineList[0].Stop();
            }
            Destroy(m_CineList[0].gameObject);
            m_CineList.RemoveAt(0);
        }
    }

    public bool IsSkippable()
    {
        if (m_CineList != null && m_CineList.Count > 0 && m_CineList[0] != null)
            return m_CineList[0].IsSkippable;
        return false;
    }

    public GameObject PlayCine(string syncResPath) { return PlayCine(syncResPath, Vector3.one); }

    public GameObject PlayCine(string syncResPath, Vector3 scale, float playbackRate = 1f, bool useTimeScale = true, bool spawnRootOut = false)
    {
        // Null means the asset could not be loaded; the failure is logged and nothing else
        // happens.
        GameObject gameObj = AssetLoader.LoadAsset<GameObject>(syncResPath, true, GameLoad.CachingType.Mortality_LoadStep);
        if (gameObj == null)
        {
            Debug.Log("PlayCine:: " + syncResPath + " cant loading.");
            return null;
        }
        return PlayCine(gameObj, scale, playbackRate, useTimeScale, spawnRootOut);
    }

    public GameObject PlayCine(GameObject syncResObj, Vector3 scale, float playbackRate = 1f, bool useTimeScale = true, bool spawnRootOut = false)
    {
        // Runs before any check, so a call that fails below still ends the current main cutscene.
        StopCine();

        if (syncResObj == null)
        {
            Debug.Log("PlayCine::syncResObj is null");
            return null;
        }

        // Needs m_Player, because playback speed is also applied to its animation.
        if (m_Player == null)
        {
            Debug.Log("PlayCine::not exist nPlyaer");
            return null;
        }

        // 实例化大招
        GameObject processObj = GameObject.Instantiate(syncResObj);
        if (processObj == null)
        {
            return null;
        }

        // 设置大招位置等基础信息
        Cutscene processCs = null;
        processCs = processObj.GetComponent<Cutscene>();
        if (processCs != null)
        {
            // 将实例化的出来的大招放到角色身上
            if (processCs.ChildCine) 
            {
                if(processObj.transform.parent == null)
                {
                    processObj.transform.parent = m_Player.transform;
                }
            }
            // The pose is reset to zero and identity whether or not a parent was set; with no
            // parent this becomes the world origin.
            processObj.transform.localPosition = Vector3.zero;
            processObj.transform.localRotation = Quaternion.identity;
            // 设置缩放比例 
            processObj.transform.localScale = scale;
        }
        // 设置大招角色
        CharacterTrackGroup[] ctg = processObj.GetComponentsInChildren<CharacterTrackGroup>();
        // Every character group is bound to this handle's transform, not to m_Player's.
        foreach (CharacterTrackGroup ct in ctg)
        {
            ct.Actor = transform;
        }

        // 播放大招
        if (processCs != null)
        {
            // 设置角色动作播放速度
            m_Player.m_Ai.SetAniSacle(playbackRate);

            processCs.PlaybackSpeed = playbackRate;
            // realTimeUpdate is the inverse of useTimeScale; SetSpawnEvent reads it to add
            // zero-time updaters.
            processCs.realTimeUpdate = !useTimeScale;
            processCs.spawnRootOut = spawnRootOut;
            processCs.Play();

            // Only objects that carry a Cutscene are tracked. Other instantiated objects are
            // returned but never cleaned up by this handle.
            m_CineList.Add(processCs);
        }

        return processObj;
    }
    /// <summary>
    /// Looks up the skill data by the main cutscene's SkillIndex.
    /// </summary>
    public NSkillData GetCineSkillData()
    {
        if (m_CineList.Count > 0 && m_CineList[0] != null)
        {
            return NDataManager.sm_Instance.FindSkillData(m_CineList[0].SkillIndex);
        }
        return null;
    }
    /// <summary>
    /// The same userDataVec1 that SetSpawnEvent uses as the spawn position when m_InitTarget is
    /// set.
    /// </summary>
    public Vector3 GetTarget()
    {
        if (m_CineList.Count > 0 && m_CineList[0] != null)
        {
            return m_CineList[0].userDataVec1;
        }
        return Vector3.zero;
    }
    /// <summary>
    /// 没有值时默认返回了null表示我们没有大招。 使用地方添加了异常判断请善用
    /// </summary>
    /// <returns></returns>
    public Cutscene GetMainCutScene()
    {
        // May return a null entry if the main cutscene's object has been destroyed.
        if (m_CineList.Count > 0)
        {
            return m_CineList[0];
        }

        return null;
    }

    /// <summary>
    /// 主要用于当回放录像时需要暂停过场动画时调用
    /// </summary>
    /// <param name="show"></param>
    public void ShowCine(bool show)
    {
        // Showing sets every cutscene back to speed 1, not to its earlier rate, and reapplies its
        // current running time. Hiding sets the speed to 0. The player's animation scale follows
        // each cutscene, so the last one in the list decides the final value.
        if (m_CineList != null)
        {
            foreach (Cutscene cine in m_CineList)
            {
                if (cine != null)
                {
                    if (show)
                    {
                        // 设置大招播放速度
                        cine.PlaybackSpeed = 1f;
                        // 重新刷新过场动画当前时间
                        cine.SetRunningTime(cine.RunningTime);
                    }
                    else
                    {
                        // 设置大招播放速度
                        cine.PlaybackSpeed = 0f;
                    }
                    // 设置角色动作播放速度
                    m_Player.m_Ai.SetAniSacle(cine.PlaybackSpeed);
                }
            }
        }
    }
    #endregion
}
