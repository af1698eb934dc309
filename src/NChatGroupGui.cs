/*
 * Keeps one chat tab's list of line widgets in step with the chat manager's data. UpdateGui picks
 * the array for m_GroupType and moves every current child back into m_UnActiveContainer. It then
 * takes a pooled copy of m_Child for each non-null entry, parents it under the grid or table,
 * names it and fills it. Add_Chat appends a single new line the same way, and both finish with
 * ResetPosition so the layout picks up the new children.
 */
using UnityEngine;

public class NChatGroupGui : MonoBehaviour 
{
    public NChatWindowGui.NChatGroup	m_GroupType			= NChatWindowGui.NChatGroup.Chat;
	
	public Transform	m_UnActiveContainer	= null;
	public UIGrid		m_UIGrid			= null;
    public UITable      m_UITable           = null;
	public UIScrollView m_UIScrollView		= null;
	public GameObject	m_Child				= null;

    protected int       name_indexing		= 0;
    
    protected bool      Update_Chat			= false;

    /// <summary>
    /// The grid is used when both a grid and a table are assigned.
    /// </summary>
    protected Transform Target
    {
        get
        {
            if( m_UIGrid != null )
                return m_UIGrid.transform;

            if( m_UITable != null )
                return m_UITable.transform;

            return null;
        }
    }
	
	void Start () 
	{
	}
    
    void ResetPosition()
    {
        if( m_UIGrid != null )
            m_UIGrid.Reposition();

        if( m_UITable != null )
            m_UITable.Reposition();        
    }
    
    public void UnActiveAll()
    {
        if( Target != null && m_UnActiveContainer != null )
        {
            NGuiBase.UnActiveChildAll( m_UnActiveContainer, Target );
        }
    }

    public void UpdateGui()
    {
        if( Update_Chat == true )
            return;

        Update_Chat = false;
        
        tsChatData[]	Chats = null;

        if( NChatManager.sm_Instance != null )
        {
            switch( m_GroupType )
            {
            case NChatWindowGui.NChatGroup.Chat:		Chats = NChatManager.sm_Instance.ChatDatas;			break;
            case NChatWindowGui.NChatGroup.Guild:		Chats = NChatManager.sm_Instance.GuildChatDatas;	break;
            case NChatWindowGui.NChatGroup.Takes:		Chats = NChatManager.sm_Instance.Takes;				break;
            case NChatWindowGui.NChatGroup.Tip:		Chats = NChatManager.sm_Instance.Tips;				break;
            }
        }

		if( Chats == null )
			return;
		
		if( Target == null || m_Child == null || m_UnActiveContainer == null )
			return;

        // The counter restarts because every existing child is recycled just below, so names begin
        // again from zero.
        name_indexing = 0;

        NGuiBase.UnActiveChildAll( m_UnActiveContainer, Target );

        for( int i = 0 ; i < Chats.Length ; ++i )
        {
            // Null entries are skipped without consuming a name number.
            if( Chats[ i ] == null )
                continue;

            GameObject objGui = NGuiBase.GetUnActiveChild<NChatGuiObject>( m_UnActiveContainer, m_Child );
            if( objGui == null )
                continue;

            objGui.transform.parent = Target;

            // Tells NGUI the widget's parent changed so it re-binds to the new panel.
            NGUITools.MarkParentAsChanged( objGui );

            // Names follow the order of arrival, zero-padded like 0000000000chat and 0000000001chat,
            // for the grid sort. Add_Chat keeps counting from where UpdateGui left off.
            objGui.transform.name = string.Format( "{0:D10}chat", name_indexing++ );

            NChatGuiObject chatGui = objGui.GetComponent<NChatGuiObject>();
            if( chatGui == null )
                continue;

            objGui.SetActive( true );
            chatGui.UpdateGui( Chats[ i ] );
        }

        ResetPosition();
    }

    /// <summary>
    /// A new line takes the next number after the last one used, so it sorts after every existing
    /// line.
    /// </summary>
    public void Add_Chat( tsChatData data )
    {
        if( Update_Chat == true )
            return;
        
        if( data == null )
			return;

		GameObject objGui = NGuiBase.GetUnActiveChild<NChatGuiObject>( m_UnActiveContainer, m_Child );
		if( objGui == null )
			return;
		
		NChatGuiObject chatGui = objGui.GetComponent<NChatGuiObject>();
		if( chatGui == null )
			return;

		objGui.SetActive( true );
        
        objGui.transform.parent = Target;

        NGUITools.MarkParentAsChanged( objGui );

        objGui.transform.name = string.Format( "{0:D10}chat", name_indexing++ );
		chatGui.UpdateGui( data );
        ResetPosition();
    }
}
