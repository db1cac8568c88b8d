/*
 * Copies DataManager's stored user name into nameText whenever DataManager calls its name
 * observers.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameObserver : MonoBehaviour 
{
    public Text     nameText;

	void Start () 
    {
        DataManager.AddUserNameValueObserver(ObserverName);
	}

    public void ObserverName()
    {
        nameText.text = DataManager.Instance.userName;
    }
}
