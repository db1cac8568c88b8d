/*
 * Sets a material colour property to a base colour at start. Each frame it then eases the property
 * toward that base colour shifted by a sine of time, giving a slow pulse.
 */
using UnityEngine;

public class ColorLerp : MonoBehaviour {
	
	public Material thisMat;
	public Color color;
	public string colorParam;
	public bool isFont;
	void Start () {
		thisMat.SetColor (colorParam, color);
	}
	
	
	void Update () {
		// Font mode uses smaller swings and higher floors. For example, red moves by at most 0.18
		// and never drops below 0.19, so text never fades fully dark.
		if(isFont == true)
		{
			// Lerping from the current value by Time.deltaTime closes only a fraction of the gap
			// each frame, so the colour trails the sine rather than tracking it exactly.
			thisMat.SetColor (colorParam, Color.Lerp(thisMat.GetColor(colorParam), 
			                                         new Color(
			                                         			Mathf.Clamp(color.r + Mathf.Sin(Time.time)*0.18f,0.19f,1),
			                  										Mathf.Clamp(color.g + Mathf.Sin(Time.time)*0.1f,0.14f,1),
			                                        			Mathf.Clamp(Mathf.Sin(Time.time)*0.03f + color.b,0.06f,1)
			                                        ), 
			                                         Time.deltaTime));
		}
		else
		{
			thisMat.SetColor (colorParam, Color.Lerp(thisMat.GetColor(colorParam), 
		                                         new Color(
		                                         			Mathf.Clamp(color.r + Mathf.Sin(Time.time)*0.5f,0,1),
		                  										Mathf.Clamp(color.g + Mathf.Sin(Time.time)*0.5f,0,1),
		                                        			Mathf.Clamp(Mathf.Sin(Time.time)*0.1f + color.b,0,1)
		                                        ), 
		                                         Time.deltaTime));
		}
	}
}
