/*
 * Turns the tower root to face forward or backward, fades the fog color at the same time, and
 * instantiates tower and dragon models chosen by attribute index. SpinForward starts the spin and
 * the fog fade. Update advances both each frame and copies the tower rotation onto the sky. When
 * the spin reaches its goal, Update asks the selection manager to move the camera to the current
 * floor. The fog blends linearly from the captured color to an attribute-indexed target over
 * m_FogChangeDuration, and the sky material color follows the fog.
 */
using UnityEngine;

public class NInfiniteTowerSpin : MonoBehaviour {
    public bool     m_Forward = true;
    public float    m_ForwardYaw;
    public float    m_SpinSpeed;

    public GameObject   m_TowerRoot;
    public GameObject   m_SkyRoot;
    public GameObject   m_TowerObj;
    public GameObject   m_DragonObj;

    public string[]     m_TowerPathList;
    public string[]     m_DragonPathList;

    public Color[]  m_TowerFogList;
    public Color[]  m_DragonFogList;

    GameObject      m_TowerInst;
    GameObject      m_DragonInst;

    bool            m_SpinProc;
    float           m_RotYaw;
    /// <summary>
    /// A factor from NUtil.GetClosekWiseFace that scales every rotation step. It is computed once
    /// when a spin starts.
    /// </summary>
    float           m_ClockWise;

    bool            m_FogProc;
    float           m_FogProcTime;
    public float    m_FogChangeDuration;
    Color           m_FromFogColor;
    Color           m_ToFogColor;

    Renderer        m_SkyRenderer;

    // 스핀 진행 중인지 체크
    public bool SpinProgress {
        get { return m_SpinProc; }
    }

	void Start () {
        // 하늘이 있는 경우에 렌더러를 가짐.
        if(m_SkyRoot != null) {
            m_SkyRenderer = m_SkyRoot.GetComponentInChildren<Renderer>();
        }
	}

    void Update() {
        if(m_SpinProc) {
            Quaternion goal_q = Quaternion.Euler(0.0f, m_RotYaw, 0.0f);
            // The spin ends when RotateFaceUp reports that the goal has been reached. Only then is
            // the camera moved to the floor.
            if(NUtil.RotateFaceUp(m_TowerRoot.transform, goal_q, m_SpinSpeed * Time.deltaTime * m_ClockWise) == true) {
                m_SpinProc = false;
                // 카메라 포지션 옮기기와 연관되어 있음.
                if(NInfiniteSelectManager.sm_Instance != null) {
                    NInfiniteSelectManager.sm_Instance.MoveHeightCamera(true);
                }
            }
            
            if(m_SkyRoot != null) {
                // The sky copies the tower rotation only while a spin is running.
                m_SkyRoot.transform.rotation = m_TowerRoot.transform.rotation;
            }
        }
        if(m_FogProc) {
            m_FogProcTime += Time.deltaTime;
            float alpha;
            // The blend is time over duration, clamped. For example, with a duration of 2, after
            // 0.5 s alpha is 0.25, giving 75% of the start color plus 25% of the target. A zero or
            // negative duration jumps straight to the target.
            if(m_FogChangeDuration > 0.0f) {
                alpha = Mathf.Clamp(m_FogProcTime / m_FogChangeDuration, 0.0f, 1.0f);    
            }
            else {
                alpha = 1.0f;
            }

            RenderSettings.fogColor = m_FromFogColor * (1.0f - alpha) + m_ToFogColor * alpha;
            if(m_SkyRenderer != null && m_SkyRenderer.material != null) {
                // Renderer.material gives this renderer its own material instance, so only this
                // sky is tinted.
                m_SkyRenderer.material.color = RenderSettings.fogColor;
            }

            if(alpha >= 1.0f) {
                m_FogProc = false;
            }
        }
    }

    /// <summary>
    /// Existing models are destroyed before new ones are made. The attribute is used directly as an
    /// index into both path lists.
    /// </summary>
    public void CreateTower(int attribute) {
        if(m_TowerInst != null) {
            GameObject.Destroy(m_TowerInst);
            m_TowerInst = null;
        }
        if(m_DragonInst != null) {
            GameObject.Destroy(m_DragonInst);
            m_DragonInst = null;
        }
        string asset = string.Empty;
        // A null list or an index past its end leaves asset empty, and no tower model is created.
        if(m_TowerPathList != null && attribute < m_TowerPathList.Length) {
            asset = m_TowerPathList[attribute];
        }
        if(!string.IsNullOrEmpty(asset)) {
             GameObject obj = AssetLoader.LoadAsset<GameObject>( asset, true, GameLoad.CachingType.Mortality_LoadStep);
            if(obj != null) {
                m_TowerInst = GameObject.Instantiate(obj);
                if(m_TowerObj != null) {
                    // Parenting under the anchor and zeroing the local pose places the model at
                    // the anchor's origin. Without an anchor the instance keeps its prefab pose at
                    // scene root.
                    m_TowerInst.transform.parent = m_TowerObj.transform;
                    m_TowerInst.transform.localPosition = Vector3.zero;
                    m_TowerInst.transform.localRotation = Quaternion.identity;
                }
            }
        }

        if(m_DragonPathList != null && attribute < m_DragonPathList.Length) {
            asset = m_DragonPathList[attribute];
        }
        if(!string.IsNullOrEmpty(asset)) {
            GameObject obj = AssetLoader.LoadAsset<GameObject>( asset, true, GameLoad.CachingType.Mortality_LoadStep);
            if(obj != null) {
                m_DragonInst = GameObject.Instantiate(obj);
                if(m_DragonObj != null) {
                    m_DragonInst.transform.parent = m_DragonObj.transform;
                    m_DragonInst.transform.localPosition = Vector3.zero;
                    m_DragonInst.transform.localRotation = Quaternion.identity;
                }
            }
        }
    }

    public void SpinDrag(float spin) {
        // 돌림 중인 경우 하지 않음.
        if(m_SpinProc) {
            return;
        }
    }
    
    /// <summary>
    /// A call made during a spin or fade still changes m_Forward, but the goal yaw and the fog
    /// target stay as they were.
    /// </summary>
    public void SpinForward(bool forward) {
        m_Forward = forward;

        // 이 프로세스가 돌고 있지 않다면 묶은 속도대로 돌림.
        if(!m_SpinProc) {
            m_SpinProc = true;

            // Backward adds 180 and the result is wrapped. For example, a ForwardYaw of 270 gives
            // 450, which wraps to 90. Exactly 360 is left as is.
            m_RotYaw = m_Forward ? m_ForwardYaw : m_ForwardYaw + 180.0f;
            while(m_RotYaw > 360.0f) {
                m_RotYaw -= 360.0f;
            }
            while(m_RotYaw < 0.0f) {
                m_RotYaw += 360.0f;
            }

            // Direction is judged from this component's own rotation, while Update turns
            // m_TowerRoot.
            m_ClockWise = NUtil.GetClosekWiseFace(transform.rotation, Quaternion.Euler(0.0f, m_RotYaw, 0.0f));
        }
        if(!m_FogProc) {
            m_FogProc = true;
            m_FogProcTime = 0.0f;
            // The fade starts from whatever fog color is current, so it continues smoothly from
            // the last state.
            m_FromFogColor = RenderSettings.fogColor;
            NTowerData data = null; 
            if(NInfiniteInven.sm_Instance != null) {
                data = NInfiniteInven.sm_Instance.TowerData;
            }

            // m_Forward false reads m_TowerFogList and true reads m_DragonFogList, both at
            // attribute minus one; attribute 3 uses index 2. Missing tower data, a null list or an
            // index past the end falls back to white.
            if(!m_Forward) {
                if(data != null && m_TowerFogList != null && (int)data.m_Attribute - 1 < m_TowerFogList.Length) {
                    m_ToFogColor = m_TowerFogList[(int)data.m_Attribute - 1];
                }
                else {
                    m_ToFogColor = Color.white;
                }
            }
            else {
                if(data != null && m_DragonFogList != null && (int)data.m_Attribute - 1 < m_DragonFogList.Length) {
                    m_ToFogColor = m_DragonFogList[(int)data.m_Attribute - 1];
                }
                else {
                    m_ToFogColor = Color.white;
                }
            }
        }
    }
}
