/*
 * Keeps a static reference to the live package dialog, set in Awake and cleared again in
 * OnDestroy.
 */
using UnityEngine;

public class NShopPackageDlg : NGuiBase 
{
	public static NShopPackageDlg sm_Instance = null;
	
	
	public NShopPackageDlg() 
	{
		
	}
	
	// 생성
	protected void Awake()
	{    
		sm_Instance = this;
	}
	
	protected override void Start() 
	{
		base.Start();

	}
	
	protected override void OnDestroy() 
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
}
