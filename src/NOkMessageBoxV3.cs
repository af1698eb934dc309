/*
 * Shows a confirmation dialog under the "UI Camera" object with a caption, a message and one item.
 * How the item's name and count are printed depends on its type. Static fields track the single
 * open box and its callback, and opening first closes any previous box. Execute runs the callback
 * once, clears it and then closes the box.
 */
using UnityEngine;

public class NOkMessageBoxV3 : NGuiBase 
{
	public static GameObject	sm_OkMessageBox			= null;
	public static NEventDelegate	sm_OkMessageBoxEvent;
	public UILabel				m_Caption;
	public UILabel				m_Message;
	public UITable				m_Table;
	public NUpdateItemInfo		m_ItemInfo;

	protected override void Start()
	{
		base.Start();
	}
	public void Execute()
	{

		// The callback runs before it is cleared, and only Execute runs it.
		if (sm_OkMessageBoxEvent != null)
		{
			sm_OkMessageBoxEvent.Execute();
			sm_OkMessageBoxEvent		= null;
		}
		OnClick_Close();
	}

	public static void OpenMessageBox(string cationText, string contentText, NItemInstance item,
	                                  MonoBehaviour callbackObj = null, string callbackFunc = "")
	{
		// The previous box and its callback are dropped even if this open fails later.
		CloseMessageBox();

		GameObject _camera = GameObject.Find("UI Camera");
		if(_camera == null)
		{
			Debug.Log("OpenMessageBox::UI Camera found failed.");
			return;
		}

		GameObject msgAsset = AssetLoader.LoadAsset<GameObject>("Resources/Prefabs/UI/MsgBox/NOkMessageBoxV3PreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
		if(msgAsset == null)
		{
			Debug.Log("OpenMessageBox:: Resources/Prefabs/UI/MsgBox/NOkMessageBoxV3PreFab.prefab not found.");
			return;
		}

		sm_OkMessageBox = AddChild(_camera, msgAsset, false);
		// Stays null when instantiation fails, which skips all label and item setup.
		NOkMessageBoxV3 msgInst = null;
		
		if(sm_OkMessageBox != null)
		{
			msgInst = sm_OkMessageBox.GetComponent<NOkMessageBoxV3>();
		}
		
		if(msgInst != null)
		{
			//	Change cation text
			if(msgInst.m_Caption != null)
			{
				msgInst.m_Caption.text = cationText;
			}
			
			//	Change content text
			if(msgInst.m_Message != null)
			{
				msgInst.m_Message.text = contentText;
			}
			
			if( msgInst.m_ItemInfo != null )
			{
				// Example: Gold prints only the count, NorCardLottery prints only the name, and
				// any type not listed prints both name and count.
				NItemType	type	= item.GetItemType();
				
				switch( type )
				{
				case NItemType.Crystal:			// 크리스탈.
				case NItemType.Dagger:			// 대거 ( 단검 )
				case NItemType.Flag:			// 깃발.
				case NItemType.Gold:			// 골드 : 재화.
				case NItemType.Ruby:			// 루비 : 재화.
				case NItemType.Diamond:			// 다이아몬드
				case NItemType.Medal:			// 충성도 메달
				case NItemType.LightKey:		// 빛의 열쇠.
				case NItemType.Portal:			// 포탈(차원의틈)
				case NItemType.Skull:			// Combo for skull
				case NItemType.DailyDungeon:	// 일일던젼
				case NItemType.Honor:			// 차원의틈 보상 ( 명예 )
				case NItemType.Scales:			// 저울
						msgInst.m_ItemInfo.m_NameType	= NUpdateItemInfo.NamePrintType.Count;		// 수량만 출력한다.
						break;
					
				case NItemType.PeriodCardLottery:
				case NItemType.PeriodItemLottery:
				case NItemType.HighCardLottery:
				case NItemType.HighItemLottery:			
				case NItemType.NorCardLottery:
				case NItemType.NorItemLottery:
					msgInst.m_ItemInfo.m_NameType	= NUpdateItemInfo.NamePrintType.NameOnly;	// 이름만 출력한다.
					break;
					
				default:
					msgInst.m_ItemInfo.m_NameType	= NUpdateItemInfo.NamePrintType.NameCount;
					break;
				}
				
				
				//	Show item
				msgInst.m_ItemInfo.Item_Inst	= item;
			}
			
			if(msgInst.m_Table != null)
			{
				// Lays the table out again after the texts and item have changed.
				msgInst.m_Table.Reposition();
			}
		}

		// A callback is kept only when there is an object and a non-empty method name.
		if (callbackObj != null && callbackFunc != string.Empty)
		{
			sm_OkMessageBoxEvent = new NEventDelegate(callbackObj, callbackFunc);
		}
		else
		{
			sm_OkMessageBoxEvent		= null;
		}

		
	}	// end of function OpenMessageBox

	public static void CloseMessageBox()
	{
		if(sm_OkMessageBox != null)
		{
			GameObject.Destroy( sm_OkMessageBox );
		}

		sm_OkMessageBox = null;
		sm_OkMessageBoxEvent		= null;
	}

}
