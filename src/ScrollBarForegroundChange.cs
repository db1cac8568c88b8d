/*
 * Shows a scrollbar's value as a filled foreground image and colors both the image and the handle
 * by value band.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScrollBarForegroundChange : MonoBehaviour {
    public Image foreGroundImage;
    public Scrollbar scrollBar;
    public Image handleImage;
	// Use this for initialization
	void OnEnable () {
        SetImageColor(scrollBar.value);
        OnScrollBarValueChange();
	}
    public void OnScrollBarValueChange()
    {
        // fillAmount takes the scrollbar value directly, so the fill covers the same 0 to 1
        // fraction.
        foreGroundImage.fillAmount = scrollBar.value;
        SetImageColor(scrollBar.value);
    }
    /// <summary>
    /// Bands are: up to 0.3 green, above 0.3 up to 0.6 yellow, above 0.6 red. E.g. 0.45 gives
    /// yellow and 0.61 gives red.
    /// </summary>
    void SetImageColor(float sliderValue)
    {
        if (sliderValue <= 0.3f)
        {
            foreGroundImage.color = Color.green;
            handleImage.color = Color.green;
        }
        else if (sliderValue > 0.3f && sliderValue <= 0.6f)
        {
            foreGroundImage.color = Color.yellow;
            handleImage.color = Color.yellow;
        }
        else
        {
            foreGroundImage.color = Color.red;
            handleImage.color = Color.red;
        }
    }
}
