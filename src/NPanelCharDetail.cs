/*
 * Fills a character detail panel from an NPlayer: card level, enhancement, troop number, name,
 * star row, portrait, and a base/bonus pair of labels for each combat stat read from the player's
 * NAbilityBase. While the panel exists it is registered in the static sm_Instance, which lets
 * other code reach it and call UpdateNPanelCharDetail or start one of the two coroutines that wrap
 * it. The player passed in is kept in m_Player so that ReflashPanelCharDetailCo can redraw the
 * same player later. Closing destroys the panel and, when present, the shared m_ChatCharObj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPanelCharDetail : NGuiBase
{
	/// <summary>
	/// Holds whichever panel ran Awake last; destroying any panel sets it back to null.
	/// </summary>
	public static NPanelCharDetail sm_Instance = null;	
	
	/// <summary>
	/// Parent whose children are the star icons; UpdateNPanelCharDetail turns on the first
	/// GetTotalStar() children and turns off the rest.
	/// </summary>
	GameObject m_StarGroup;
	
	/// <summary>
	/// Last player passed to UpdateNPanelCharDetail, kept even when it is null;
	/// ReflashPanelCharDetailCo redraws from it.
	/// </summary>
	NPlayer		m_Player;
	UISprite	m_spCardPic;

	/// <summary>
	/// Every label below is optional: each one is null-checked before use, so a panel without a
	/// label skips that value. Each stat has a base label and an ...Add label, and the ...Add label
	/// only shows a positive bonus.
	/// </summary>
	UILabel		m_TxEnhance;
	UILabel		m_TxLevel;
	UILabel		m_TxTroop;
	UILabel		m_TxCardName;
	UILabel		m_TxCardLevel;
	
	UILabel		m_TxLife;
	UILabel		m_TxLifeAdd;
	
	UILabel		m_TxMana;
	UILabel		m_TxManaAdd;
	
	UILabel		m_TxAd;
	UILabel		m_TxAdAdd;
	
	UILabel		m_TxAp;
	UILabel		m_TxApAdd;
	
	UILabel		m_TxArmor;
	UILabel		m_TxArmorAdd;
	
	UILabel		m_TxResist;
	UILabel		m_TxResistAdd;
	
	UILabel		m_TxAttSpeed;
	UILabel		m_TxAttSpeedAdd;
	
	UILabel		m_TxCriChance;
	UILabel		m_TxCriChanceAdd;
	
	UILabel		m_TxCriDamage;
	UILabel		m_TxCriDamageAdd;
	
	UILabel		m_TxSpeed;
	UILabel		m_TxSpeedAdd;
	
	UILabel		m_TxAdSucking;
	UILabel		m_TxAdSuckingAdd;
	
	UILabel		m_TxApSucking;
	UILabel		m_TxApSuckingAdd;
	
	UILabel		m_TxArmorPass;
	UILabel		m_TxArmorPassAdd;
	
	UILabel		m_TxMagicPass;
	UILabel		m_TxMagicPassAdd;
	
	UILabel		m_TxCooling;
	UILabel		m_TxCoolingAdd;
	
	UILabel		m_TxStrong;
	UILabel		m_TxStrongAdd;
	
	UILabel		m_TxRegenLife;
	UILabel		m_TxRegenLifeAdd;
	
	UILabel		m_TxRegenMana;
	UILabel		m_TxRegenManaAdd;
	
	/// <summary>
	/// Static, so every panel shares it; OnClick_Close destroys it together with the panel.
	/// </summary>
	public static GameObject m_ChatCharObj;

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start ()
	{
		base.Start();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void UpdateNPanelCharDetail( NPlayer nPlayer )
	{
		// Stored before the null check, so passing null also clears m_Player, and a later refresh
		// then only logs.
		m_Player = nPlayer;
		if(m_Player == null)
		{
			Debug.Log("UpdateNPanelCharDetail::NPlyaer is null");
			return;
		}
		
		NAbilityBase PlayerAbility = nPlayer.m_Ability;
		// With no ability data the method returns before it touches any label, so the panel keeps
		// whatever it showed before.
		if(PlayerAbility == null)
		{
			Debug.Log("UpdateNPanelCharDetail::m_PlayerAbility is null");
			return;
		}
		   
		
		if(m_TxLevel != null)
		{
			m_TxLevel.text = NEncoder.Int32ToStr(nPlayer.CardInst.Level);
		}
		
		if(m_TxEnhance != null)
		{
			// Only a positive enhancement is shown, e.g. 3 gives "+3"; zero leaves the label
			// empty.
			if(nPlayer.CardInst.GetCardEnhance() > 0)
			{
				
				m_TxEnhance.text = "+" + NEncoder.Int32ToStr(nPlayer.CardInst.GetCardEnhance());
			}
			else
			{
				m_TxEnhance.text = "";
			}
		}
		
		if(m_TxTroop != null)
		{
			// A troop number of zero or less is shown as "-" instead of the number.
			if(nPlayer.CardInst.GetTroopNo(TroopType.Troop_Base) > 0)
			{
				m_TxTroop.text = nPlayer.CardInst.GetTroopNo(TroopType.Troop_Base).ToString();
			}
			else
			{
				m_TxTroop.text = "-";
			}
		}
		
		if(m_TxCardName != null)
		{
			m_TxCardName.text = nPlayer.CardInst.GetCardName();
		}
		
		if(m_TxCardLevel != null)
		{
			m_TxCardLevel.text = NEncoder.Int32ToStr(nPlayer.CardInst.Level);
		}
		
		// Uses Unity's object test, so a destroyed group is skipped. Example: totalStar 3 with
		// five children turns on children 0 to 2 and turns off 3 and 4. Zero or less turns all of
		// them off, and more than the child count turns all of them on.
		if( m_StarGroup)
		{
			int totalStar = nPlayer.GetTotalStar();
			for(int i = 0; i < m_StarGroup.transform.childCount; i++)
			{
				Transform star = m_StarGroup.transform.GetChild(i);
				
				if(totalStar > i)
				{
					star.gameObject.SetActive(true);
				}
				else
				{
					star.gameObject.SetActive(false);
				}
			}
		}
		
		if(m_spCardPic != null)
		{
			// The atlas is assigned before the sprite name, so the name refers to the new card's
			// atlas.
			m_spCardPic.atlas = nPlayer.CardInst.GetCardAtlas();
			m_spCardPic.spriteName = nPlayer.CardInst.GetCardSpriteName();
		}
		
		// Scratch value reused by each integer stat in turn.
		int IntResult = 0;
		
		if(m_TxLife != null)
		{
			IntResult = PlayerAbility.GetLifeMax();
			m_TxLife.text = NEncoder.Int32ToStr(IntResult);
		}
		
		if(m_TxLifeAdd != null)
		{
			// A bonus is shown as "+N" only when it is positive, e.g. 120 gives "+120"; a bonus of
			// zero or less leaves the label empty. Every ...Add label below follows this rule.
			IntResult = PlayerAbility.GetLifeAdd(null,0.0f);
			if(IntResult > 0)
			{
				m_TxLifeAdd.text = "+" + NEncoder.Int32ToStr(IntResult);
			}
			else
			{
				m_TxLifeAdd.text = "";
			}
		}
		
		if(m_TxMana != null)
		{
			IntResult = PlayerAbility.GetManaMax();
			m_TxMana.text = NEncoder.Int32ToStr(IntResult);
		}
		
		if(m_TxManaAdd != null)
		{
			IntResult = PlayerAbility.GetManaAdd(null,0.0f);
			if(IntResult > 0)
			{
				m_TxManaAdd.text = "+" + NEncoder.Int32ToStr(IntResult);
			}
			else
			{
				m_TxManaAdd.text = "";
			}
		}
		
		if(m_TxAd != null)
		{
			IntResult = PlayerAbility.GetAdMax();
			m_TxAd.text = NEncoder.Int32ToStr(IntResult);
		}
		
		if(m_TxAdAdd != null)
		{
			IntResult = PlayerAbility.GetAdAdd(null,0.0f);
			if(IntResult > 0)
			{
				m_TxAdAdd.text = "+" + NEncoder.Int32ToStr(IntResult);
			}
			else
			{
				m_TxAdAdd.text = "";
			}
		}
		
		if(m_TxAp != null)
		{
			IntResult = PlayerAbility.GetApMax();
			m_TxAp.text = NEncoder.Int32ToStr(IntResult);
		}
		
		if(m_TxApAdd != null)
		{
			IntResult = PlayerAbility.GetApAdd(null,0.0f);
			if(IntResult > 0)
			{
				m_TxApAdd.text = "+" + NEncoder.Int32ToStr(IntResult);
			}
			else
			{
				m_TxApAdd.text = "";
			}
		}
		
		if(m_TxArmor != null)
		{
			IntResult = PlayerAbility.GetArmorMax();
			m_TxArmor.text = NEncoder.Int32ToStr(IntResult);
		}
		
		if(m_TxArmorAdd != null)
		{
			IntResult = PlayerAbility.GetArmorAdd(null,0.0f);
			if(IntResult > 0)
			{
				m_TxArmorAdd.text = "+" + NEncoder.Int32ToStr(IntResult);
			}
			else
			{
				m_TxArmorAdd.text = "";
			}
		}
		
		if(m_TxResist != null)
		{
			IntResult = PlayerAbility.GetResistMax();
			m_TxResist.text = NEncoder.Int32ToStr(IntResult);
		}
		
		if(m_TxResistAdd != null)
		{
			IntResult = PlayerAbility.GetResistAdd(null,0.0f);
			if(IntResult > 0)
			{
				m_TxResistAdd.text = "+" + NEncoder.Int32ToStr(IntResult);
			}
			else
			{
				m_TxResistAdd.text = "";
			}
		}
		
		// Scratch value for the float stats. Attack speed, move speed, armor and magic pass, and
		// both regen stats print the raw value.
		float fltResult = 0f;
		
		if(m_TxAttSpeed != null)
		{
			fltResult = PlayerAbility.GetAttSecMax();
			m_TxAttSpeed.text = NEncoder.FloatToStr(fltResult);
		}
		
		if(m_TxAttSpeedAdd != null)
		{
			fltResult = PlayerAbility.GetAttSecAdd(null,0);
			if(fltResult > 0)
			{
				m_TxAttSpeedAdd.text = "+" + NEncoder.FloatToStr(fltResult);
			}
			else
			{
				m_TxAttSpeedAdd.text = "";
			}
		}
		
		if(m_TxCriChance != null)
		{
			fltResult = PlayerAbility.GetFatalChanceMax();
			// Ratio stats are treated as fractions, multiplied by 100 for display and given a %
			// sign, so 0.25 is printed as 25 followed by %. Crit damage, both sucking stats,
			// cooling and strong are formatted the same way.
			m_TxCriChance.text = NEncoder.FloatToStr(fltResult * 100f) + "%";
		}
		
		if(m_TxCriChanceAdd != null)
		{
			fltResult = PlayerAbility.GetFatalChanceAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxCriChanceAdd.text = "+" + NEncoder.FloatToStr(fltResult * 100f) + "%";
			}
			else
			{
				m_TxCriChanceAdd.text = "";
			}
		}
		
		if(m_TxCriDamage != null)
		{
			fltResult = PlayerAbility.GetFatalDamagePersentMax();
			m_TxCriDamage.text = NEncoder.FloatToStr(fltResult * 100f) + "%";
		}
		
		if(m_TxCriDamageAdd != null)
		{
			fltResult = PlayerAbility.GetFatalDamagePersentAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxCriDamageAdd.text = "+" + NEncoder.FloatToStr(fltResult * 100f) + "%";
			}
			else
			{
				m_TxCriDamageAdd.text = "";
			}
		}
		
		if(m_TxSpeed != null)
		{
			fltResult = PlayerAbility.GetSpeedMax();
			m_TxSpeed.text = NEncoder.FloatToStr(fltResult);
		}
		
		if(m_TxSpeedAdd != null)
		{
			fltResult = PlayerAbility.GetSpeedAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxSpeedAdd.text = "+" + NEncoder.FloatToStr(fltResult);
			}
			else
			{
				m_TxSpeedAdd.text = "";
			}
		}
		
		if(m_TxAdSucking != null)
		{
			fltResult = PlayerAbility.GetAdSuckingMax();
			m_TxAdSucking.text = NEncoder.FloatToStr(fltResult * 100f) + "%";
		}
		
		if(m_TxAdSuckingAdd != null)
		{
			fltResult = PlayerAbility.GetAdSuckingAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxAdSuckingAdd.text = "+" + NEncoder.FloatToStr(fltResult * 100f) + "%";
			}
			else
			{
				m_TxAdSuckingAdd.text = "";
			}
		}
		
		if(m_TxApSucking != null)
		{
			fltResult = PlayerAbility.GetApSuckingMax();
			m_TxApSucking.text = NEncoder.FloatToStr(fltResult * 100f) + "%";
		}
		
		
		if(m_TxApSuckingAdd != null)
		{
			fltResult = PlayerAbility.GetApSuckingAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxApSuckingAdd.text = "+" + NEncoder.FloatToStr(fltResult * 100f) + "%";
			}
			else
			{
				m_TxApSuckingAdd.text = "";
			}
		}
		
		if(m_TxArmorPass != null)
		{
			fltResult = PlayerAbility.GetArmorPassMax();
			m_TxArmorPass.text = NEncoder.FloatToStr(fltResult);
		}
		
		if(m_TxArmorPassAdd != null)
		{
			fltResult = PlayerAbility.GetArmorPassAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxArmorPassAdd.text = "+" + NEncoder.FloatToStr(fltResult);
			}
			else
			{
				m_TxArmorPassAdd.text = "";
			}
		}
		
		if(m_TxMagicPass != null)
		{
			fltResult = PlayerAbility.GetResistPassMax();
			m_TxMagicPass.text = NEncoder.FloatToStr(fltResult);
		}
		
		if(m_TxMagicPassAdd != null)
		{
			fltResult = PlayerAbility.GetResistPassAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxMagicPassAdd.text = "+" + NEncoder.FloatToStr(fltResult);
			}
			else
			{
				m_TxMagicPassAdd.text = "";
			}
		}
		
		if(m_TxCooling != null)
		{
			fltResult = PlayerAbility.GetCoolingMax();
			m_TxCooling.text = NEncoder.FloatToStr(fltResult * 100f) + "%";
		}
		
		if(m_TxCoolingAdd != null)
		{
			fltResult = PlayerAbility.GetCoolingAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxCoolingAdd.text = "+" + NEncoder.FloatToStr(fltResult * 100f) + "%";
			}
			else
			{
				m_TxCoolingAdd.text = "";
			}
		}
		
		if(m_TxStrong != null)
		{
			fltResult = PlayerAbility.GetStrongMax();
			m_TxStrong.text = NEncoder.FloatToStr(fltResult * 100f) + "%";
		}
		
		if(m_TxStrongAdd != null)
		{
			fltResult = PlayerAbility.GetStrongAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxStrongAdd.text = "+" + NEncoder.FloatToStr(fltResult * 100f) + "%";
			}
			else
			{
				m_TxStrongAdd.text = "";
			}
		}
		
		if(m_TxRegenLife != null)
		{
			fltResult = PlayerAbility.GetRegenLifeMax();
			m_TxRegenLife.text = NEncoder.FloatToStr(fltResult);
		}
		
		if(m_TxRegenLifeAdd != null)
		{
			fltResult = PlayerAbility.GetRegenLifeAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxRegenLifeAdd.text = "+" + NEncoder.FloatToStr(fltResult);
			}
			else
			{
				m_TxRegenLifeAdd.text = "";
			}
		}
		
		if(m_TxRegenMana != null)
		{
			fltResult = PlayerAbility.GetRegenManaMax();
			m_TxRegenMana.text = NEncoder.FloatToStr(fltResult);
		}
		
		if(m_TxRegenManaAdd != null)
		{
			fltResult = PlayerAbility.GetRegenManaAdd(null,0.0f);
			if(fltResult > 0)
			{
				m_TxRegenManaAdd.text = "+" + NEncoder.FloatToStr(fltResult);
			}
			else
			{
				m_TxRegenManaAdd.text = "";
			}
		}
	}
	
	
	public IEnumerator UpdateNPanelChatCardDatailCo(NPlayer player) 
	{
		// Defers the refresh until the end of the frame in which the coroutine started. The final
		// yield keeps the coroutine alive for one more frame.
		yield return new WaitForEndOfFrame();
		
		UpdateNPanelCharDetail(player);

		yield return null;
	}
	
	public IEnumerator ReflashPanelCharDetailCo()
	{
		// Redraws with the stored m_Player; when that is null the update only logs and returns.
		UpdateNPanelCharDetail(m_Player);

		yield return null;
	}
	
	public override void OnClick_Close()
	{
		// Unity's object test skips a chat character that is null or already destroyed.
		if(m_ChatCharObj)
			Destroy(m_ChatCharObj);
		
		Destroy(gameObject);
	}
}
