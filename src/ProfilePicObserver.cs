using UnityEngine;
using UnityEngine.UI;

public class ProfilePicObserver : MonoBehaviour 
{
    public Image profilePic;

	void Start () 
    {
        // Runs again whenever the stored picture changes, until this object is destroyed.
        DataManager.AddProfilePictureValueObserver(ChangeProfilePic);
	}

    void OnDestroy()
    {
        DataManager.RemoveProfilePictureValueObserver(ChangeProfilePic);
    }

    public void ChangeProfilePic()
    {
        // A null picture keeps the one already shown.
        if(DataManager.Instance.profilePic != null)
        {
            profilePic.sprite = DataManager.Instance.profilePic;
        }
    }
}
