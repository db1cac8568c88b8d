using Facebook;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists online Facebook friends for challenging. The list is cleared and rebuilt each time the
/// screen is enabled.
/// </summary>
public class PlayWithFriend : MonoBehaviour
{
    public Text bottomText;

    /// <summary>
    /// the button which is displayed when a user is not connected with the fb. 
    /// when a user tap on the button, he/she would redirect to the permission sceen for login of facebook
    /// when loged in, button is disabled.
    /// </summary>
    public GameObject facebookButton, facebookButtonConnected;

    public GameObject friendPrefab;
    public Transform container;

    private string facebookLoginPermission = "email,user_friends";
    public GameObject serverErrorPanel;
    private bool facebookLoginRequested;

    /// <summary>
    /// When this screen toggled, status will be set accordingly
    /// if connection available, and if facebook loged in/ not loggein.
    /// </summary>
    private void OnEnable()
    {
        // Starts a server connection if there is none. onConnected then closes the error panel.
        if (!NodeNetworkManager.Instance.IsConnected())
        {
            NodeNetworkManager.Instance.Connect();
        }
        // RemoveAllChildren also calls SetData, so enabling the screen refreshes both the buttons
        // and the friend fetch.
        facebookLoginRequested = false;
        RemoveAllChildren();
        // Handlers are added here and removed in OnDisable, so only an active screen reacts to
        // friend or connection events.
        FacebookManager.onFacebookFriendsReceived += FacebookManager_onFacebookFriendsReceived;
        NodeNetworkManager.onConnected += NodeNetworkManager_onConnected;
    }

    private void OnDisable()
    {
        FacebookManager.onFacebookFriendsReceived -= FacebookManager_onFacebookFriendsReceived;
        NodeNetworkManager.onConnected -= NodeNetworkManager_onConnected;
    }

    //// Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// called when user wants to login with the facebook for the first time
    /// </summary>
    public void OnFacebookLogin()
    {
        FB.Login(facebookLoginPermission, OnLoginComplete);
    }

    public void OnRetryServerConnection()
    {
        NodeNetworkManager.Instance.Connect();
    }

    public void OnCloseServerErrorPanel()
    {
        serverErrorPanel.SetActive(false);
    }

    private void NodeNetworkManager_onConnected()
    {
        OnCloseServerErrorPanel();
    }


    /// <summary>
    /// Called when the fb login completes
    /// </summary>
    /// <param name="result"></param>
    void OnLoginComplete(FBResult result)
    {
        // The result is not inspected. SetData re-reads FB.IsLoggedIn to decide what to show.
        SetData();
    }

    private void GetFriends()
    {
        if (FB.IsLoggedIn) // the statement is to check whether the user is loggen in or not if not, he/she will not be redirected in this screen.
        {
            // called to fetch the friends here.
            FacebookManager.instance.GetFacebookFriends();
        }
    }

    /// <summary>
    /// for the initial prototype, i somehow ignored seperating logic from the ui
    /// in real projects , we initiate a seperate manager just to for fetching friend, 
    /// to check to see which are online, to fetch facebook profile pictures etc.
    /// </summary>
    /// <param name="friends"></param>
    /// <param name="appInstalledFriends"></param>
    private void FacebookManager_onFacebookFriendsReceived(List<FacebookFriend> friends, List<FacebookFriend> appInstalledFriends)
    {
        // now we would get all the friend ids
        // and server would tell us which are online with the facebook owned by the user.
        string[] friendIds = new string[friends.Count]; // string for the friend ids

        Debug.LogWarning(JsonConvert.SerializeObject(friends));

        // friendIds holds the ids in the same order as friends. An empty list sends an empty
        // string to the server.
        for (int i = 0; i < friends.Count; i++)
        {
            friendIds[i] = friends[i].id;
        }
        // The full friend list is passed too, so names and picture links can be matched to the ids
        // the server returns.
        StartCoroutine(GetOnlineFriends(friendIds, friends)); // the coroutine to fetch the friends from the nodejs server.
    }


    /// <summary>
    /// the main crux of the class, takes the friend ids , check from the server , which the ids are online from the list
    /// IN: friends : the friend id of facebook
    /// allFrinedsDetails : the list of all the friends which is got from the facebbok.
    /// </summary>
    private IEnumerator GetOnlineFriends(string[] friends, List<FacebookFriend> allFriendsDetails)
    {
        // convert to arrya to comma seperated string
        var friendsIds = string.Join(",", friends);
        Debug.LogWarning("GET FRIENDS START");
        WWWForm form = new WWWForm();
        form.AddField("friends", friendsIds);

        // send the array of the ids of the friends
        WWW www = new WWW(URLConstants.ServerAddress + "user/online-playing", form.data);
        yield return www;
        // hides the loadingpanel
        MainUIManager.instance.loaderView.HideView();
        Debug.LogWarning("GET FRIENDS END : " + www.text);
        OnlineFriendsModel onlineFriends = null;
        try
        {
            onlineFriends = JsonConvert.DeserializeObject<OnlineFriendsModel>(www.text);
        }
        catch (JsonException)
        {
            onlineFriends = null;
        }
        if (!string.IsNullOrEmpty(www.error) || onlineFriends == null || onlineFriends.data == null)
        {
            serverErrorPanel.SetActive(true);
            yield break;
        }
        // Nested match: a row is created only for a friend whose id appears in the server's data.
        // A friend listed twice by the server gets two rows.
        for (int i = 0; i < allFriendsDetails.Count; i++)
        {
            for (int j = 0; j < onlineFriends.data.Count; j++)
            {

                if (allFriendsDetails[i].id == onlineFriends.data[j].facebook_id)
                {
                    // Each row is parented under container, and RemoveAllChildren clears it. The
                    // scale is reset to one after reparenting.
                    var friend = Instantiate(friendPrefab) as GameObject;
                    friend.transform.parent = container;
                    friend.transform.localScale = Vector3.one;
                    FacebookFriendChallange facebookFriendForChallange = friend.GetComponent<FacebookFriendChallange>();
                    StartCoroutine(FetchProfilePic(allFriendsDetails[i], onlineFriends.data[j], facebookFriendForChallange));
                }
            }
        }
    }

    /// <summary>
    /// set the text and visibility of the GUI controls which are showed in this screen
    /// </summary>
    void SetData()
    {

        // Logged in: show the connected state and fetch friends.
        if (FB.IsLoggedIn) // true if user is loggen in the fb
        {

            bottomText.text = "Challange Your Friend";
            facebookButtonConnected.SetActive(true);
            facebookButton.SetActive(false);
            GetFriends();
        }
        else if (DataManager.Instance.userLoginType == UserLoginType.Guest && !FB.IsLoggedIn) // user is not loggen in with here and facebook
        {
            if (!facebookLoginRequested)
            {
                facebookLoginRequested = true;
                OnFacebookLogin();
            }
            bottomText.text = "You need to login with facebook to play with your friends";
            facebookButton.SetActive(true);
            facebookButtonConnected.SetActive(false);
        }
        else if (DataManager.Instance.userLoginType != UserLoginType.Guest) // has been loggen in with the facebook previously
        {
            bottomText.text = "You need to login with facebook to play with your friends";
            facebookButton.SetActive(true);
            facebookButtonConnected.SetActive(false);
        }
    }

    /// <summary>
    /// removes all the friends(fb friends in our case) instantiated in the middle container view.
    /// </summary>
    void RemoveAllChildren()
    {
        Debug.LogWarning(container.transform.childCount);
        // Children are destroyed from last to first while counting down the child index.
        for (int i = container.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(container.transform.GetChild(i).gameObject);
        }
        SetData();
    }

    /// <summary>
    /// fetches the profile pictures of the facebook through the facebook url they give
    /// </summary>
    IEnumerator FetchProfilePic(FacebookFriend friend, OnlineFriendsDetailModel onlineFriend, FacebookFriendChallange facebookFriendForChallange)
    {
        // The labels are filled before the picture download, so a row shows its name and status
        // even when there is no picture link.
        facebookFriendForChallange.playerName.text = friend.name;
        facebookFriendForChallange.fbID = friend.id;
        facebookFriendForChallange.userId = onlineFriend.id;
        facebookFriendForChallange.status.text = onlineFriend.status;
        // Friends who are already playing cannot be challenged.
        if (onlineFriend.status == "playing")
        {
            facebookFriendForChallange.challengeButton.interactable = false;
        }
        Debug.LogWarning(friend.profilePictureLink);
        if (friend.profilePictureLink != null)
        {
            WWW www = new WWW(friend.profilePictureLink);
            yield return www;
            facebookFriendForChallange.playerImage.texture = www.texture;
        }
    }
}
