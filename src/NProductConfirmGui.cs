using UnityEngine;
using System.Collections;

/// <summary>
/// Purchase confirmation panel that shows the name and prefab of the product assigned through
/// ProdectInst.
/// </summary>
public class NProductConfirmGui : NGuiBase
{
    NProductInstance m_ProdectInst = null;

    public UILabel m_txItemName = null;
    public UILabel m_txGiveCount = null;

    public GameObject m_PrefabContainer = null;

    public NProductInstance ProdectInst
    {
        get { return m_ProdectInst; }
        set 
        { 
            m_ProdectInst = value;

            if (gameObject != null)
            {
                // Each assignment starts a refresh coroutine, and StartCoroutine needs the
                // component's object to be active.
                StartCoroutine(UpdateProductConfirmGuiCo());
            }
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
    
    }

    IEnumerator UpdateProductConfirmGuiCo()
    {
        if (m_ProdectInst == null || m_ProdectInst.ProductData == null)
            yield break;

        if (m_txItemName != null)
        {
            m_txItemName.text = m_ProdectInst.ProductData.GetProductNameNS();
        }

        // The product prefab is pushed only into an empty container, so reassigning the product
        // keeps the first prefab shown.
        if (m_PrefabContainer != null && m_PrefabContainer.transform.childCount == 0)
        {
            NManagerBase.sm_BaseInstance.PushDialog(m_ProdectInst.ProductData.m_ProductPrefabPath, m_PrefabContainer.gameObject, GameLoad.CachingType.Mortality_LoadStep);
        }

        yield break;
    }

};
