/*
 * Appends one color-tagged text line per damage or recovery event to a scroll grid, numbering the
 * lines with m_Order, which starts at 1 and only grows. When more than 30 children are active, the
 * first active child is destroyed before the new line is added, so the oldest lines drop first.
 * NDeckDamageGuiObj is the item component that holds each line's label.
 */
using UnityEngine;

public class NDeckDamageLogGui : NAddScrollViewItem 
{
	public UILabel					m_TotalDamage;

	int								m_Order = 1;

	protected override void Start()
	{
		base.Start();
	}

	public void OnNotify_Damage(NPlayer attPlayer, NVitalDealType vitalDealType, NPlayer nPlayer, int dealValue, NSkillInstance skillInst)
	{
		// Example: with 31 active lines, the first in child order is removed and the new one
		// brings the count back to 31.
		if(GetActiveChildCnt() > 30)
		{
			for(int i=0; i<mGrid.transform.childCount; i++)
			{
				if(mGrid.transform.GetChild(i).gameObject.active)
				{
					// Deactivated before Destroy, which takes effect only at frame end, so
					// active-child counts already leave it out.
					mGrid.transform.GetChild(i).gameObject.SetActive(false);
					Destroy(mGrid.transform.GetChild(i).gameObject);
					break;
				}
			}
		}

		GameObject guiObj = AddItemSelf();

		if(guiObj != null)
		{
			guiObj.name = m_Order.ToString() + "DamageLog";

			NDeckDamageGuiObj gui = guiObj.GetComponent<NDeckDamageGuiObj>();
			if(gui != null && gui.m_Log != null)
			{
				string vitalDealTypeStr = string.Empty;

				// Picks a color tag and label for the damage kind; any kind not listed gets the
				// white default.
				switch(vitalDealType)
				{
				case NVitalDealType.ApDamage:
					vitalDealTypeStr = "[ffcc00]마법";
					break;
				case NVitalDealType.FireDamage:
					vitalDealTypeStr = "[ff0000]불";
					break;
				case NVitalDealType.WaterDamage:
					vitalDealTypeStr = "[00ffff]물";
					break;
				case NVitalDealType.WindDamage:
					vitalDealTypeStr = "[00ffcc]바람";
					break;
				case NVitalDealType.EarthDamage:
					vitalDealTypeStr = "[ff7f00]땅";
					break;
				case NVitalDealType.DarkDamage:
					vitalDealTypeStr = "[cc00ff]어둠";
					break;
				case NVitalDealType.LightDamage:
					vitalDealTypeStr = "[ffcc7f]빛";
					break;
				case NVitalDealType.CriticalDamage:
					vitalDealTypeStr = "[ff7f00]치명-";
					break;
				case NVitalDealType.Recover:
					vitalDealTypeStr = "[00ff00]회복-";
					break;
				default:
					vitalDealTypeStr = "[ffffff]물리";
					break;
				}

				string attPlayerName = string.Empty;
				if(attPlayer != null)
					attPlayerName = attPlayer.CardInst.CardData.GetCardNameNS();

				string skillName = string.Empty;
				if(skillInst != null)
					skillName = skillInst.m_SkillData.GetSkillName();

				// Order, target card name, amount, attacker name, kind and skill name; attacker
				// and skill stay empty when null, but nPlayer is used without a check.
				gui.m_Log.text = string.Format("{0}:{1} {2} From:{3} {4}-{5}", m_Order, nPlayer.CardInst.CardData.GetCardNameNS(), dealValue, attPlayerName, vitalDealTypeStr, skillName);
				m_Order++;
			}

			if(mGrid)
			{
				// Both requests make the grid lay out again so the new line lands in place.
				mGrid.repositionNow = true;
			}
			// 보기에 좋지 않지만
			RepositionGrid();
		}
	}
}

/// <summary>
/// Item component whose m_Log label receives the text built in OnNotify_Damage.
/// </summary>
public class NDeckDamageGuiObj : MonoBehaviour 
{
	public UILabel					m_Log;

	void Start()
	{

	}
}
