using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the average frame rate over each updateInterval in a UI Text on the same object, coloured
/// by speed.
/// </summary>
public class HUDFPS : MonoBehaviour
{
	private float accum   = 0; // FPS accumulated over the interval
	
	
	private int frames    = 0; // Frames drawn over the interval
	
	private float timeleft; // Left time for current interval
	
	private Text fpsText;
	
	public float updateInterval = 0.5f;

	
	// Use this for initialization
	void  Start ()
	{
		fpsText = GetComponent <Text> ();
		
		// The first reading appears after one full interval, not on the first frame.
		timeleft = updateInterval;  
	}
	// Update is called once per frame
	void  Update ()
	{
		timeleft -= Time.deltaTime;
		// Adds one frame's rate, scaled by timeScale. At 60 fps over 0.5 s this sums about 30 × 60
		// = 1800, and 1800 / 30 frames gives 60.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = (float)accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			fpsText.text = format;
			
			// Below 10 is red, 10 up to under 30 is yellow, and 30 or more is green.
			if(fps < 10)
				fpsText.color = Color.red;
			else 
				if(fps < 30)
					fpsText.color = Color.yellow;
			else
				fpsText.color = Color.green;
			// Resetting all three values starts a fresh average, so old frames never carry over
			// into the next reading.
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
