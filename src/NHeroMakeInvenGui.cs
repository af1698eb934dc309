/*
 * Scroll list of card preview rows built from card data ids, with single selection. SetCardInfo
 * looks up the card data, adds a row, gives it a new card instance and appends it to m_HeroCard;
 * SetSelectCard marks the matching row and records its index.
 */
using UnityEngine;

public class NHeroMakeInvenGui : NAddScrollViewItem
{
						public NCardData						m_SelectCardData	= null;
	[HideInInspector]	public NUpdateCardInstInfo				m_SelectCard		= null;
	[HideInInspector]	public System.Collections.Generic.List<NUpdateCardInstInfo>	m_HeroCard	= new System.Collections.Generic.List<NUpdateCardInstInfo>();

	/// <summary>
	/// -1 until a row is selected; it keeps its last value if a later card passed in is not in the
	/// list.
	/// </summary>
	[HideInInspector]	public int								m_SelectIdx			= -1;	
	public static NHeroMakeInvenGui							sm_Instance			= null;

	private void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start ()
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	/// <summary>
	/// 수정 - 데이터 카드 관리의 인스턴스 방식변경 데이터 주입으로 변경 instanceData -> CardInfo
	/// </summary>
	/// <param name="cardIdx"></param>
	public void SetCardInfo(int cardIdx)
	{		
		NUpdateCardInstInfo data = null;

		if( NDataManager.sm_Instance != null )
		{
			NCardData card = NDataManager.sm_Instance.FindCardData(cardIdx);
			if( card != null )
			{
				// A row is added only when the card data exists, but the list is repositioned
				// either way.
				GameObject ob = AddItemSelf();
				if(ob == null)
				{				
					Debug.Log("Not Find Object");
				}
				else
				{
					data = ob.GetComponent<NUpdateCardInstInfo>();
					if(data != null)
					{
						NCardInstance instData = new NCardInstance( card );
						data.Card_Inst = instData;
						data.IsPostCheck = true;
						m_HeroCard.Add(data);
					}
				}			
			}

			ResetPosition();
		}
	}

	public void SetSelectCard(NUpdateCardInstInfo data)
	{
		if(data != null && m_HeroCard != null)
		{
			m_SelectCard = data;
			
			for(int i =0; i<m_HeroCard.Count;i++)
			{
				bool bSelected = false;
				// Rows are compared by reference.
				if(data == m_HeroCard[i])
				{
					bSelected = true;
					m_SelectIdx = i;
				}
				else
				{
					bSelected = false;
				}
				
				m_HeroCard[i].SetSelected(bSelected);
			}
		}
	}
}
