/*
 * Lets a drag advance a tutorial step. Pressing turns off the NGuiAttachment so the object stops
 * following its target. On release, if a player is touched down and this object's box collider
 * overlaps the one on m_IntersectGui, the owning element's step is advanced. Dragging keeps the
 * attachment off only while a player is held.
 */
using UnityEngine;


public class NTutoEle_Collider : MonoBehaviour
{
	public NTutoElementGui	m_TutoElementGui;

	public UIWidget	m_IntersectGui;

	/// <summary>
	/// Set when this object is pressed; a release advances the step only after it has been set.
	/// </summary>
	private bool	m_Input;


	private void Start()
	{
	}

	private void Update()
	{
	}

	void OnPress(bool isPressed)
	{
		NGuiAttachment attach = this.GetComponent<NGuiAttachment>();

		if (isPressed)
		{
			m_Input = true;
			if (attach != null)
			{
				attach.enabled	= false;
			}
		}
		else
		{
			if (NSmartPickManager.sm_Instance != null && NSmartPickManager.sm_Instance.TouchDownPlayer != null)
			{
				if (m_Input && m_IntersectGui != null &&
					m_TutoElementGui != null && m_TutoElementGui.TutoStepGui != null)
				{
					BoxCollider	boxCollider		= m_IntersectGui.gameObject.GetComponent<BoxCollider>();
					BoxCollider	thisBoxCollider	= this.gameObject.GetComponent<BoxCollider>();
					if (boxCollider.bounds.Intersects(thisBoxCollider.bounds))
					{
						m_TutoElementGui.TutoStepGui.OnClick_NextTutoElement();
					}
				}
			}

			if (attach != null)
			{
				attach.enabled	= true;
			}
		}
	}

	void OnDrag(Vector2 delta)
	{
		NGuiAttachment attach = this.GetComponent<NGuiAttachment>();

		if (NSmartPickManager.sm_Instance != null && NSmartPickManager.sm_Instance.TouchDownPlayer != null)
		{
			if (attach != null)
			{
				attach.enabled = false;
			}
		}
		else
		{
			if (attach != null)
			{
				attach.enabled	= true;
			}
		}
	}
}
