/*
 * Opens a detail dialog when a chat link is clicked. Type picks the dialog (1 for an item, 2 for a
 * card) and Index picks the data record. The dialog is created as a child of the object named "UI
 * Camera" and is filled by a coroutine started on this component. Unity stops such coroutines if
 * this chat item is destroyed or deactivated before they finish.
 */
using UnityEngine;

public class NChatItem : MonoBehaviour
{
    /// <summary>
    /// OnClick_link opens the item dialog for 1 and the card dialog for 2; any other value ends
    /// after the camera lookup with nothing opened.
    /// </summary>
    public byte Type = 0;
    /// <summary>
    /// Key passed to FindItemData when Type is 1 or to FindCardData when Type is 2.
    /// </summary>
    public int Index = 0;

    // Use this for initialization
    void Start () {
    
    }

    // Update is called once per frame
    void Update () {
    
    }

    public void OnClick_link()
    {
        Debug.Log("OnClick_link : " + Type + "," + Index);
        // The dialog needs this object as its parent, so a missing camera ends the click before
        // any asset is loaded.
        GameObject commonRoot = GameObject.Find("UI Camera");

        if(commonRoot == null)
        {
            Debug.Log("not exist UI Camera.");
            return;
        }

        switch (Type)
        {
            case 1: // used item
                {
                    NItemData data = NDataManager.sm_Instance.FindItemData(Index);

                    if (data == null)
                    {
                        Debug.Log("item data is null");
                    }

                    NItemInstance item = new NItemInstance(data);

                    GameObject item_info_dlg_prefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/chat/NPanelChatItemInfoDlgGuiPrefab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                    if (item_info_dlg_prefab == null)
                    {
                        Debug.LogError("Gui res cant find bundle/gui/chat/NPanelChatItemInfoDlgGuiPrefab.prefab");
                        return;
                    }

                    GameObject go_item_dlg = NGuiBase.AddChild(commonRoot, item_info_dlg_prefab, false);

                    if (go_item_dlg == null)
                    {
                        return;
                    }

                    NPanelItemInfoDlgGui panel_item = go_item_dlg.GetComponent<NPanelItemInfoDlgGui>();
                    // The fill coroutine runs on this NChatItem rather than on the dialog, so its
                    // lifetime is tied to this chat item.
                    StartCoroutine(panel_item.UpdatePanelItemInfoDlgCo(item));
                }
                break;

            case 2: // used card
                {
                    GameObject chatcard_Info_dlg_prefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/chat/NPanelChatCardInfoDlgGuiPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                    if (chatcard_Info_dlg_prefab == null)
                    {
                        Debug.LogError("Gui res cant find bundle/gui/chat/NPanelChatCardInfoDlgGuiPreFab.prefab");
                        return;
                    }

                    GameObject go_dlg = NGuiBase.AddChild(commonRoot, chatcard_Info_dlg_prefab, false);
                    if (go_dlg == null)
                    {
                        return;
                    }

                    // The dialog has already been added at this point, so each early return below
                    // leaves it in place without card data.
                    if(NDataManager.sm_Instance == null)    {   return; }

                    NCardData data = NDataManager.sm_Instance.FindCardData(Index);

                    if (data == null)   {   return; }

                    NCardInstance tempCardInst = new NCardInstance(data.m_CardIndex);
                    // A player object is built from the card index and passed to the panel's fill
                    // coroutine, and NPanelCharDetail.m_ChatCharObj keeps a reference to it once
                    // the coroutine has started.
                    GameObject PlayerChatCharacter = NCardData.CreatePlayer();
                    PlayerChatCharacter.GetComponent<NPlayer>().BuildPlayer(tempCardInst, false, null,false);
                    PlayerChatCharacter.GetComponent<NPlayer>().ClearModel();

                    NPanelCharDetail CardInfo = go_dlg.GetComponent<NPanelCharDetail>();
                    StartCoroutine(CardInfo.UpdateNPanelChatCardDatailCo(PlayerChatCharacter.GetComponent<NPlayer>()));
                    NPanelCharDetail.m_ChatCharObj = PlayerChatCharacter;
                }
                break;
        }
    }
}
