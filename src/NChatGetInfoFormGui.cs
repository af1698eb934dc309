/*
 * Renders one chat line in a chat list, choosing a layout by the entry's chat type. UpdateGui
 * first resets every label, the star and the get-table to hidden and white. A per-type method then
 * fills only what it needs: plain text for notices and tips, a localized channel or guild template
 * for chat, and a placeholder parser for item and card gains that spreads a localized template
 * across m_Labels and the get-table. Tapping the line through OnClick_Info opens an item or card
 * dialog for the same data stored by the base class.
 */
using UnityEngine;

public class NChatGetInfoFormGui : NChatGuiObject
{
    /// <summary>
    /// This limit is used only when m_CutMaxString is true; with the default 20, a 25-character
    /// line is cut to its first 20 characters.
    /// </summary>
    public int			m_ChatMaxString	= 20;
    public bool			m_CutMaxString = false;

    public UITable		m_Table = null;
    public UILabel[]	m_Labels = null;

    public UITable		m_GetTable = null;
    public UILabel[]	m_GetLaels = null;

    public GameObject	m_Star = null;


    protected int	chat_label_index { get; set; }
    protected int   get_label_index { get; set; }


    /// <summary>
    /// Width in whole units of the widget bounds under m_Table, measured relative to it; the cast
    /// drops the fraction, and the value is 0 without a table.
    /// </summary>
    public int	Table_Width
    {
        get
        {
            if( m_Table != null )
                return (int)NGUIMath.CalculateRelativeWidgetBounds( m_Table.transform ).size.x;

            return 0;
        }
    }

    /// <summary>
    /// Returns null for a null array or an index outside it, so callers can ask for more labels
    /// than exist without throwing.
    /// </summary>
    UILabel GetLabel( ref UILabel[] labels, int index )
    {
        if( labels != null &&
            index < labels.Length &&
            index >= 0 )
        {
            return labels[ index ];
        }

        return null;
    }

    /// <summary>
    /// Runs before every update because the object is reused from a pool: anything a previous chat
    /// type turned on or recolored must be reset first.
    /// </summary>
    void Init()
    {
        this.chat_label_index	= -1;
        this.get_label_index	= -1;

        if( m_Labels != null )
        {
            foreach( UILabel label in m_Labels )
            {
                if( label == null )
                    continue;

                label.gameObject.SetActive( false );
                label.color = Color.white;
            }
        }

        if( m_GetLaels != null )
        {
            foreach( UILabel label in m_GetLaels )
            {
                if( label == null )
                    continue;

                label.gameObject.SetActive( false );
                label.color = Color.white;
            }
        }

        if( m_Star != null )
        {
            m_Star.SetActive( false );
        }

        if( m_GetTable != null )
        {
            m_GetTable.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// The base call stores data before the null check, so a null update also replaces what
    /// OnClick_Info will open.
    /// </summary>
    public override void UpdateGui( tsChatData data )
    {
        base.UpdateGui(data);
        
        if( data == null )
            return;

        Init();

        // Types not listed leave everything hidden after Init; Tip and Notice share one layout.
        switch( (NChatType)data.chat_type )
        {
        case NChatType.Normal:		UpdateChat_Chat( data );		break;
        case NChatType.Guild:		UpdateChat_Chat_Guild( data );	break;
        case NChatType.Tip:
        case NChatType.Notice:		UpdateChat_Notice( data );		break;
        case NChatType.GainItem:	UpdateChat_Item( data );		break;
        case NChatType.GainCard:	UpdateChat_Card( data );		break;
        }
        // Repositions after the labels change so the table lays out the labels just shown.
        if( m_Table != null )
            m_Table.Reposition();
    }

    void UpdateChat_Notice( tsChatData data )
    {
        if( data == null )
            return;

        UILabel lbl = GetLabel( ref m_Labels, 0 );
        if( lbl == null )
            return;
        
        lbl.gameObject.SetActive( true );

        string chat = data.chat;

        // Notices show the raw text, trimmed only when cutting is on.
        if( chat.Length > m_ChatMaxString &&
            m_CutMaxString == true )
        {
            chat = chat.Substring( 0, this.m_ChatMaxString );
        }

        lbl.text = chat;
    }

    void UpdateChat_Chat( tsChatData data )
    {
        string format = NUtil.Localize( "Format_Chat_Channel" );
        // A missing template leaves the label hidden.
        if( data == null || string.IsNullOrEmpty( format ) )
            return;

        UILabel lbl = GetLabel( ref m_Labels, 0 );
        if( lbl == null )
            return;

        lbl.gameObject.SetActive( true );

        // The template receives the nickname as {0} and the message as {1}. The limit then applies
        // to the combined result, so a long nickname leaves less room for the message.
        if( string.IsNullOrEmpty( format ) == false )
            format = string.Format( format, data.nick_name, data.chat );

        if( format.Length > m_ChatMaxString &&
            m_CutMaxString == true )
        {
            format = format.Substring( 0, this.m_ChatMaxString );
        }

        lbl.text = format;
    }
	
	/// <summary>
	/// Same as UpdateChat_Chat, but with the guild template.
	/// </summary>
	void UpdateChat_Chat_Guild( tsChatData data )
	{
		string format = NUtil.Localize( "Format_Chat_Guild" );
        if( data == null || string.IsNullOrEmpty( format ) )
            return;
		
		UILabel lbl = GetLabel( ref m_Labels, 0 );
        if( lbl == null )
            return;
		
		lbl.gameObject.SetActive( true );
		
		if( string.IsNullOrEmpty( format ) == false )
            format = string.Format( format, data.nick_name, data.chat );
		
		if( format.Length > m_ChatMaxString &&
            m_CutMaxString == true )
        {
            format = format.Substring( 0, this.m_ChatMaxString );
        }

        lbl.text = format;
	}

    void UpdateChat_Item( tsChatData data )
    {
        if( data == null )
            return;

        // A failed item lookup leaves the name and grade empty and the color white, and the line
        // is still drawn.
        string item_name     = string.Empty;
        string item_grade    = string.Empty;
        Color  item_color   = Color.white;

        if( NDataManager.sm_Instance != null )
        {
            NItemData itemData = NDataManager.sm_Instance.FindItemData( data.index );
            if( itemData != null )
            {
                item_name    = itemData.GetItemNameNS();
                item_grade   = itemData.GetItemGradeNameNS();
                item_color  = itemData.GetItemGradeColor();
            }
        }

        // The template is split on {n} placeholders. Literal text, {0} (nickname) and {1}
        // (message) go into consecutive m_Labels, while {2} fills the get-table with the item name
        // and grade. Each piece is renamed with a running number so the pieces keep template
        // order: "{0} got {2}!" names the nickname "0", " got " "1", the table "2" and "!" "3".
        string format = NUtil.Localize( "Format_Item_Get_Chat" );

        int stackCount = 0;
        int label_index = 0;
        int labelChangeNamIndex = 0;
        // Runs at most nine passes, one placeholder per pass, so text after a ninth placeholder is
        // not shown.
        while( ( stackCount = stackCount + 1 ) < 10 )
        {
            int start = format.IndexOf( "{" );
            // With no placeholder left, the remaining text, possibly empty, goes into the next
            // label and parsing ends.
            if( start < 0 )
            {
                SetString( ref m_Labels, ref label_index, format, labelChangeNamIndex.ToString() );
                break;
            }

            string startFormat = format.Substring( 0, start );
            if( string.IsNullOrEmpty( startFormat ) == false )
            {
                SetString( ref m_Labels, ref label_index, startFormat, labelChangeNamIndex.ToString() );
                ++labelChangeNamIndex;
            }

            int end = format.IndexOf( "}" );
            // An unclosed brace stops parsing, leaving only the text before it shown.
            if( end < 0 )
                break;

            int serchStart = start + 1;
            // Length of the text between the braces: for "{12}" at start 0, end is 3 and the
            // length is 2, giving "12".
            int SerchEnd = ( end - start ) - 1;

            string serchFormat = format.Substring( serchStart, SerchEnd );
            int formatLevel = 0;
            try
            {
                formatLevel = System.Convert.ToInt32( serchFormat );
            }
            catch( System.Exception )
            {
                // A non-numeric placeholder aborts the whole line, keeping whatever labels were
                // already set.
                return;
            }
            // Numbers other than 0, 1 and 2 are dropped without output.
            switch( formatLevel )
            {
            case 0:
                {
                    UILabel nick_name = SetString( ref m_Labels, ref label_index, data.nick_name, labelChangeNamIndex.ToString() );
                    if( nick_name != null )
                        nick_name.color = new Color( 0.730f, 0.020f, 0.180f );

                    ++labelChangeNamIndex;
                    break;
                }
            case 1:
                SetString( ref m_Labels, ref label_index, data.chat, labelChangeNamIndex.ToString() );
                ++labelChangeNamIndex;
                break;
            case 2:
                UILabel itemName = GetLabel( ref m_GetLaels, 0 );
                if( itemName != null )
                {
                    itemName.gameObject.SetActive( true );
                    itemName.color = item_color;
                    itemName.text = string.Format( "{0}({1})", item_name, item_grade );

                    // Refits the collider so its hit area matches the new text size.
                    NGUITools.UpdateWidgetCollider( itemName.gameObject );
                }

                if( m_GetTable != null )
                {
                    m_GetTable.gameObject.SetActive( true );
                    m_GetTable.Reposition();

                    // The table itself takes the next running number, so it sits between the
                    // surrounding text pieces.
                    m_GetTable.name = labelChangeNamIndex.ToString();
                    ++labelChangeNamIndex;
                }
                break;
            }

            int subIndex = end + 1;
            // Keeps only what follows the closing brace for the next pass.
            format = format.Substring( subIndex, format.Length - subIndex );
        }
    }

    /// <summary>
    /// Same parser as UpdateChat_Item with the same template, but {2} shows the card name, the
    /// star, and the card's initial grade as "x" plus the number, for example "x3".
    /// </summary>
    void UpdateChat_Card( tsChatData data )
    {
        if( data == null )
            return;

        string card_name     = string.Empty;
        int    card_grade   = 0;
        Color  card_color   = Color.white;

        if( NDataManager.sm_Instance != null )
        {
            NCardData cardData = NDataManager.sm_Instance.FindCardData( data.index );
            if( cardData != null )
            {
                card_name     = cardData.GetCardNameNS();
                card_grade    = cardData.m_InitGrade;
                card_color    = cardData.GetCardGradeColor();
            }
        }

        string format = NUtil.Localize( "Format_Item_Get_Chat" );

        int stackCount = 0;
        int label_index = 0;
        int labelChangeNamIndex = 0;

        while( ( stackCount = stackCount + 1 ) < 10 )
        {
            int start = format.IndexOf( "{" );
            if( start < 0 )
            {
                SetString( ref m_Labels, ref label_index, format, labelChangeNamIndex.ToString() );
                break;
            }

            string startFormat = format.Substring( 0, start );
            if( string.IsNullOrEmpty( startFormat ) == false )
            {
                SetString( ref m_Labels, ref label_index, startFormat, labelChangeNamIndex.ToString() );
                ++labelChangeNamIndex;
            }

            int end = format.IndexOf( "}" );
            if( end < 0 )
                break;

            int serchStart = start + 1;
            int SerchEnd = ( end - start ) - 1;

            string serchFormat = format.Substring( serchStart, SerchEnd );
            int formatLevel = 0;
            try
            {
                formatLevel = System.Convert.ToInt32( serchFormat );
            }
            catch( System.Exception )
            {
                return;
            }
            switch( formatLevel )
            {
            case 0:
                {
                    UILabel nick_name = SetString( ref m_Labels, ref label_index, data.nick_name, labelChangeNamIndex.ToString() );
                    if( nick_name != null )
                        nick_name.color = new Color( 0.730f, 0.020f, 0.180f );

                    ++labelChangeNamIndex;
                    break;
                }
            case 1:
                SetString( ref m_Labels, ref label_index, data.chat, labelChangeNamIndex.ToString() );
                ++labelChangeNamIndex;
                break;
            case 2:
                {
                    // Numbers the name, star and grade pieces 0, 1, 2 within the get-table; a
                    // missing piece takes no number, so the later ones shift down.
                    int chan_index = 0;
                    UILabel itemName = GetLabel( ref m_GetLaels, 0 );
                    if( itemName != null )
                    {
                        itemName.gameObject.SetActive( true );
                        itemName.text = card_name;
                        itemName.name = chan_index.ToString();
                        itemName.color = card_color;
                        NGUITools.UpdateWidgetCollider( itemName.gameObject );
                        ++chan_index;
                    }

                    if( m_Star != null )
                    {
                        m_Star.SetActive( true );
                        m_Star.name = chan_index.ToString();
                        ++chan_index;
                    }

                    itemName = GetLabel( ref m_GetLaels, 1 );
                    if( itemName != null )
                    {
                        itemName.gameObject.SetActive( true );
                        itemName.text = string.Format( "x{0}", card_grade );
                        itemName.name = chan_index.ToString();
                        itemName.color = new Color( 1.000f, 1.000f, 0.000f );
                        NGUITools.UpdateWidgetCollider( itemName.gameObject );
                        ++chan_index;
                    }

                    if( m_GetTable != null )
                    {
                        m_GetTable.gameObject.SetActive( true );
                        m_GetTable.Reposition();

                        m_GetTable.name = labelChangeNamIndex.ToString();
                        ++labelChangeNamIndex;
                    }
                }
                break;
            }
            int subIndex = end + 1;
            format = format.Substring( subIndex, format.Length - subIndex );
        }
    }

    /// <summary>
    /// Fills the label at index, renames its GameObject to change_name and advances index, so
    /// successive calls walk through the array. Past the end it returns null and leaves index
    /// unchanged.
    /// </summary>
    UILabel SetString( ref UILabel[] labels, ref int index, string txt, string change_name ) 
    {
        UILabel label = GetLabel( ref labels, index );
        if( label == null )
            return null;

        label.gameObject.SetActive( true );
        label.gameObject.name = change_name;

        label.text = txt;

        ++index;

        return label;
    }

    public void OnClick_Info()
    {
        // Does nothing while NGameManager.sm_GameManager is set.
        if( NGameManager.sm_GameManager != null )
            return;

        if( chat_info == null )
            return;

        switch( (NChatType)chat_info.chat_type )
        {
        case NChatType.GainItem:
            {
                NItemData data = null;
                if( NDataManager.sm_Instance != null )
                    data = NDataManager.sm_Instance.FindItemData( chat_info.index );

                if( data == null )
                return;

                // Reuses an already open item dialog; otherwise it pushes the chat item dialog
                // prefab and takes its component.
                NPanelItemInfoDlgGui dlg = NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui;
                if( dlg == null )
                {
                    GameObject goDlg = null;
                    if( NManagerBase.sm_BaseInstance != null )
                        goDlg = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/chat/NPanelChatItemInfoDlgGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );

                    if( goDlg != null )
                        dlg = goDlg.GetComponent<NPanelItemInfoDlgGui>();
                }

                if( dlg != null )
                    dlg.StartCoroutine( dlg.UpdateItemDataCo( data ) );

                break;
            }

        case NChatType.GainCard:
            {
                NCardData data = null;
                if( NDataManager.sm_Instance != null )
                    data = NDataManager.sm_Instance.FindCardData( chat_info.index );

                if( data == null )
                    return;

                // Same reuse pattern for the card dialog, whose UpdateGuiCo then loads the card's
                // model.
                NCardInfoDlg dlg = NCardInfoDlg.sm_Instance;
                if( dlg == null )
                {
                    GameObject goDlg = null;
                    if( NManagerBase.sm_BaseInstance != null )
                        goDlg = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/chat/NPanelChatCardInfoDlgGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep );

                    if( goDlg != null )
                        dlg = goDlg.GetComponent<NCardInfoDlg>();
                }

                if( dlg != null )
                    dlg.StartCoroutine( dlg.UpdateGuiCo( data ) );
                
                break;
            }
        }
    }
}
