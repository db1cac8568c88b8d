/*
 * Decides whether to show the rate prompt from two PlayerPrefs keys. One key is set permanently by
 * rating or declining. The other stores the UTC time of the last "later" answer.
 */
using UnityEngine;
using System;

public class RateUsBox : MonoBehaviour {

	public void ShowRateDialogPopUp()
    {
        if(!PlayerPrefs.HasKey(GlobalProperties.RateUsPrefKey))
        {
            if(PlayerPrefs.HasKey(GlobalProperties.LastRateUsPrefKey))
            {
                DateTime dt = DateTime.Parse(PlayerPrefs.GetString(GlobalProperties.LastRateUsPrefKey));
                TimeSpan t = DateTime.UtcNow - dt;
                // TimeSpan.Days counts whole days, so the prompt returns only after four full
                // days; for example, 3 days 23 hours gives 3 and stays hidden.
                if(t.Days > 3)
                {
                    this.gameObject.SetActive(true);
                }
            }else
            {
                this.gameObject.SetActive(true);
            }
        }
    }
	public void OnRate()
    {
        PlayerPrefs.SetString(GlobalProperties.RateUsPrefKey,"1");
        Application.OpenURL(GlobalProperties.androidAppLink);
        this.gameObject.SetActive(false);

    }

    public void OnLater()
    {
        PlayerPrefs.SetString(GlobalProperties.LastRateUsPrefKey, DateTime.UtcNow.ToString());
        this.gameObject.SetActive(false);
    }

    public void OnDecline()
    {
        PlayerPrefs.SetString(GlobalProperties.RateUsPrefKey, "1");
        this.gameObject.SetActive(false);
    }
}
