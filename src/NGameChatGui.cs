/*
 * A chat window that lists chat lines in an NGUI grid inside a scroll view. add_chat caps the list
 * at 30 entries by destroying the oldest. It then builds a plain, item or card line by filling in
 * a chat item prefab and adding it under the grid. Item and card lines lay out their labels left
 * to right from measured widths. UpdateChatItemGui repositions the grid and scroll view, and
 * UpdateChatGuiCo does the same at the end of a frame after refreshing the channel label.
 */
using UnityEngine;
using System;
using System.Collections;

//--------------------------------------------------------------
public class NGameChatGui : NGuiBase
{
	//--------------------------------------------------------------
	public static NGameChatGui sm_NGameChatGui = null;
	public UILabel channel_label;

	//--------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
		// Set in Start rather than Awake, so it stays null until the window's Start runs.
		sm_NGameChatGui = this;
	}

	//--------------------------------------------------------------
	protected void OnDestroy()
	{
		sm_NGameChatGui = null;
	}
	
	//--------------------------------------------------------------
	void Update()
	{
	}

	//--------------------------------------------------------------
	public IEnumerator UpdateChatGuiCo()
	{
		// Waiting until the end of the frame lets objects destroyed earlier in the frame, such as
		// a trimmed chat line, leave the grid before it is repositioned.
		yield return new WaitForEndOfFrame();

		ChangeChannel(NChatManager.Channel);
		UpdateChatItemGui();

		yield return null;
	}

	// 목록 갱신
	//--------------------------------------------------------------
	public void UpdateChatItemGui()
	{
		// The grid order is fixed before the scroll position is reset, and both lookups expect the
		// window to contain a grid and a scroll view.
		UIGrid grid = base.transform.GetComponentInChildren<UIGrid>();
		grid.Reposition();
		UIScrollView scroll_view = base.transform.GetComponentInChildren<UIScrollView>();
		scroll_view.ResetPosition();
	}

	// 닫기
	//--------------------------------------------------------------
	public void CloseChatGui()
	{
		gameObject.SetActive(false);
		PlayCloseSound();
	}

	//--------------------------------------------------------------
	public void ChangeChannel(long channel_number)
	{
		if (channel_label == null)
		{
			Debug.Log("chat channel label is null");
			return;
		}
		// For example, channel 3 shows "3 " followed by the localized channel text.
		string s = channel_number.ToString() + " " + NUtil.Localize("번 채널");

		channel_label.text = s;
	}

	//--------------------------------------------------------------
	public void OnClick_ChangeChannel()
	{
		GameObject main_camera = GameObject.Find("UI Camera");
		if (main_camera == null)
		{
			Debug.Log("not exist UI Camera.");
			return;
		}

		string file_name = "bundle/gui/chat/NPanelChannelWindowPreFab.prefab";
		GameObject window_prefeb = AssetLoader.LoadAsset<GameObject>(file_name, true, GameLoad.CachingType.Mortality_LoadStep);
		if (window_prefeb == null)
		{
			Debug.LogError("Gui res cant find " + "bundle/gui/chat/NPanelChatItemInfoDlgGuiPrefab.prefab");
			return;
		}
		// The channel window is attached under the UI camera object, not under this chat window.
		GameObject window_object = NGuiBase.AddChild(main_camera, window_prefeb, false);
		if (window_object == null)
		{
			return;
		}
		NPanelChannelWindow channel_window = window_object.GetComponent<NPanelChannelWindow>();
	}

	//--------------------------------------------------------------
	public void add_chat(tsChatData chatdata, bool bUpdate)
	{
		UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
		// Keeps at most 30 lines. At 30 or more, the first child, which is the oldest line, is
		// destroyed before the new one is added.
		if (grid.GetChildList().Count >= 30)
		{
			Transform child = grid.GetChild(0);
			Destroy(child.gameObject);
		}

		// Type 0 is plain text, 1 an item line and 2 a card line; any other type adds nothing.
		switch (chatdata.chat_type)
		{
		case 0:
				add_normal_chat(chatdata.nick_name, chatdata.chat);
				break;
		case 1:
				add_item_chat(chatdata.nick_name, chatdata.index, chatdata.get_type);
				break;
		case 2:
				add_card_chat(chatdata.nick_name, chatdata.index, chatdata.get_type);
				break;
		}

		// Passing false skips the relayout, leaving it to a later UpdateChatItemGui call.
		if (bUpdate)
			UpdateChatItemGui();
	}

	//--------------------------------------------------------------
	private void add_normal_chat(string nick_name, string chat)
	{
		UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			Debug.Log("chat grid is null");
			return;
		}

		string file_name = "bundle/gui/chat/NChatItemPreFab.prefab";
		// The labels are set on the loaded prefab itself before it is passed to AddChild under the
		// grid.
		GameObject item_prefeb = AssetLoader.LoadAsset<GameObject>(file_name, true, GameLoad.CachingType.Mortality_LoadStep);
		if (item_prefeb == null)
		{
			return;
		}

		// Plain lines hide the card name label and its backing.
		item_prefeb.transform.Find("card label").gameObject.SetActive(false);
		item_prefeb.transform.Find("card back").gameObject.SetActive(false);

		UILabel id_label = item_prefeb.transform.Find("id label").gameObject.GetComponent<UILabel>();
		id_label.text = nick_name;
		// Clearing the width lets MakePixelPerfect size the label to its text, so the width read
		// next is the text's width.
		id_label.width = 0;
		id_label.MakePixelPerfect();

		UISprite id_underline = item_prefeb.transform.Find("id underline").gameObject.GetComponent<UISprite>();
		id_underline.width = id_label.width;

		Transform chat_label_trans = item_prefeb.transform.Find("chat label");
		UILabel chat_label = chat_label_trans.gameObject.GetComponent<UILabel>();
		chat_label.text = " : " + chat;
		chat_label.width = 0;
		chat_label.MakePixelPerfect();

		Vector3 chat_label_pos = chat_label_trans.localPosition;
		// The message starts where the nickname ends. A nickname at x 10 with width 80 puts the
		// message at x 90.
		chat_label_pos.x = id_label.transform.localPosition.x + id_label.width;
		chat_label_trans.localPosition = chat_label_pos;

		NGuiBase.AddChild(grid.gameObject, item_prefeb, false);
	}

	//--------------------------------------------------------------
	private void add_item_chat(string nick_name, int item_idx, byte get_type)
	{
		UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			Debug.Log("chat grid is null");
			return;
		}
		if (NDataManager.sm_Instance == null)
			return;
		NItemData item_data = NDataManager.sm_Instance.FindItemData(item_idx);
		if (item_data == null)
			return;

		string file_name = "bundle/gui/chat/NChatItemPreFab.prefab";
		GameObject item_prefeb = AssetLoader.LoadAsset<GameObject>(file_name, true, GameLoad.CachingType.Mortality_LoadStep);
		if (item_prefeb == null)
		{
			return;
		}

		// Type and Index on NChatItem record what was announced: type 1 with the item index.
		NChatItem chat_item = item_prefeb.GetComponent<NChatItem>();
		chat_item.Type = 1;
		chat_item.Index = item_idx;

		// Item lines have no card backing.
		item_prefeb.transform.Find("card back").gameObject.SetActive(false);

		UILabel id_label = item_prefeb.transform.Find("id label").gameObject.GetComponent<UILabel>();
		id_label.text = nick_name;
		id_label.width = 0;
		id_label.MakePixelPerfect();

		UISprite id_underline = item_prefeb.transform.Find("id underline").gameObject.GetComponent<UISprite>();
		// The underline is sized before the suffix is appended, so it covers only the nickname.
		id_underline.width = id_label.width;

		// The label is measured again with the suffix, so the next label starts after the full
		// text.
		id_label.text += string.Format("{0} ", NUtil.Localize("Label_To_UserNickName"));
		id_label.width = 0;
		id_label.MakePixelPerfect();

		Transform card_label_trans = item_prefeb.transform.Find("card label");
		UILabel card_label = card_label_trans.gameObject.GetComponent<UILabel>();
		BoxCollider card_collider = card_label_trans.gameObject.GetComponent<BoxCollider>();

		card_label_trans.gameObject.SetActive(true);
		// Formatted from a localized pattern with the item grade and the item name.
		card_label.text = string.Format(NUtil.Localize("Fomat_Chat_Get_Grade"), item_data.m_ItemGrade, item_data.GetItemNameNS());
		card_label.width = 0;
		card_label.MakePixelPerfect();

		Vector3 card_label_pos = card_label_trans.localPosition;
		card_label_pos.x = id_label.transform.localPosition.x + id_label.width;
		card_label_trans.localPosition = card_label_pos;

		// The collider spans the measured name width, centred at half of it. A 120-wide label gets
		// size x 120 and centre x 60, so it covers 0 to 120 along x.
		Vector3 collider_size = card_collider.size;
		collider_size.x = card_label.width;
		card_collider.size = collider_size;

		Vector3 collider_center = card_collider.center;
		collider_center.x = (card_label.width * 0.5f);
		card_collider.center = collider_center;

		Transform chat_label_trans = item_prefeb.transform.Find("chat label");
		UILabel chat_label = chat_label_trans.gameObject.GetComponent<UILabel>();

		chat_label_trans.gameObject.SetActive(true);
		// Get types 0 and 1 pick localized suffixes; any other value leaves the text empty.
		switch (get_type)
		{
		case 0:
				chat_label.text = NUtil.Localize("Item_Chat_GetType_01");
				break;
		case 1:
				chat_label.text = NUtil.Localize("Item_Chat_GetType_02");
				break;
		default:
				chat_label.text = string.Empty;
				break;
		}
		chat_label.width = 0;
		chat_label.MakePixelPerfect();

		Vector3 chat_label_pos = chat_label_trans.localPosition;
		// The suffix starts right after the name label, chaining nickname, name and suffix on one
		// line.
		chat_label_pos.x = card_label_trans.localPosition.x + card_label.width;
		chat_label_trans.localPosition = chat_label_pos;

		NGuiBase.AddChild(grid.gameObject, item_prefeb, false);
	}

	//--------------------------------------------------------------
	private void add_card_chat(string nick_name, int card_idx, byte get_type)
	{
		UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
		if (grid == null)
		{
			Debug.Log("chat grid is null");
			return;
		}
		if (NDataManager.sm_Instance == null)
			return;
		NCardData card_data = NDataManager.sm_Instance.FindCardData(card_idx);
		if (card_data == null)
			return;

		string file_name = "bundle/gui/chat/NChatItemPreFab.prefab";
		GameObject item_prefeb = AssetLoader.LoadAsset<GameObject>(file_name, true, GameLoad.CachingType.Mortality_LoadStep);
		if (item_prefeb == null)
		{
			return;
		}

		NChatItem chat_item = item_prefeb.GetComponent<NChatItem>();
		// Marked as type 2 with the card index.
		chat_item.Type = 2;
		chat_item.Index = card_idx;

		UILabel id_label = item_prefeb.transform.Find("id label").gameObject.GetComponent<UILabel>();
		id_label.text = nick_name;
		id_label.width = 0;
		id_label.MakePixelPerfect();

		UISprite id_underline = item_prefeb.transform.Find("id underline").gameObject.GetComponent<UISprite>();
		id_underline.width = id_label.width;

		id_label.text += string.Format("{0} ", NUtil.Localize("Label_To_UserNickName"));
		id_label.width = 0;
		id_label.MakePixelPerfect();

		Transform card_label_trans = item_prefeb.transform.Find("card label");
		UILabel card_label = card_label_trans.gameObject.GetComponent<UILabel>();
		BoxCollider card_collider = card_label_trans.gameObject.GetComponent<BoxCollider>();

		card_label_trans.gameObject.SetActive(true);
		// Cards show the initial grade from the card data together with the card name.
		card_label.text = string.Format(NUtil.Localize("Fomat_Chat_Get_Grade"), card_data.m_InitGrade, card_data.GetCardNameNS());
		card_label.width = 0;
		card_label.MakePixelPerfect();

		Vector3 card_label_pos = card_label_trans.localPosition;
		card_label_pos.x = id_label.transform.localPosition.x + id_label.width;
		card_label_trans.localPosition = card_label_pos;

		Vector3 collider_size = card_collider.size;
		collider_size.x = card_label.width;
		card_collider.size = collider_size;

		Vector3 collider_center = card_collider.center;
		collider_center.x = (card_label.width * 0.5f);
		card_collider.center = collider_center;

		Transform card_back_trans = item_prefeb.transform.Find("card back");
		UISprite card_back = card_back_trans.gameObject.GetComponent<UISprite>();

		card_back_trans.gameObject.SetActive(true);
		// The backing takes the name label's width and position, so it sits behind the card name.
		card_back.width = card_label.width;

		card_back_trans.localPosition = card_label_trans.localPosition;

		Transform chat_label_trans = item_prefeb.transform.Find("chat label");
		UILabel chat_label = chat_label_trans.gameObject.GetComponent<UILabel>();

		chat_label_trans.gameObject.SetActive(true);
		switch (get_type)
		{
		case 0:
				chat_label.text = NUtil.Localize("Item_Chat_GetType_01");
				break;
		case 1:
				chat_label.text = NUtil.Localize("Item_Chat_GetType_02");
				break;
		default:
				chat_label.text = string.Empty;
				break;
		}
		chat_label.width = 0;
		chat_label.MakePixelPerfect();

		Vector3 chat_label_pos = chat_label_trans.localPosition;
		// As with item lines, the suffix follows the card name label.
		chat_label_pos.x = card_label_trans.localPosition.x + card_label.width;
		chat_label_trans.localPosition = chat_label_pos;

		NGuiBase.AddChild(grid.gameObject, item_prefeb, false);
	}
}
