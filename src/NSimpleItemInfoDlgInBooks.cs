/*
 * Item info dialog for the books view that registers itself in a static field on Awake, without
 * calling the base Awake, and clears that field when it closes.
 */
using System;
using UnityEngine;

public class NSimpleItemInfoDlgInBooks : NPanelItemInfoDlgGui
{
	public static NSimpleItemInfoDlgInBooks sm_NSimpleItemInfoDlgInBooks;

	public override void Awake()
	{
		NSimpleItemInfoDlgInBooks.sm_NSimpleItemInfoDlgInBooks = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Destroys whichever object is registered, which may not be this one, then clears the field.
	/// </summary>
	public override void Close()
	{
		if (NSimpleItemInfoDlgInBooks.sm_NSimpleItemInfoDlgInBooks != null)
		{
			UnityEngine.Object.Destroy(NSimpleItemInfoDlgInBooks.sm_NSimpleItemInfoDlgInBooks.gameObject);
		}
		NSimpleItemInfoDlgInBooks.sm_NSimpleItemInfoDlgInBooks = null;
	}

	public override void OnNotify_Close()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		NSimpleItemInfoDlgInBooks.sm_NSimpleItemInfoDlgInBooks = null;
	}
}
