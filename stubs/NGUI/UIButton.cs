// Stands in for NGUI's UIButton: a clickable control. Here OnClick (sent as UICamera would, or called)
// runs onClick with UIButton.current set while the button is enabled; isEnabled switches its collider and
// the Disabled state; normalSprite sets the target sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { UISprite s = TargetSprite(); return s != null ? s.spriteName : null; }
		set { UISprite s = TargetSprite(); if (s != null) s.spriteName = value; }
	}

	UISprite TargetSprite()
	{
		return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
	}

	public virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
