/*
 * Averages the frame rate over intervals of updateInterval seconds and shows the latest average
 * near the bottom-left corner. Update gathers samples and refreshes the text; OnGUI only draws it.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private string text = "";
	private GUIStyle styleCounter = new GUIStyle();
	
	void Start() {
		timeleft = updateInterval;
		
		styleCounter.alignment = TextAnchor.UpperLeft;
		styleCounter.fontSize = 25;
		styleCounter.normal.textColor = Color.white;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its rate scaled by timeScale, so the reading scales with time scale.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		if( timeleft <= 0.0 )
		{
			// Mean of per-frame rates, e.g. frames at 50 and 100 fps average to 75.
			float fps = accum/frames;
			
			string format = System.String.Format("{0:F2} FPS",fps);
			text = format;
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
	
	void OnGUI() {
		GUI.Label(new Rect(0, Screen.height - styleCounter.fontSize, 50.0f, 50.0f), text, styleCounter);
	}
}
