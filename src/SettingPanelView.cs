/*
 * Binds the music and sound scrollbars to the volume values held by the data manager. It loads
 * them when the panel is enabled and writes them back on each change.
 */
using UnityEngine;
using UnityEngine.UI;
public class SettingPanelView : MonoBehaviour {
    public Scrollbar musicSlider;
    public Scrollbar soundSlider;
    public Scrollbar fxSlider;
	// Use this for initialization
	void OnEnable () {
        initializeSettings();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnBack()
    {
        // Closes by scaling to zero on y or on x, picked at random, over half a second. The true
        // flag makes the scale coroutine deactivate the panel when it ends.
        UIManager2.instance.ScaleAnObject(this.transform, (UnityEngine.Random.Range(0,2)==0)?new Vector3(1,0,1): new Vector3(0,1,1), true, 0.5f);
    }
    public void OnChangeMusicValue()
    {
         DataManager.Instance.musicVolume = musicSlider.value;
    }
    public void OnChangeSoundValue()
    {
        DataManager.Instance.sfxVolume = soundSlider.value;
    }
    public void OnChangeFxValue()
    {
    }
    void initializeSettings()
    {
        Debug.Log(DataManager.Instance.musicVolume);
        // Setting slider values here may raise their change callbacks, which then write the same
        // values back.
        musicSlider.value = DataManager.Instance.musicVolume;
        soundSlider.value = DataManager.Instance.sfxVolume;
    }
}
