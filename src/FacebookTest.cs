/*
 * Logs a player into the game server on enable and builds the friend challenge list from Facebook
 * friend data. OnEnable subscribes to FacebookManager's friend and login events, then starts a
 * coroutine that posts the saved SNL user data and stores the parsed reply in userModel. Each
 * received friend gets an instantiated prefab entry, and a separate coroutine fills in its name,
 * id and picture.
 */
using Facebook;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FacebookTest : MonoBehaviour {

    public GameObject playWithFriendOrQuickMatch;
    public GameObject playWithFriend;
    public Transform container;
    public GameObject friendPrefab;
    public UserSignInData userModel;
    void Start()
    {
    }

    void OnEnable()
    {
        FacebookManager.onFacebookFriendsReceived += FacebookManager_onFacebookFriendsReceived;
        FacebookManager.onFacebookLogin += OnFacebookLogin;
        // Runs after the subscriptions, so a new login request starts on every enable.
        TestApi();
    }

    void OnDisable()
    {
        FacebookManager.onFacebookFriendsReceived -= FacebookManager_onFacebookFriendsReceived;
        FacebookManager.onFacebookLogin -= OnFacebookLogin;
    }

    void Update()
    {
        
    }

    void TestApi()
    {
        StartCoroutine(RegisterUser());
    }
    IEnumerator RegisterUser()
    {
        SNLUserData userDataContainer = DataManager.Instance.GetSNLUserData();
        WWWForm form = new WWWForm();
        form.AddField("facebook_id", string.Empty);
        form.AddField("device_id", "6543");
        form.AddField("username", "Sample Player");
        form.AddField("data", JsonConvert.SerializeObject(userDataContainer));
        WWW www = new WWW(URLConstants.ServerAddress + "user/login", form.data);
        yield return www;
        // userModel keeps its previous value until the request completes and the reply text is
        // parsed.
        userModel = JsonConvert.DeserializeObject<UserSignInData>(www.text);
    }

    void FacebookManager_onFacebookFriendsReceived(List<FacebookFriend> friends, List<FacebookFriend> appInstalledFriends)
    {
        MainUIManager.instance.loaderView.HideView();
        Debug.Log(JsonConvert.SerializeObject(friends));
        for (int i = 0; i < friends.Count; i++)
        {
            GameObject friend = Instantiate(friendPrefab) as GameObject;
            // Assigning parent keeps the world transform, which changes localScale under a scaled
            // container; resetting it to one gives each entry the container's scale.
            friend.transform.parent = container.transform;
            friend.transform.localScale = Vector3.one;
            FacebookFriendChallange facebookFriendChallange = friend.GetComponent<FacebookFriendChallange>();
            StartCoroutine(FetchProfilePic(friends[i], facebookFriendChallange));
        }
    }

    IEnumerator FetchProfilePic(FacebookFriend facebookFriend, FacebookFriendChallange facebookFriendForChallange)
    {
        facebookFriendForChallange.playerName.text = facebookFriend.name;
        facebookFriendForChallange.fbID = facebookFriend.id;
        // Name and id are set at once, but the picture loads asynchronously, so entries appear
        // before their textures.
        WWW www = new WWW(facebookFriend.profilePictureLink);
        yield return www;
        facebookFriendForChallange.playerImage.texture = www.texture;
        
    }

    private void OnFacebookLogin(bool state)
    {
        if (FB.IsLoggedIn)
        {
			GetFriends();
        }
    }
    
    public void GetFriends()
	{
        Debug.Log(FB.IsLoggedIn)
		;
		if(FB.IsLoggedIn)
			FB.API("me?fields=id,name,friends.limit(100).fields(name,id,picture)", Facebook.HttpMethod.GET ,(FBResult result) => {
				Debug.Log("result : " + result.Text);
			});
	}


    public void OnQuickMatch()
    {
    }

    public void OnPlayWithFriend()
    {
        playWithFriendOrQuickMatch.SetActive(false);
        playWithFriend.SetActive(true);
    }
}
