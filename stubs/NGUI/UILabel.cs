// Stands in for NGUI's UILabel: a text widget. Here it keeps the text and its look, and reports a printed
// size measured plainly (half the font size per character, one font size per line); it draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";
	int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp(value, 0, 256); } }
	public NGUIText.Alignment alignment { get; set; }
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public int overflowWidth { get; set; }

	public Vector2 printedSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			float w = longest * mFontSize * 0.5f;
			if (overflowWidth > 0 && w > overflowWidth) w = overflowWidth;
			return new Vector2(w, lines.Length * mFontSize);
		}
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Vector2 s = printedSize;
		SetDimensions(Mathf.CeilToInt(s.x), Mathf.CeilToInt(s.y));
	}
}
