/*
 * Drives a two-layer fill bar. SetFillAmount clamps the target to 0-1 and sets the child bar at
 * once. Update moves this object's own bar toward the target, sliding down at m_FillSpeed per
 * second but jumping straight up.
 */
using UnityEngine;

public class NFillSpring : MonoBehaviour 
{
    float m_TarAmount;
    float m_CurAmount;

    public UISprite m_SelfdBar = null;
    public UISprite m_ChildBar = null;

    public float m_FillSpeed = 0.1f;

	void Start() 
    {
	
	}

    void Update()
    {
        if(m_SelfdBar == null)
        {
            return;
        }

        // For example, with current 0.8, target 0.5 and speed 0.1, the gap of 0.3 closes over
        // three seconds. The last step is clamped so the fill never passes the target.
        if (m_CurAmount > m_TarAmount)
        {
            float move = m_FillSpeed * Time.deltaTime;

            float remain = m_CurAmount - m_TarAmount;
            if (move > remain)
            {
                m_CurAmount = m_TarAmount;
            }
            else
            {
                m_CurAmount -= move;
            }
        }
        else
        {
            // Increases and equal values snap immediately.
            m_CurAmount = m_TarAmount;
        }

        m_SelfdBar.fillAmount = m_CurAmount;
    }

    public void SetFillAmount(float amount)
    {
        m_TarAmount = amount;
        // Clamps the target, so -0.2 becomes 0 and 1.5 becomes 1.
        if (m_TarAmount < 0)
        {
            m_TarAmount = 0.0f;
        }
        if (m_TarAmount > 1.0f)
        {
            m_TarAmount = 1.0f;
        }

        if (m_ChildBar)
        {
            m_ChildBar.fillAmount = m_TarAmount;
        }
    }
}
