/*
 * Shows and hides the selection sub screens for other scripts through a static instance. Opening
 * activates the GameObject at once; closing waits the given number of seconds before deactivating
 * it.
 */
using UnityEngine;
using System.Collections;

public class MainScreenPanel : MonoBehaviour
{
    public static MainScreenPanel instance;
    public GameObject characterSelectionSubScreen;
    public GameObject diceSelectionSubScreen;
    public GameObject stairsSelctionSubScreen;

    void Awake()
    {
        instance = this;
    }

	public void OpenCharacterSelectionSubScreen()
    {
        characterSelectionSubScreen.SetActive(true);
    }

    public void CloseCharacterSelectionSubScreenInSeconds(float time)
    {
        StartCoroutine(CloseScreen(characterSelectionSubScreen, time));
    }

    public void OpenDiceSelectionSubScreen()
    {
        diceSelectionSubScreen.SetActive(true);
    }

    public void CloseDiceSelectionSubScreenInSeconds(float time)
    {
        StartCoroutine(CloseScreen(diceSelectionSubScreen,time));
    }

    public void OpenStairsSelectionSubScreen()
    {
        stairsSelctionSubScreen.SetActive(true);
    }

    public void CloseStairsSelectionSubScreen(float time)
    {
        StartCoroutine(CloseScreen(stairsSelctionSubScreen, time));
    }

    /// <summary>
    /// The screen object stays active for time seconds after the call, so anything playing on it
    /// during that span keeps running.
    /// </summary>
    IEnumerator CloseScreen(GameObject screenToClose, float time)
    {
        yield return new WaitForSeconds(time);
        screenToClose.SetActive(false);
    }
}
