/*
 * On enable, shows a base colour on one UI image and darker and lighter variants on two others.
 * ColorPicker produces the variants using the configured intensities.
 */
using UnityEngine;

public class TestCol : MonoBehaviour {

	public UnityEngine.UI.Image img;
	public UnityEngine.UI.Image imgDarker;
	public UnityEngine.UI.Image imgLighter;
	public Color defaultColor = Color.white;
	public float darkerIntens = 50;
	public float lighterIntens = 50;
	void OnEnable ()
	{
		img.color = defaultColor ;
		imgDarker.color = ColorPicker.DarkerColor (defaultColor, darkerIntens);
		imgLighter.color = ColorPicker.LighterColor (defaultColor, lighterIntens);
	}
}
