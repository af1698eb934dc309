/*
 * Shows the frame time in milliseconds and the frame rate in the top-left corner, using a smoothed
 * frame time that Update keeps and OnGUI reads.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	void Update()
	{
		// Exponential moving average that moves 10% toward each new delta, e.g. 0.020 + (0.030 -
		// 0.020) * 0.1 = 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(5, 5, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = 20;
		style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		
		GUI.Label(rect, text, style);
	}
}
