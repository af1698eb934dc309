/*
 * Shows a hero's six stat totals on optional labels, each total being a max value plus its bonus.
 * Setting Ability stores the source and refreshes at once if the object is active. OnEnable also
 * refreshes, so a value assigned while hidden appears when the panel is shown.
 */
using UnityEngine;
using System.Collections;


public class NHeroAbilityGui : MonoBehaviour
{
    public UILabel m_HP;
    public UILabel m_MP;
    public UILabel m_AD;
    public UILabel m_AP;
    public UILabel m_Def;
    public UILabel m_Reg;

    bool mUpdateFlag;
    NAbilityBase mNAbilityBase;

    public NAbilityBase Ability
    {
        set
        {
            // Assigning a different ability object clears mUpdateFlag, which is the condition
            // OnEnable checks before refreshing.
            if (mNAbilityBase != value)
            {
                mUpdateFlag = false;
            }

            mNAbilityBase = value;

            if (gameObject.activeSelf)
            {
                StartUpdateGuiCo();
            }
        }
    }

    void OnEnable()
    {
        if (mUpdateFlag == false)
        {
            StartUpdateGuiCo();
        }
    }

    public void StartUpdateGuiCo()
    {
        StartCoroutine(UpdateGuiCo());
    }

    /// <summary>
    /// The coroutine never yields before finishing, so the labels are written synchronously when
    /// StartCoroutine is called. A null ability leaves every label unchanged.
    /// </summary>
    IEnumerator UpdateGuiCo()
    {
        if (mNAbilityBase != null)
        {
            // Each total is base max plus bonus; for example, a life max of 1200 with 300 added
            // shows 1500.
            int lifeMax = mNAbilityBase.GetLifeMax() + mNAbilityBase.GetLifeAdd();
            int manaMax = mNAbilityBase.GetManaMax() + mNAbilityBase.GetManaAdd();
            int AttackDamageMax = mNAbilityBase.GetAdMax() + mNAbilityBase.GetAdAdd();
            int AbilityPowerMax = mNAbilityBase.GetApMax() + mNAbilityBase.GetApAdd();
            int ArmorMax = mNAbilityBase.GetArmorMax() + mNAbilityBase.GetArmorAdd();
            int ResistMax = mNAbilityBase.GetResistMax() + mNAbilityBase.GetResistAdd();
            
            if (m_HP != null)
                m_HP.text = lifeMax.ToString();
            
            if (m_MP != null)
                m_MP.text = manaMax.ToString();
            
            if (m_AD != null)
                m_AD.text = AttackDamageMax.ToString();
            
            if (m_AP != null)
                m_AP.text = AbilityPowerMax.ToString();
            
            if (m_Def != null)
                m_Def.text = ArmorMax.ToString();
                       
            if (m_Reg != null)
                m_Reg.text = ResistMax.ToString();
        }

        yield break;
    }
}
