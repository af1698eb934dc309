/*
 * Opens a forum page for a hero card or an item inside an in-app web view dialog. OpenForum pushes
 * the dialog prefab and calls SetUrl. SetUrl shows the matching card or item panel and title, and
 * picks the forum address and forum id from the session's selected server. It then builds a query
 * carrying the user's identifiers, nickname, level, language and an MD5 fingerprint of those
 * values. Hero indices are first advanced to the end of their promotion chain, and the underlying
 * UniWebView's close request closes the dialog.
 */
using UnityEngine;
using System.Security.Cryptography;

public class NForumWebpage : NGuiBase 
{
    public static NForumWebpage sm_Instance = null;
    /// <summary>
    /// Chooses which panel, title and forum id SetUrl uses. Forum_None shows no panel and keeps the
    /// default id.
    /// </summary>
    public enum ForumType : int 
    {
        Forum_None = 0,
        Forum_Item = 1,
        Forum_Hero = 2,
    }
    ForumType m_ForumType = ForumType.Forum_None;

    public UILabel m_txTitle;

    public NUpdateCardInstInfo m_UpdateCardInfo = null;
    public NUpdateItemInfo m_UpdateItemInfo = null;

    public NGreeWebview m_view = null;

    public void Awake()
    {
        sm_Instance = this;

        // Both panels start hidden so SetUrl can show just the one matching the forum type.
        if (m_UpdateCardInfo != null)
        {
            m_UpdateCardInfo.gameObject.SetActive(false);
        }
        if (m_UpdateItemInfo != null)
        {
            m_UpdateItemInfo.gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();

        if (m_view != null && m_view.uniWebViewObject != null)
        {
            m_view.uniWebViewObject.OnWebViewShouldClose += new UniWebView.WebViewShouldCloseDelegate(OnWebViewShouldClose);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;

        if (m_view != null && m_view.uniWebViewObject != null)
        {
            m_view.uniWebViewObject.OnWebViewShouldClose -= new UniWebView.WebViewShouldCloseDelegate(OnWebViewShouldClose);
        }
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        if (m_view != null && m_view.uniWebViewObject != null && m_view.uniWebViewObject == webView)
        {
            OnClick_Close();
            return true;
        }
        return false;
    }

    public void SetUrl(ForumType forumType, int forumIndex)
    {
        if (forumType == ForumType.Forum_Hero)
        {
            // Hero forums are keyed by the last card in the promotion chain, and this final index
            // is also what goes into c1code.
            forumIndex = GetFinalPromoteHero(forumIndex);

            NCardData cardData = NDataManager.sm_Instance.FindCardData(forumIndex);
            if (cardData != null)
            {
                m_UpdateCardInfo.gameObject.SetActive(true);
                m_UpdateCardInfo.Card_Data = cardData;
            }

            if (m_txTitle != null)
            {
                m_txTitle.text = NUtil.Localize("Label_Forum_Hero");
            }
        }
        else if (forumType == ForumType.Forum_Item)
        {
            // FindItemData may return null here; the panel is still shown and given whatever came
            // back.
            NItemData itemData = NDataManager.sm_Instance.FindItemData(forumIndex);
            if (m_UpdateItemInfo != null)
            {
                m_UpdateItemInfo.gameObject.SetActive(true);
                m_UpdateItemInfo.Item_Data = itemData;
            }

            if (m_txTitle != null)
            {
                m_txTitle.text = NUtil.Localize("Label_Forum_Item");
            }
        }
        
        // These defaults are used when there is no session or the selected server is neither TEST
        // nor LIVE.
        string forumURL = "http://forum-test.example:10075/forum/list";

        int forumid = 21;

        if (NSession.sm_Session)
        {
            // Each server has its own forum address and its own forum ids for heroes and items,
            // and Forum_None keeps the default id on either server.
            switch (NSession.sm_Session.UDWSelecteServer)
            {
                case NSession.UDWServerList.TEST:
                {
                    forumURL = "http://forum-test.example:10075/forum/list";

                    if (forumType == ForumType.Forum_Hero)
                    {
                        forumid = 21;
                    }
                    else if (forumType == ForumType.Forum_Item)
                    {
                        forumid = 23;
                    }
                    break;
                }
                case NSession.UDWServerList.LIVE:
                {
                    forumURL = "http://forum.example:10075/forum/list";

                    if (forumType == ForumType.Forum_Hero)
                    {
                        forumid = 22;
                    }
                    else if (forumType == ForumType.Forum_Item)
                    {
                        forumid = 24;
                    }
                    break;
                }
            }
        }

        // The using block disposes of the MD5 object once the hash is built.
        using (MD5 md5Hash = MD5.Create())
        {
            string gusn = string.Empty;
            if (NSession.sm_Session != null && string.IsNullOrEmpty(NSession.sm_Session.SessoinKey) == false)
            {
                // Only the part of the session key before the first ':' is used as gusn, which
                // stays empty without a session.
                gusn = NSession.sm_Session.SessoinKey.Split(':')[0];
            }

            byte unitstat = 1;
            // The query carries the UTF-8 converted nickname, while the hashed string uses the
            // nickname as stored.
            string nick = NUtil.ConvertToUTF8(NUserInstance.sm_Instance.m_NickName);
            // For example, user level 12 gives "Lv.12".
            string level = string.Format("Lv.{0}", NUserInstance.sm_Instance.UserLevel);

            // Concatenated without separators in this order: ssn, gusn, nickname, level text,
            // unitstat. The MD5 of this string is sent as ftt_fp.
            string frontValue = string.Format("{0}{1}{2}{3}{4}", NConstants.sm_Instance.UDW_ssn, gusn, NUserInstance.sm_Instance.m_NickName, level, unitstat);
            string cryProtect = NUtil.GetMd5Hash(md5Hash, frontValue);

            // c2code is fixed at 0 and widx and sort at 1, and the language code is lower-cased.
            string webURL = string.Format("{0}?ssn={1}&=&midx={2}&widx=1&c1code={3}&c2code={4}&gusn={5}&nick={6}&level={7}&unitstat={8}&lang={9}&ftt_fp={10}&sort={11}", forumURL, NConstants.sm_Instance.UDW_ssn, forumid,
                forumIndex,
                0,
                gusn, nick, level, unitstat, NApplication.GetLanguageCode().ToString().ToLower(), cryProtect, 1);


            if (m_view != null && string.IsNullOrEmpty(webURL) == false)
            {
                m_view.SetURL(webURL, true);
            }
        }
    }

    public int GetNextPromoteHero(int cardIndex)
    {
        // Returns the card's m_PromoteIdx, or 0 when the card is not found.
        NCardData cardData = NDataManager.sm_Instance.FindCardData(cardIndex);
        if (cardData != null)
        {
            return cardData.m_PromoteIdx;
        }

        return 0;
    }

    /// <summary>
    /// Follows promotions until a lookup gives 0 or less. For example, 100 → 101 → 102, where 102
    /// has no promotion, returns 102. A card with no promotion, or an unknown index, returns
    /// itself.
    /// </summary>
    public int GetFinalPromoteHero(int cardIndex)
    {
        int defIndex = cardIndex;

        while (true)
        {
            int findIndex = GetNextPromoteHero(defIndex);
            if (findIndex > 0)
            {
                defIndex = findIndex;
            }
            else
            {
                break;
            }
        }

        return defIndex;
    }

    public static void OpenForum(ForumType forumType, int forumIndex)
    {
        // Returns silently if the dialog cannot be pushed or lacks this component.
        GameObject root = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NForumWebPage.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (root != null)
        {
            NForumWebpage forumWeb = root.GetComponent<NForumWebpage>();
            if (forumWeb != null)
            {
                forumWeb.SetUrl(forumType, forumIndex);
            }
        }
    }
}
