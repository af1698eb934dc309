/*
 * Animates a card's experience bar from m_FromExp to m_ToExp on the battle result screen. The
 * coroutine started in Start turns both totals into a level and a fraction of that level, shows
 * the starting state, waits m_fWaitTime and then sets the target. Update moves the bar toward that
 * target at m_SliderSpeed per second, rolling over whole levels and playing the level-up effect
 * each time. Cards at the level cap, which transcendence raises, stay pinned at a full bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NCardBattleRewardGui : NUpdateCardInstInfo
{
    public GameObject m_LevelUpObj = null;
    public GameObject m_LevelUpEffect = null;
    public NUINumberCounter m_AddExpCounter = null;


    public UISlider m_ExpSlider = null;
    public UISprite m_spDeath = null;

	[HideInInspector]
    public int m_FromExp = 0;
	[HideInInspector]
    public int m_ToExp = 0;

    public float m_SliderSpeed = 1.2f;

	[HideInInspector]
    public float m_fWaitTime = 0f;

	/// <summary>
	/// When this is false, the death sprite is shown over the card.
	/// </summary>
	[HideInInspector]
    public bool m_isLive = true;


	private int m_From = 0;
	private int m_To = 0;

	private float m_CurPos = 0.0f;
	private float m_ToPos = 0.0f;

	// Use this for initialization
	protected override void Start()
	{
        base.Start();

        StartCoroutine(UpdateExpSliderFormTo());
    }

    public override void InitCardInfo()
    {
        base.InitCardInfo();

        if (m_LevelUpObj != null)
        {
            m_LevelUpObj.SetActive(false);
        }
    }

    public IEnumerator UpdateExpSliderFormTo()
    {
        if (mCardInst == null)
        {
            yield break;
        }

        if (m_spDeath != null)
        {
            m_spDeath.gameObject.SetActive(!m_isLive);
        }

        m_From = NDataManager.GetCardLevel(mCardInst.GetCardGrade(), m_FromExp, mCardInst.m_CardTranscendence);
        m_To = m_From;

        // The cap is MaxCardLevel plus CARD_TRANSCENDENCE_ADD_LEVEL for each transcendence step; a
        // capped card shows a full bar and skips the animation.
        if (m_From >= (NConstantsCS.Restriction.MaxCardLevel + (mCardInst.m_CardTranscendence * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL)))
        {
            m_CurPos = m_ToPos = 1.0f;
            if (m_ExpSlider != null)
            {
                m_ExpSlider.value = m_CurPos;
            }

            yield break;
        }

        int nFromCurLvExp = NDataManager.GetCardLevelExp(m_From, mCardInst.GetCardGrade());
        int nFromNextLvExp = NDataManager.GetCardLevelExp(m_From + 1, mCardInst.GetCardGrade());
        int nFromCurExp = m_FromExp - nFromCurLvExp;
        int nFromCurNeedExp = nFromNextLvExp - nFromCurLvExp;
        // The fraction is the exp past the current level's threshold over that level's span:
        // thresholds of 100 and 300 with 200 exp give 100 / 200 = 0.5. Zero progress or a
        // non-positive span gives 0.
        m_CurPos = (nFromCurExp > 0 && nFromCurNeedExp > 0) ? nFromCurExp / (float)nFromCurNeedExp : 0.0f;
        if (m_ExpSlider != null)
        {
            m_ExpSlider.value = m_CurPos;
        }
        if (TxLevel != null)
        {
            TxLevel.text = m_LvPrefix ? string.Format("Lv.{0}", m_From) : m_From.ToString();
        }
        // Setting m_ToPos to m_CurPos while m_To equals m_From keeps Update idle during the wait.
        m_ToPos = m_CurPos;

        if (m_fWaitTime > 0)
        {
            yield return new WaitForSeconds(m_fWaitTime);
        }

        m_To = NDataManager.GetCardLevel(mCardInst.GetCardGrade(), m_ToExp, mCardInst.m_CardTranscendence);
        int nToCurLvExp = NDataManager.GetCardLevelExp(m_To, mCardInst.GetCardGrade());
        int nToNextLvExp = NDataManager.GetCardLevelExp(m_To + 1, mCardInst.GetCardGrade());
        int nToCurExp = m_ToExp - nToCurLvExp;
        int nToCurNeedExp = nToNextLvExp - nToCurLvExp;
        m_ToPos = (nToCurExp > 0 && nToCurNeedExp > 0) ? nToCurExp / (float)nToCurNeedExp : 0.0f;
    }

    protected virtual void Update()
    {
        if (mCardInst == null)
        {
            return;
        }

        //card level
        if (m_ExpSlider != null)
        {
            // Because m_From rises during the animation, reaching the cap partway through stops
            // the animation and pins the bar full.
            if (m_From >= (NConstantsCS.Restriction.MaxCardLevel + (mCardInst.m_CardTranscendence * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL)))
            {
                if (TxLevel != null)
                {
                    TxLevel.text = m_LvPrefix ? string.Format("Lv.{0}", m_From) : m_From.ToString();
                }
                m_ExpSlider.value = 1.0f;
                return;
            }

            // Update stays idle until the coroutine sets a different target.
            if (m_To == m_From && m_ToPos == m_CurPos)
            {
                return;
            }

            if (m_To > m_From)
            {
                // At the default speed of 1.2, a full level takes about 0.83 seconds, and each
                // wrap to 0 raises the shown level by one.
                m_CurPos += m_SliderSpeed * Time.deltaTime;
				if (m_CurPos >= 1.0f)
				{
					m_CurPos = 0.0f;
					m_From += 1;
			
					if (TxLevel != null)
				    {
						TxLevel.text = m_LvPrefix ? string.Format("Lv.{0}", m_From) : m_From.ToString();
					}
				
					if (m_LevelUpObj != null)
				    {
				        m_LevelUpObj.SetActive(true);

				        GameObject latticeParticle = null;
				        if (m_LevelUpEffect != null)
				        {
				            // Every level gained spawns another effect instance under
				            // m_LevelUpObj, reset to its local origin and scale.
				            latticeParticle = GameObject.Instantiate(m_LevelUpEffect);
				        }
				        if (latticeParticle != null)
				        {
				            latticeParticle.transform.parent = m_LevelUpObj.transform;
				            latticeParticle.layer = m_LevelUpObj.layer;
				            latticeParticle.transform.localPosition = Vector3.zero;
				            latticeParticle.transform.localRotation = Quaternion.identity;
				            latticeParticle.transform.localScale = Vector3.one;
				        }
				    }
				}
            }
			else if (m_To < m_From)
			{
				// A lower target level runs the bar backwards, wrapping to 1 and dropping a level
				// with no effect.
				m_CurPos  -= m_SliderSpeed * Time.deltaTime;
				if (m_CurPos <= 0.0f)
				{
					m_CurPos = 1.0f;
					m_From -= 1;
				}
			}
            else
            {
                // On the target level, the bar moves toward m_ToPos and clamps there so it does
                // not overshoot.
                float SliderDiff = (m_ToPos - m_CurPos);
                
                if (SliderDiff > 0.0f)
                {
                    m_CurPos += m_SliderSpeed * Time.deltaTime;
                    if (m_CurPos >= m_ToPos)
                    {
                        m_CurPos = m_ToPos;
                    }
                }
                else if (SliderDiff < 0.0f)
                {
                    m_CurPos -= m_SliderSpeed * Time.deltaTime;
                    if (m_CurPos <= m_ToPos)
                    {
                        m_CurPos = m_ToPos;
                    }
                }
                
            }

            m_ExpSlider.value = m_CurPos;
        }
    }
}
