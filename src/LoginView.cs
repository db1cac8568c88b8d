/*
 * Runs the login screen for Facebook and guest logins. On start, a stored FETCHFBID key skips
 * straight to the player panel. Otherwise a login subscribes this view to static FacebookManager
 * and DataManager events and waits for them. A successful data receive or update stores "yes"
 * under FETCHFBID, hides the loader, removes the listeners and calls DeactPanel. Any failure event
 * runs LoginFailed, which also removes the listeners. Listeners must therefore be added once per
 * attempt and are removed on every outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class LoginView : MonoBehaviour
{
    public GameObject playerPanel;
    public InputField input;
    public AnimationHelper guestViewAnimHelper;
    public GameObject guestLoginModel;
    void Start()
    {
        // Hiding the panel before CheckForLogin matters, because DeactPanel may turn it back on;
        // the reverse order would leave it hidden.
        playerPanel.SetActive(false);
        CheckForLogin();
        Debug.LogWarning("KEY : " + FirebaseUniqueKey);
    }

    public static bool IsLoggedIn
    {
        get
        {
            // Unlike CheckForLogin, which only needs the key to exist, this returns true only when
            // the stored value is exactly "yes".
            if (ObscuredPrefs.HasKey("FETCHFBID"))
            {
                return ObscuredPrefs.GetString("FETCHFBID") == "yes";
            }
            return false;
        }
    }

    public static string FirebaseUniqueKey
    {
        get
        {
            if (ObscuredPrefs.HasKey("FIREBASE_UNIQUE_KEY"))
            {
                Debug.Log("Unique Key Is Get : " + ObscuredPrefs.GetString("FIREBASE_UNIQUE_KEY"));
                return ObscuredPrefs.GetString("FIREBASE_UNIQUE_KEY");
            }
            // An unset key reads as an empty string rather than null.
            return string.Empty;
        }
        set
        {
            Debug.Log("Unique Key Is Set : " + value);
            ObscuredPrefs.SetString("FIREBASE_UNIQUE_KEY", value);
        }
    }
    public void Login()
    {
        FacebookLogin();
        AddListeners();
    }

    public void AddListeners()
    {
        // Calling this twice without RemoveListeners subscribes every handler again, since += does
        // not skip duplicates, and each would then run once per subscription.
        FacebookManager.onFacebookLogin += OnFacebookLogin;
        FacebookManager.onFacebookUserAllDetailsAquired += OnFacebookUserAllDetailsAquired;
        DataManager.onUserDataNotFound += OnUserDataNotFound;
        DataManager.onFailedToGetUserData += OnFailedToGetUserData;
        DataManager.onUserDataReceived += OnUserDataReceived;
        DataManager.onUserDataUpdated += OnUserDataUpdated;
        DataManager.onFailToUpdateData += OnFailedToUpdateData;
        DataManager.networkErrorOnUpdate += NetworkErrorOnUpdate;
    }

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
    public void CheckForLogin()
    {
        // Any stored FETCHFBID value counts here, so the player panel opens without contacting
        // Facebook or DataManager.
        if (ObscuredPrefs.HasKey("FETCHFBID"))
        {
            DeactPanel();
            MainUIManager.instance.characterPurchase.gameObject.SetActive(true);
            MainUIManager.instance.mainScreen.GetComponent<MainScreenUIManager>().WaitAndOpenNextPowerUpgradeHelper();
        }
    }

    public void DeactPanel()
    {
        gameObject.SetActive(false);
        playerPanel.SetActive(true);
        // Every path that leaves the login view goes through here, so each one also starts the
        // NodeNetworkManager connection.
        NodeNetworkManager.Instance.Connect();
    }	
	
    private void FacebookManager_onFacebookUserAllDetailsAquired(bool state)
    {
        if(state)
        {
            DataManager.Instance.userName = FacebookManager.instance.user.firstName;
            DataManager.Instance.profilePictureLink = FacebookManager.instance.user.profilePictureLink;
            ObscuredPrefs.SetString("FETCHFBID", "yes");
            DeactPanel();
        }
        else
        {
            MainUIManager.instance.messageView.ShowView("Fail to connect");
        }
    }

    public void OnGuestLogin()
    {
        guestLoginModel.SetActive(true);
        guestViewAnimHelper.AnimateIn();
    }
    public void GuestLogin()
    {
        // An empty name does nothing, with no message shown.
        if (input.text != string.Empty)
        {
            AddListeners();
            MainUIManager.instance.loaderView.ShowView("Logging in as a Guest");
            // The guest id is the device identifier followed by ten random letters or digits, so
            // the same device gets a fresh id on each guest login. The result arrives through the
            // DataManager events subscribed just above.
            DataManager.Instance.InitDefaultData(SystemInfo.deviceUniqueIdentifier + string.Empty + GetRandomLetters(), input.text, string.Empty, UserLoginType.Guest);
        }
    }

    private string GetRandomLetters()
    {
        string _name = string.Empty;
        while (_name.Length < 10)
        {
            // Random.Range with int arguments excludes the upper bound, so 65–90 yields 'A'–'Z'
            // and 97–122 yields 'a'–'z'.
            int _charType = UnityEngine.Random.Range(0, 3);
            if (_charType == 0)
            {
                _name += (UnityEngine.Random.Range(0, 9)).ToString();
            }
            else if (_charType == 1)
            {
                _name += Convert.ToChar(UnityEngine.Random.Range(65, 91));
            }
            else
            {
                _name += Convert.ToChar(UnityEngine.Random.Range(97, 123));
            }
        }
        return _name;
    }

    public void OnCloseGuestView()
    {
        guestViewAnimHelper.AnimateOut();
        guestLoginModel.SetActive(false);
    }

    void FacebookLogin()
    {
        MainUIManager.instance.loaderView.ShowView("Logging in to Facebook");
        FacebookManager.instance.Login();
    }

	/// <summary>
	/// Failure ends the attempt; success fetches the stored profile of the Facebook user id, and a
	/// player with none gets a new one (OnUserDataNotFound).
	/// </summary>
	void OnFacebookUserAllDetailsAquired(bool state)
    {
        if (state)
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
        // A Facebook user with no stored profile gets default data keyed by their Facebook id,
        // using their first name and picture link.
        string _userName = FacebookManager.instance.user.firstName;
        DataManager.Instance.profilePictureLink = FacebookManager.instance.user.profilePictureLink;
        DataManager.Instance.InitDefaultData(FacebookManager.instance.user.id, _userName, FacebookManager.instance.user.profilePictureLink,UserLoginType.FaceBook);
    }

    void OnFailedToGetUserData(string error)
    {
        StartCoroutine(LoginFailed());
    }

    void OnUserDataReceived(SNLUserData userData)
    {
        Debug.Log("Logged In Successfully");
        // Saving and refreshing observers come before the flag and the UI switch, so the received
        // data is already stored when the player panel opens.
        DataManager.Instance.SaveUserData();
        DataManager.Instance.RefreshObserver();
        // Writing "yes" here makes CheckForLogin skip the login view on later starts.
        ObscuredPrefs.SetString("FETCHFBID", "yes");
        MainUIManager.instance.loaderView.HideView();
        RemoveListeners();
        DeactPanel();
        if(DataManager.Instance.userLoginType == UserLoginType.FaceBook)
        {
            AnalyticsManager.Instance.LogEvent("Login", "Login", "FBLogin", 1);
        }
        else if(DataManager.Instance.userLoginType == UserLoginType.Guest)
        {
            AnalyticsManager.Instance.LogEvent("Login", "Login", "GuestLogin", 1);
        }
        MainUIManager.instance.characterPurchase.gameObject.SetActive(true);
    }

    private void NetworkErrorOnUpdate(string error)
    {
        StartCoroutine(LoginFailed());
    }

    void OnUserDataUpdated()
    {
        ObscuredPrefs.SetString("FETCHFBID", "yes");
        MainUIManager.instance.loaderView.HideView();
        RemoveListeners();
        DeactPanel();
        if (DataManager.Instance.userLoginType == UserLoginType.FaceBook)
        {
            AnalyticsManager.Instance.LogEvent("Login", "Login", "FBLogin", 1);
        }
        else if (DataManager.Instance.userLoginType == UserLoginType.Guest)
        {
            AnalyticsManager.Instance.LogEvent("Login", "Login", "GuestLogin", 1);
        }
    }

    void OnFailedToUpdateData()
    {
        StartCoroutine(LoginFailed());
    }

    void OnFacebookLogin(bool state)
    {
        // A successful login does nothing here; progress continues when the full user details
        // event fires.
        if (!state)
        {
            StartCoroutine(LoginFailed());
        }
    }

    IEnumerator LoginFailed()
    {
        // Listeners are removed first so that late events from this failed attempt cannot still
        // open the player panel.
        RemoveListeners();
        MainUIManager.instance.loaderView.HideView();
        // The short wait separates hiding the loader from showing the error message.
        yield return new WaitForSeconds(0.6f);
        MainUIManager.instance.messageView.ShowView("Login failed please try again");
    }
}
