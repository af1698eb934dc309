// Stands in for NGUI's UIProgressBar, UISlider and UIScrollBar. Here the value is kept between 0 and 1 and
// a change runs onChange with UIProgressBar.current set; a foreground sprite, if any, shows it as fillAmount.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UISprite s = foregroundWidget as UISprite;
			if (s != null) s.fillAmount = v;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }
