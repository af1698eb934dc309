/*
 * Fills a stat comparison panel on the promotion screen: slot 0 of every label array shows the
 * selected character and slot 1 the material character, both read from
 * NPromoteManager.sm_Instance. StartUpdateGuiCo runs UpdateGuiCo, which resets the labels, writes
 * each stat through one of the SetLableText overloads, repositions the grid and scroll view, then
 * swaps the inventory panel out and the ability panel in with ShowTweenAlpha. The panel is filled
 * once until OnClick_Close clears m_bDataCheck and swaps the panels back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPromoteAbility : MonoBehaviour
{
    public TweenAlpha m_uiInven;
    public TweenAlpha m_uiAbility;

    /// <summary>
    /// Each stat array is indexed by comparison slot, 0 for the selected character and 1 for the
    /// material character, so it must hold at least two labels whenever both characters are set.
    /// </summary>
    public UILabel[] m_TxHP;
    public UILabel[] m_TxMana;
    public UILabel[] m_TxAD;
    public UILabel[] m_TxAP;
    public UILabel[] m_TxArmor;
    public UILabel[] m_TxRegist;
    public UILabel[] m_TxHpRegen;
    public UILabel[] m_TxManaRegen;

    public UILabel[] m_TxStr;
    public UILabel[] m_TxAgi;
    public UILabel[] m_TxInt;
    public UILabel[] m_TxStamina;

    public UILabel[] m_TxArmorPass;
    public UILabel[] m_TxMagicPass;
    public UILabel[] m_TxAttackSpeed;
    public UILabel[] m_TxSpeed;
    public UILabel[] m_TxCritical;
    public UILabel[] m_TxCriticalDamage;
    public UILabel[] m_TxADDrain;
    public UILabel[] m_TxAPDrain;
    public UILabel[] m_TxCoolTime;
    public UILabel[] m_TxStrong;

    public UILabel[] m_TxRegistFire;
    public UILabel[] m_TxRegistWater;
    public UILabel[] m_TxRegistWind;
    public UILabel[] m_TxRegistEarth;
    public UILabel[] m_TxRegistLight;
    public UILabel[] m_TxRegistDardk;

    public UIGrid m_Grid;
    public UIScrollView m_ScrollView;

    /// <summary>
    /// True once UpdateGuiCo has filled the labels; it keeps StartUpdateGuiCo from refilling them
    /// until OnClick_Close or InitGui sets it back to false.
    /// </summary>
    private bool m_bDataCheck = false;

    protected NPlayer m_selectInfo;

    public void Awake()
    {
    }

    /// <summary>
    /// Repeated calls while the panel is already filled do nothing; OnClick_Close must run first to
    /// force a refresh.
    /// </summary>
    public void StartUpdateGuiCo()
    {
        if (m_bDataCheck == false)
            StartCoroutine(UpdateGuiCo());
    }

    void Start()
    {
    }

	private void InitGui()
	{
		m_bDataCheck = false;

        InitLabelText( m_TxHP );
        InitLabelText( m_TxMana );
        InitLabelText( m_TxAD );
        InitLabelText( m_TxAP );
        InitLabelText( m_TxArmor );
        InitLabelText( m_TxRegist );
        InitLabelText( m_TxHpRegen );
        InitLabelText( m_TxManaRegen );
        InitLabelText( m_TxStr );
        InitLabelText( m_TxAgi );
        InitLabelText( m_TxInt );
        InitLabelText( m_TxStamina );
        InitLabelText( m_TxArmorPass );
        InitLabelText( m_TxMagicPass );
        InitLabelText( m_TxAttackSpeed );
        InitLabelText( m_TxSpeed );
        InitLabelText( m_TxCritical );
        InitLabelText( m_TxCriticalDamage );
        InitLabelText( m_TxADDrain );
        InitLabelText( m_TxAPDrain );
        InitLabelText( m_TxCoolTime );
        InitLabelText( m_TxStrong );
        InitLabelText( m_TxRegistFire );
        InitLabelText( m_TxRegistWater );
        InitLabelText( m_TxRegistWind );
        InitLabelText( m_TxRegistEarth );
        InitLabelText( m_TxRegistLight );
        InitLabelText( m_TxRegistDardk );
    }

    /// <summary>
    /// Only the first two slots are touched: slot 0 becomes "0" and slot 1 goes blank, so with no
    /// material character the second column stays empty, and any element from index 2 on keeps its
    /// old text.
    /// </summary>
    private void InitLabelText( UILabel[] label )
    {
        if( label != null )
        {
            for( int i = 0; i < label.Length; ++i )
            {
                switch( i )
                {
					case 0:		label[i].text = "0";		break;
                    case 1:     label[i].text = string.Empty; break;
                }
            }
        }
    }

    IEnumerator UpdateGuiCo()
    {
        // InitGui sets m_bDataCheck to false, so the check below always passes; InitGui also
        // clears old values that a negative stat would otherwise leave on screen.
        InitGui();

        if( m_bDataCheck == false )
        {
            string strnodata = NUtil.Localize( "BuffType_Life" );

            List<NPlayer> compareList = new List<NPlayer>();

            if( NPromoteManager.sm_Instance.m_SelectCharacter != null )
                compareList.Add( NPromoteManager.sm_Instance.m_SelectCharacter );

            // The material character is added only when a selected character exists, so index 1
            // always means the material and it never moves into slot 0.
            if( NPromoteManager.sm_Instance.m_SelectCharacter != null && NPromoteManager.sm_Instance.m_MaterialCharacter != null )
                compareList.Add( NPromoteManager.sm_Instance.m_MaterialCharacter );

            for( int i = 0; i < compareList.Count; ++i )
            {
                if( compareList[i] == null )
                    continue;

                SetLableText( m_TxHP[i], compareList[i].m_Ability.GetLifeMax(), 0 );
                SetLableText( m_TxMana[i], compareList[i].m_Ability.GetManaMax(), 0 );
                SetLableText( m_TxAD[i], compareList[i].m_Ability.GetAdMax(), 0 );
                SetLableText( m_TxAP[i], compareList[i].m_Ability.GetApMax(), 0 );
                SetLableText( m_TxArmor[i], compareList[i].m_Ability.GetArmorMax(), 0 );
                SetLableText( m_TxRegist[i], compareList[i].m_Ability.GetResistMax(), 0 );
                SetLableText( m_TxHpRegen[i], compareList[i].m_Ability.GetRegenLifeMax(), 0 );
                // The last argument picks the format: 1 appends a percent sign, any other value
                // leaves the number bare.
                SetLableText( m_TxManaRegen[i], compareList[i].m_Ability.GetRegenManaMax(), 1 );
                SetLableText( m_TxStr[i], compareList[i].m_Ability.GetStrMax(), 0 );
                SetLableText( m_TxAgi[i], compareList[i].m_Ability.GetAgiMax(), 0 );
                SetLableText( m_TxInt[i], compareList[i].m_Ability.GetIntMax(), 0 );
                SetLableText( m_TxStamina[i], compareList[i].m_Ability.GetStaMax(), 0 );
                
                SetLableText( m_TxArmorPass[i], compareList[i].m_Ability.GetArmorPassMax(), 0 );
                SetLableText( m_TxMagicPass[i], compareList[i].m_Ability.GetResistPassMax(), 0 );
                SetLableText( m_TxAttackSpeed[i], compareList[i].m_Ability.GetAttSecMax(), 0 );
                SetLableText( m_TxSpeed[i], compareList[i].m_Ability.GetSpeedMax(), 0 );
                SetLableText( m_TxCritical[i], compareList[i].m_Ability.GetFatalChanceMax(), 1 );
                SetLableText( m_TxCriticalDamage[i], compareList[i].m_Ability.GetFatalDamagePersentMax(), 1 );
                SetLableText( m_TxADDrain[i], compareList[i].m_Ability.GetAdSuckingMax(), 1 );
                SetLableText( m_TxAPDrain[i], compareList[i].m_Ability.GetApSuckingMax(), 1 );
                SetLableText( m_TxCoolTime[i], compareList[i].m_Ability.GetCoolingMax(), 0 );
                SetLableText( m_TxStrong[i], compareList[i].m_Ability.GetStrongMax(), 0 );
                
                SetLableText( m_TxRegistFire[i], compareList[i].m_Ability.GetResistFireMax(), 0 );
                SetLableText( m_TxRegistWater[i], compareList[i].m_Ability.GetResistWaterMax(), 0 );
                SetLableText( m_TxRegistWind[i], compareList[i].m_Ability.GetResistWindMax(), 0 );
                SetLableText( m_TxRegistEarth[i], compareList[i].m_Ability.GetResistEarthMax(), 0 );
                SetLableText( m_TxRegistLight[i], compareList[i].m_Ability.GetResistLightMax(), 0 );
                SetLableText( m_TxRegistDardk[i], compareList[i].m_Ability.GetResistDarkMax(), 0 );
            }
            ResetPosition();

			// Set before the panel swap so the inventory is hidden (!true) and the ability panel
			// shown (true).
			m_bDataCheck = true;

            if( m_uiInven != null )
                ShowTweenAlpha(m_uiInven, !m_bDataCheck);

            if (m_uiAbility != null)
                ShowTweenAlpha(m_uiAbility, m_bDataCheck);
        }

		// Nothing is awaited, so the whole refresh finishes within the StartCoroutine call.
		yield break;
	}

    #region public func

    /// <summary>
    /// Null labels and negative values leave the label unchanged and return false. Otherwise the
    /// value is turned into a string by NEncoder.Int32ToStr and formatted by NUtil.GetMoneyString,
    /// with "%" added when type is 1.
    /// </summary>
    public bool SetLableText( UILabel label, int value, int type )
    {
        bool bSet = false;

        if( label != null && value >= 0 )
        {
            string text = string.Empty;

            bSet = true;

            switch (type)
            {  
				default:	text = NUtil.GetMoneyString( NEncoder.Int32ToStr( value ) );		label.text = text;		break;
				case 1:		text = NUtil.GetMoneyString( NEncoder.Int32ToStr( value ) );	label.text = text + "%";		break;
            }
        }

        return bSet;
    }

    /// <summary>
    /// Formats with two decimals and group separators for the current culture, e.g. 12.345 becomes
    /// "12.35", or "12.35%" with type 1; null labels and negative values return false and change
    /// nothing.
    /// </summary>
    public bool SetLableText( UILabel label, float value, int type )
    {
        bool bSet = false;

        if( label != null && value >= 0 )
        {
			string str = string.Format( "{0:N2}", value );

            bSet = true;
            
            switch( type )
            {
                default: label.text = str; break;
                case 1: label.text = str + "%"; break;
            }
        }

        return bSet;
    }

    /// <summary>
    /// Repositions the grid's children first, then resets the scroll view so it starts from its
    /// beginning against the new layout.
    /// </summary>
    public void ResetPosition()
    {
        if( m_Grid != null )
            m_Grid.Reposition();

        if( m_ScrollView != null )
            m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// Clears m_bDataCheck so the next StartUpdateGuiCo refills the labels, then shows the
    /// inventory panel and hides the ability panel.
    /// </summary>
    public void OnClick_Close()
    {
        m_bDataCheck = false;

        if (m_uiInven != null)
            ShowTweenAlpha(m_uiInven, !m_bDataCheck);

        if (m_uiAbility != null)
            ShowTweenAlpha(m_uiAbility, m_bDataCheck);
    }

	/// <summary>
	/// Activates or deactivates the object first, then sets the fade to run 0 to 1 when showing or
	/// 1 to 0 when hiding; ResetToBeginning rewinds the tween to its from value and enabling the
	/// component plays it.
	/// </summary>
	public void ShowTweenAlpha(TweenAlpha alpha, bool show)
	{
		if (alpha != null)
		{
			alpha.gameObject.SetActive(show);

			if (show == true)
			{
				alpha.from = 0.0f;
				alpha.to = 1.0f;
			}
			else
			{
				alpha.from = 1.0f;
				alpha.to = 0.0f;
			}

			alpha.ResetToBeginning();

			alpha.enabled = true;
		}
	}

    #endregion public func
}
