/*
 * Hides the level-up object at start and then reads the stage result data, stopping there when
 * there is no result.
 */
using UnityEngine;

public class NBattleReward : MonoBehaviour
{

    //Gui
    public UISprite m_spRewardCardPic = null;
    public UISprite m_spRewardItemPic = null;
    public NUINumberCounter m_txExtraGold = null;
    public NUINumberCounter m_txBasicExp = null;
    public NUINumberCounter m_txBasicGold = null;
    public NUINumberCounter m_txBasicLevel = null;
    public GameObject m_LevelUpObj = null;
    public NUINumberCounter m_txGuildTex = null;

    // Use this for initialization
    void Start()
    {
        if (m_LevelUpObj != null)
        {
            m_LevelUpObj.SetActive(false);
        }
        UpdateBattleReward();
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void UpdateBattleReward()
    {
        // NStageInstance.sm_Instance is dereferenced directly, so the stage instance has to exist
        // before Start runs.
        NResultGameData resultgameData = NStageInstance.sm_Instance.ResultGameData;
        if (resultgameData == null)
        {
            return;
        }
    }
}
