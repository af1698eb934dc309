/*
 * Fills a head-up display for one player from that player's card, covering the level and name
 * labels, a row of grade stars and an element icon. Each widget is updated only if it is assigned.
 * UpdatePlayerHeadUpGui stores the player, makes its game object the attach target and then calls
 * UpdatePlayerInfo, which reads that stored player. UpdatePlayerInfo does nothing until a player
 * with a card instance has been set.
 */
using UnityEngine;

public class NPlayerHeadUpGui : NGuiAttachment
{
	// IE component
	public UIGrid m_starGroup;
	public UITable m_stringTable;
	public UILabel m_txCardName;
	public UILabel m_txLevel;
	public UISprite m_spElement;

	// member val
	protected NPlayer m_Player = null;

	public NPlayer Player
	{
		get { return m_Player; }
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public virtual void UpdatePlayerHeadUpGui(NPlayer nPlayer)
	{
		m_Player = nPlayer;
		m_AttachObj = nPlayer.gameObject;
		UpdatePlayerInfo();
	}

	public void UpdatePlayerInfo()
	{
		if (m_Player == null || m_Player.CardInst == null)
			return;

		if (m_txLevel != null)
			m_txLevel.text = "Lv" + m_Player.CardInst.Level;

		if (m_txCardName != null)
		{
			// With no separate level label the level goes in front of the name, so level 5 gives
			// "Lv.5[ffc820] " followed by the name; the bracketed hex is NGUI colour markup for
			// the name.
			if (m_txLevel == null)
			{
				string lv = "Lv." + m_Player.CardInst.Level;
				m_txCardName.text = lv +"[ffc820] "+ m_Player.CardInst.GetCardName();
			}
			else
			{
				m_txCardName.text = m_Player.CardInst.GetCardName();
			}
		}	

		// The table is repositioned after the label texts change so that its children are laid out
		// again around the new text.
		if (m_stringTable != null)
			m_stringTable.Reposition();

		if (m_starGroup != null)
		{
			// Shows the first N star children, N being the card grade, and hides the rest; with
			// grade 3 and five children, children 0 to 2 are shown and 3 to 4 hidden.
			for (int niter = 0; niter < m_starGroup.transform.childCount; ++niter)
			{
				if (niter < m_Player.CardInst.GetCardGrade())
				{
					m_starGroup.transform.GetChild(niter).gameObject.SetActive(true);
				}
				else
				{
					m_starGroup.transform.GetChild(niter).gameObject.SetActive(false);
				}
			}

			m_starGroup.Reposition();
		}

		if (m_spElement != null)
		{
			// The element icon is hidden in the lobby stage; elsewhere its sprite name is
			// "elemental_" followed by the attribute's ToString text.
			if(NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Lobby)
			{
				m_spElement.gameObject.SetActive(false);
			}
			else
			{
				m_spElement.spriteName = string.Format("elemental_{0}", m_Player.CardInst.CardData.m_Attribute.ToString());
				m_spElement.MakePixelPerfect();
			}
		}
	}
}
