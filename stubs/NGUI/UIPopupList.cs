// Stands in for NGUI's UIPopupList: a drop-down list. Here it holds its items and the chosen value; a new
// value runs onChange with UIPopupList.current set, and Start runs it once more for the value chosen before it.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mSelectedItem;

	public string value { get { return mSelectedItem; } set { Set(value, true); } }

	public void Set(string value, bool notify = true)
	{
		if (mSelectedItem == value) return;
		mSelectedItem = value;
		if (!notify) return;
		UIPopupList prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}

	protected void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem)) return;
		string s = mSelectedItem;
		mSelectedItem = null;
		Set(s, true);
	}

	public void AddItem(string text) { items.Add(text); }
	// a cleared list has nothing chosen: the callers refill it and choose again, and that choice runs onChange
	public void Clear() { items.Clear(); mSelectedItem = null; }
}
