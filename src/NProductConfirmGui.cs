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

            if (gameObject != null && gameObject.activeInHierarchy)
            {
                // Each assignment starts a refresh coroutine, and StartCoroutine needs the
                // component's object to be active; otherwise Start refreshes once shown.
                StartCoroutine(UpdateProductConfirmGuiCo());
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        if (m_ProdectInst != null)
            StartCoroutine(UpdateProductConfirmGuiCo());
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

        // Any previous prefab is removed from the container before the product prefab is pushed.
        if (m_PrefabContainer != null)
        {
            foreach (Transform child in m_PrefabContainer.transform)
                Destroy(child.gameObject);
            NManagerBase.sm_BaseInstance.PushDialog(m_ProdectInst.ProductData.m_ProductPrefabPath, m_PrefabContainer.gameObject, GameLoad.CachingType.Mortality_LoadStep);
        }

        yield break;
    }

};
