/*
 * Sizes m_Sprite once in Start to the screen's pixel width and height; later resolution changes
 * are not followed.
 */
using UnityEngine;

public class NGuiFitScreenSize : MonoBehaviour
{
    public UISprite m_Sprite;
    
    public NGuiFitScreenSize()
	{
	}
	
    void Start()
    {
        if(m_Sprite != null)
        {
            m_Sprite.width = Screen.width;
            m_Sprite.height = Screen.height;
        }
    }
}
