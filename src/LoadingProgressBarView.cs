/*
 * Shows a loading panel with a tip, a looping three-dot animation and a slider that fills at a
 * random pace, then runs the given callbacks in order and hides itself. OnEnable starts the dots
 * coroutine, which restarts itself until the object is deactivated; deactivation also stops the
 * slider coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingProgressBarView : MonoBehaviour 
{
    public GameObject[] loadingDots;
    public Slider sliderForLevelLoad;
    public Text tipForGame;

    void OnEnable()
    {
        StartCoroutine(LoadingDotsAnimation());
    }

	// Update is called once per frame
	void Update () 
    {
	    
	}

    public void SetTipForGameText(string tipText)
    {
        tipForGame.text = tipText;
    }

    public void StartLoading(System.Action[] actionToPerform)
    {
        sliderForLevelLoad.value = 0;
        StartCoroutine(FillTheSlider(actionToPerform));
    }

    IEnumerator LoadingDotsAnimation()
    {
        // Needs at least three entries; any extra dots stay hidden.
        for (int i = 0; i < loadingDots.Length; i++)
        {
            loadingDots[i].SetActive(false);    
        }

        yield return new WaitForSeconds(0.5f);
        loadingDots[0].SetActive(true);

        yield return new WaitForSeconds(0.5f);
        loadingDots[1].SetActive(true);

        yield return new WaitForSeconds(0.5f);
        loadingDots[2].SetActive(true);

        yield return new WaitForSeconds(0.5f);

        // Starts a fresh coroutine instead of looping, so each cycle is a new coroutine.
        StartCoroutine(LoadingDotsAnimation());
    }

    IEnumerator FillTheSlider(System.Action[] actionToPerform)
    {
        // The loop ends only when value is exactly 1, which the Slider's clamp produces when its
        // maximum is 1. The random step averages 5 units per second, so filling takes about 0.2 s.
        while (sliderForLevelLoad.value != 1)
        {
            sliderForLevelLoad.value += Time.deltaTime * Random.Range(0.0f,10.0f);
            yield return 0;
        }

        // The callbacks run only after the slider is full, and before the panel deactivates.
        for (int i = 0; i < actionToPerform.Length; i++)
        {
            actionToPerform[i]();
        }
        this.gameObject.SetActive(false);
    }
}
