/*
 * Runs a Facebook login from the settings panel as a chain of events. Login shows a loader, starts
 * the Facebook login and subscribes handlers to FacebookManager and DataManager events. Received
 * or updated data ends the flow by storing a flag, hiding the loader, unsubscribing and logging
 * the login type. The failure handlers shown here go through LoginFailed, which also unsubscribes
 * before showing an error.
 */
using UnityEngine;
using System.Collections;
using FullInspector;
using UnityEngine.UI;

public class PanelSettings : MonoBehaviour
{

    void Start()
    {

    }

    public void Login()
    {
        // Each call adds one more subscription per event; RemoveListeners takes them back off when
        // the flow ends.
        FacebookLogin();
        AddListeners();
    }

    public void AddListeners()
    {
        FacebookManager.onFacebookLogin += OnFacebookLogin;
        FacebookManager.onFacebookUserAllDetailsAquired += OnFacebookUserAllDetailsAquired;

        DataManager.onUserDataNotFound += OnUserDataNotFound;
        DataManager.onFailedToGetUserData += OnFailedToGetUserData;
        DataManager.onUserDataReceived += OnUserDataReceived;

        DataManager.onUserDataUpdated += OnUserDataUpdated;
        DataManager.onFailToUpdateData += OnFailedToUpdateData;
        DataManager.networkErrorOnUpdate += NetworkErrorOnUpdate;
    }

    /// <summary>
    /// Must mirror AddListeners event for event, or a handler stays attached after the flow ends.
    /// </summary>
    public void RemoveListeners()
    {
        FacebookManager.onFacebookLogin -= OnFacebookLogin;
        FacebookManager.onFacebookUserAllDetailsAquired -= OnFacebookUserAllDetailsAquired;

        DataManager.onUserDataNotFound -= OnUserDataNotFound;
        DataManager.onFailedToGetUserData -= OnFailedToGetUserData;
        DataManager.onUserDataReceived -= OnUserDataReceived;

        DataManager.onUserDataUpdated -= OnUserDataUpdated;
        DataManager.onFailToUpdateData -= OnFailedToUpdateData;
        DataManager.networkErrorOnUpdate -= NetworkErrorOnUpdate;
    }

    void FacebookLogin()
    {
        MainUIManager.instance.loaderView.ShowView("Logging in to Facebook");
        FacebookManager.instance.Login();
    }

    /// <summary>
    /// On success, this fetches the stored user data of the profile; a player with none gets
    /// default data (OnUserDataNotFound). The DataManager events then finish the flow.
    /// </summary>
    void OnFacebookUserAllDetailsAquired(bool state)
    {
        if (state == true)
        {
            DataManager.Instance.profilePictureLink = FacebookManager.instance.user.profilePictureLink;
            DataManager.Instance.FetchUserDetail(FacebookManager.instance.user.id, UserLoginType.FaceBook);
        }
        else
        {
            StartCoroutine(LoginFailed());
        }
    }

    void OnUserDataNotFound()
    {
        // Default data is built from the Facebook profile id, first name and picture link.
        string first_name = FacebookManager.instance.user.firstName;
        DataManager.Instance.profilePictureLink = FacebookManager.instance.user.profilePictureLink;
        DataManager.Instance.InitDefaultData(FacebookManager.instance.user.id, first_name, FacebookManager.instance.user.profilePictureLink, UserLoginType.FaceBook);
    }

    void OnFailedToGetUserData(string error)
    {
        StartCoroutine(LoginFailed());
    }

    void OnUserDataReceived(SNLUserData userData)
    {
        Debug.Log("Logged In Successfully");
        // Saves and refreshes the received data before the flag is stored.
        DataManager.Instance.SaveUserData();
        DataManager.Instance.RefreshObserver();

        // Stores a value under the FETCHFBID key in ObscuredPrefs; OnUserDataUpdated writes the
        // same value.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("FETCHFBID", "yes");
        MainUIManager.instance.loaderView.HideView();
        RemoveListeners();
        // Only the Facebook and Guest login types are logged; any other type logs nothing.
        if (DataManager.Instance.userLoginType == UserLoginType.FaceBook)
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("Login", "Login", "FBLogin", 1);
        }
        else if (DataManager.Instance.userLoginType == UserLoginType.Guest)
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("Login", "Login", "GuestLogin", 1);
        }
    }

    void NetworkErrorOnUpdate(string error)
    {
        StartCoroutine(LoginFailed());
    }

    void OnUserDataUpdated()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("FETCHFBID", "yes");
        MainUIManager.instance.loaderView.HideView();
        RemoveListeners();
        if (DataManager.Instance.userLoginType == UserLoginType.FaceBook)
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("Login", "Login", "FBLogin", 1);
        }
        else if (DataManager.Instance.userLoginType == UserLoginType.Guest)
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("Login", "Login", "GuestLogin", 1);
        }
    }

    void OnFailedToUpdateData()
    {
        StartCoroutine(LoginFailed());
    }

    void OnFacebookLogin(bool state)
    {
        // Only a failed login is handled here; success continues through
        // OnFacebookUserAllDetailsAquired.
        if (state == false)
        {
            StartCoroutine(LoginFailed());
        }
    }

    IEnumerator LoginFailed()
    {
        // Unsubscribes first, so later events from this attempt are ignored. It then hides the
        // loader and waits 0.6 s before showing the error message.
        RemoveListeners();
        MainUIManager.instance.loaderView.HideView();
        yield return new WaitForSeconds(.6f);
        MainUIManager.instance.messageView.ShowView("Login failed please try again");
    }
}
