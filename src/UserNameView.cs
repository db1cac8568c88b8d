/*
 * Handles the name entry panel. Offline, it waits a random delay and opens the multiplayer
 * gameplay screen. Online, it takes the first name field, using "Player" when that field is empty,
 * spawns the network manager prefab and hides itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UserNameView : MonoBehaviour {

    public List<InputField> playerName;
    public List<string> names;
    public string networkUserName;
    public List<GameObject> playerLabel;
	void OnEnable () {
	    SetTextFields();
	}
    public void ActiveThePanel()
    {
        gameObject.SetActive(true);
    }
	public void OnOk () {
	    if (!GlobalProperties.isMultiplayer)
	    {
	        AddPlayerNames();
	        StartCoroutine(StopTheLoading());
	    }
	    else
	    {
	        AddPlayerNameAsPlayer();
            // The name is stored before the prefab is spawned.
            Instantiate(UIManager2.instance.photonManagerPrefab);
            
            gameObject.SetActive(false);
        }

	}
    IEnumerator StopTheLoading()
    {
        // The integer Random.Range excludes its max, so the first wait is 2, 3 or 4 seconds. The
        // second wait is a float between 0.5 and 1.5.
        yield return new WaitForSeconds(UnityEngine.Random.Range(2,5));
        CreatePlayer();
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f,1.5f));
        MainUIManager.instance.gamePlayMutliplayer.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
    void SetTextFields()
    {
        // Hides the first four labels on every enable, so playerLabel must hold at least four
        // entries.
        for (int i = 0; i < 4; i++)
        {
            playerLabel[i].gameObject.SetActive(false);
        }
    }

    void AddPlayerNames()
    {
        names = new List<string>();
        names.Clear();
    }
    void AddPlayerNameAsPlayer()
    {
        // Only an exactly empty field falls back to "Player".
        if (playerName[0].text==string.Empty)
        {
            networkUserName = "Player";
        }
        else
        {
            networkUserName = playerName[0].text;
        }
    }
    void CreatePlayer()
    {

    }
}
