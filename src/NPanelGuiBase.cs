/*
 * Panel base over NGuiBase whose Start just calls the base and whose Update is empty.
 */
using UnityEngine;


public class NPanelGuiBase : NGuiBase
{
	public NPanelGuiBase()
	{

	}

	//================================================================================
	//	NPanelGuiBase : Instance
	//================================================================================
	protected override void Start()
	{
		base.Start();
	}

	//================================================================================
	//	NPanelGuiBase : Main
	//================================================================================
	void Update()
	{

	}

	/// <summary>
	/// Overridable hook for subclasses to refresh their text; does nothing here.
	/// </summary>
	public virtual void UpdatePanelGuiText()
	{

	}
}
