/*
 * Singleton component holding SSAO and depth-of-field shader references. LoadShader instantiates
 * the shader prefab once, unless the device is filtered out; sm_Instance is set when an instance
 * of this component wakes.
 */
using UnityEngine;
using System;

public class NShaderConstants : MonoBehaviour
{
    public static NShaderConstants sm_Instance = null;
    public Shader m_SSAO_Shader = null;
    public Texture2D m_SSAO_RandomVectors = null;
    public Shader m_DOF_Shader = null;

    void Awake()
    {
        sm_Instance = this;
    }

    protected void OnDestroy()
    {
        sm_Instance = null;
    }

    // 특정 모델에서 Shader가 지원되지 않아 필터링 처리
    public static bool IsEnable()
    {
        // Returns false only for device models containing this exact string; all others count as
        // supported.
        if(SystemInfo.deviceModel.Contains("SHV-E300S") == true)
        {
            return false;
        }

        return true;
    }

    public static void LoadShader()
    {
        // An existing instance makes this a no-op, so repeated calls add no duplicates.
        if (sm_Instance != null)
            return;

        if (IsEnable() == false)
        {
            return;
        }
        
        GameObject res = AssetLoader.LoadAsset<GameObject>("Resources/Prefabs/Shader/NShaderPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
        if (res != null)
            GameObject.Instantiate(res);
    }
}
