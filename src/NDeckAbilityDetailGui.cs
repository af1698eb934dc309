using UnityEngine;

// 덱카드 이펙트 디테일 
public class NDeckAbilityDetailGui : NGuiBase 
{
	/// <summary>
	/// Only passes on to the base Start.
	/// </summary>
	protected virtual void Start()
	{
		base.Start();
	}

}
