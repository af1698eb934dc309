/*
 * Base for one chat line widget; UpdateGui stores the data in chat_info for subclasses.
 */
using UnityEngine;

public class NChatGuiObject : MonoBehaviour 
{
    protected tsChatData    chat_info           = null;

	protected virtual void Start () 
	{
		
	}

    public virtual void UpdateGui( tsChatData data )
    {
        this.chat_info = data;
    }
}
