/*
 * Spawns particle prefabs as children of this object from a coroutine started in Start. After
 * m_StartDelay it creates m_ParticleCnt instances one at a time, taking prefabs in order or at
 * random. Each instance is placed at a random local point, and the coroutine waits a clamped delay
 * between spawns. Every renderer material in an instance gets the enclosing UIPanel's starting
 * render queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------------------------------------
public class NGuiParticleEmitter : MonoBehaviour
{
    public bool m_IsRandomParticle;
    public UnityEngine.GameObject[] m_Prefabs;
    public bool m_IsRandomCount;
    public int m_ParticleMax = 1;
    public float m_StartDelay;
    public float m_DelayTimeMin;
    public float m_DelayTimeMax = 1f;
    public Rect m_RandomRect;

    private int m_ParticleCnt;
    private UIPanel m_UiPanel;

	public NGuiParticleEmitter()
	{
	}
	
    void Start()
    {
        m_UiPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
        // The integer Random.Range excludes its upper bound, so a random count runs from 1 to
        // m_ParticleMax minus 1; with a max of 5 it is 1 to 4.
        m_ParticleCnt = m_ParticleMax;
        if(m_IsRandomCount && m_ParticleMax > 1)
        {
            m_ParticleCnt = UnityEngine.Random.Range(1, m_ParticleMax);
        }

        StartCoroutine(UpdateParticle());
    }

    IEnumerator UpdateParticle()
    {
        // With no prefab array, the coroutine ends without spawning anything.
        if(m_Prefabs == null)
        {
            yield break;
        }

        if(m_StartDelay > 0f)
        {
            yield return new WaitForSeconds(m_StartDelay);
        }

        int nPrefabOrder = 0;
        for(int nOrder = 0; nOrder < m_ParticleCnt; ++nOrder)
        {
            // In order mode the index wraps to 0 after the last prefab; with 3 prefabs it yields
            // 0, 1, 2, 0 and so on.
            if(nPrefabOrder >= m_Prefabs.Length)
            {
                nPrefabOrder = 0;
            }

            if(m_IsRandomParticle)
            {
                nPrefabOrder = UnityEngine.Random.Range(0, m_Prefabs.Length);
            }

            if(nPrefabOrder >= m_Prefabs.Length)
            {
                nPrefabOrder = 0;
            }

            GameObject inst = GameObject.Instantiate(m_Prefabs[nPrefabOrder]);
            if(inst != null)
            {
                Vector3 randPos = Vector3.zero;
                // The rect's width and height are used as upper bounds, not as sizes: x = -10 with
                // width = 10 gives a local x from -10 to 10. When the minimum is not below the
                // bound, that axis stays at 0.
                if(m_RandomRect.x < m_RandomRect.width)
                {
                    randPos.x = UnityEngine.Random.Range(m_RandomRect.x, m_RandomRect.width);
                }

                if(m_RandomRect.y < m_RandomRect.height)
                {
                    randPos.y = UnityEngine.Random.Range(m_RandomRect.y, m_RandomRect.height);
                }

                inst.transform.parent = this.transform;
                inst.transform.localPosition = randPos;
                inst.transform.localRotation = Quaternion.identity;
                inst.layer = this.gameObject.layer;

                Renderer[] renderers = inst.GetComponentsInChildren<Renderer>();
                if(renderers != null && m_UiPanel != null)
                {
                    foreach(Renderer renderer in renderers)
                    {
                        if(renderer == null)
                        {
                            continue;
                        }

                        if(renderer.materials == null)
                        {
                            continue;
                        }

                        foreach(Material material in renderer.materials)
                        {
                            if(material != null)
                            {
                                // Setting the panel's starting render queue makes the particle
                                // materials draw in the panel's render order.
                                material.renderQueue = m_UiPanel.startingRenderQueue;
                            }
                        }
                    }
                }
            }

            ++nPrefabOrder;

            // Negative delays are clamped to 0. If min is not below max, min is used as is, so min
            // 2 and max 1 wait 2 seconds. Otherwise min 0.5 and max 2 wait a random time between
            // them.
            float fDelayMin = 0f;
            if(m_DelayTimeMin >= 0f)
            {
                fDelayMin = m_DelayTimeMin;
            }

            float fDelayMax = 0f;
            if(m_DelayTimeMax >= 0f)
            {
                fDelayMax = m_DelayTimeMax;
            }

            float fWaitTime = 0f;
            if(fDelayMin >= fDelayMax)
            {
                fWaitTime = fDelayMin;
            }
            else if(m_DelayTimeMax > 0f)
            {
                fWaitTime = UnityEngine.Random.Range(fDelayMin, fDelayMax);
            }

            if(fWaitTime > 0f)
            {
                yield return new WaitForSeconds(fWaitTime);
            }
        }
    }
}
