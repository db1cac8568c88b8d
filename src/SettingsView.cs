/*
 * Binds three settings sliders to DataManager values, loading them when the view is enabled and
 * writing each one back from its slider callback. It also sets GameManager's dice-input mode from
 * a toggle group.
 */
using UnityEngine;

public class SettingsView :Singleton<SettingsView>
{
    public UISlider musicSlider;
    public UISlider sfxSlider;
    public UISlider fxSpeedSlider;

    void OnEnable()
    {
        musicSlider.value = DataManager.Instance.musicVolume;
        sfxSlider.value = DataManager.Instance.sfxVolume;
        fxSpeedSlider.value = DataManager.Instance.fxSpeed;
    }
    public void OnBack()
    {
    }

    public void OnToggleDiceControll()
    {
        // Toggle Gameobject control
        if (UIToggle.current.name == "Toggle - Shake" && UIToggle.current.value && UIToggle.current.group == 1)
        {
            GameManager.Instance.shake = true;
        }
        else if (UIToggle.current.name == "Toggle - Swipe" && UIToggle.current.value && UIToggle.current.group == 1)
        {
            GameManager.Instance.shake = false;

        }
    }
    #region SLIDERS
    public void MusicSlider()
    {
        DataManager.Instance.musicVolume = musicSlider.value;
    }
    public void SFXSlider()
    {
        DataManager.Instance.sfxVolume = sfxSlider.value;
    }
    public void FXSpeedSlider()
    {
        DataManager.Instance.fxSpeed = fxSpeedSlider.value;
    }
    #endregion
}
