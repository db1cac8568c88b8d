/*
 * A single MonoBehaviour wraps the Facebook SDK. It initialises the SDK on Awake, logs the user
 * in, reads the profile, permissions and friend lists, posts scores and sends app requests. When
 * an action needs a session and FB.IsLoggedIn is false, the action sets a pending flag and calls
 * Login. OnLoginComplete then replays each flagged action. Graph responses are parsed with
 * MiniJSON into dictionaries and turned into FacebookUser, UserPermissions and FacebookFriend
 * objects. Friend pages are followed by coroutines and the merged, sorted list is published
 * through static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;


public class FacebookManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so if more than one manager exists, the last one to wake is the one other
	/// code reaches.
	/// </summary>
	public static FacebookManager instance;

	#region EVENTS

	/// <summary>
	/// The events are static, so UI code can subscribe without holding a reference to the manager.
	/// Each one is raised only after a null check, so having no subscriber is fine.
	/// </summary>
	public delegate void OnFacebookLogin(bool state);

	public static event OnFacebookLogin onFacebookLogin;

	public delegate void OnFacebookLogout(bool state);

	public static event OnFacebookLogout onFacebookLogout;

	public delegate void OnFacebookUserAllDetailsAquired(bool state);

	public static event OnFacebookUserAllDetailsAquired onFacebookUserAllDetailsAquired;


	/// <summary>
	/// Both arguments are the manager's own list fields. The second list holds the same
	/// FacebookFriend objects as the first, filtered to those with installed set.
	/// </summary>
	public delegate void OnFacebookFriendsReceived(List<FacebookFriend> friends, List<FacebookFriend> appInstalledFriends);

	public static event OnFacebookFriendsReceived onFacebookFriendsReceived;

	#endregion


	public string applicationID;

	/// <summary>
	/// A comma-separated scope string passed unchanged to FB.Login.
	/// </summary>
	private string facebookLoginPermission = "user_friends,email";

	internal bool isFBInitialised;
	/// <summary>
	/// Set only by a successful FB.Login result, not when OnInitComplete finds an existing session.
	/// </summary>
	internal bool isFBLogin;

	public FacebookUser user;

	UserPermissions userPermissions;

	bool isPageLikeRquested ;
	/// <summary>
	/// Pending-action flag for GetLeaderbordFriends, replayed by OnLoginComplete.
	/// </summary>
	bool requestFriends;
	/// <summary>
	/// Pending-action flag for PostScreenShotOnFB, replayed by OnLoginComplete.
	/// </summary>
	bool isPostScreenRequested;
	bool isLeaderBordRequested;

	/// <summary>
	/// Pending flags for the friends fetch and the friend-selector invite. Each path that sets one
	/// of them clears the other, so at most one of the two is replayed after a login.
	/// </summary>
	bool friendsRequested;
	bool inviteRequested;



	[Header("Friend Selector")]
	public string FriendSelectorTitle = string.Empty;
	public string FriendSelectorMessage = "Derp";
	public string FriendSelectorFilters = "[\"all\",\"app_users\",\"app_non_users\"]";
	public string FriendSelectorData = "{}";
	public string FriendSelectorExcludeIds = string.Empty;
	/// <summary>
	/// Parsed to an int by CallAppRequestAsFriendSelector; an empty string leaves the recipient
	/// limit to the platform.
	/// </summary>
	public string FriendSelectorMax = string.Empty;

	[Header("UI")]
	public bool isUnityDefaultGUI = true;

	[Header("Debug")]
	public bool isDebug = true;

	/// <summary>
	/// An index into FriendFilterTypes; 0 adds no type filter.
	/// </summary>
	private int FriendFilterSelection = 0;
	private string[] FriendFilterTypes = { "None (default)", "app_users", "app_non_users" };
	/// <summary>
	/// The invite loop reads this many entries from both group lists, so the two lists must each
	/// hold at least this many items.
	/// </summary>
	private int NumFriendFilterGroups = 0;
	private List<string> FriendFilterGroupNames = new List<string>();
	private List<string> FriendFilterGroupIDs = new List<string>();
	

	public string status;
	public bool IncludeFeedProperties;
	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();

	static Dictionary<string, int> awn;
	/// <summary>
	/// Replaced on each successful OnGetFriends call, then extended in place by the paging
	/// coroutines.
	/// </summary>
	public List<FacebookFriend> facebookFriends = new List<FacebookFriend>();
	public List<FacebookFriend> appInstalledFacebookFriends = new List<FacebookFriend>();

	string jsonUrl = "https://graph.facebook.com/000000000000000?fields=id,name,friends.fields%28id,email,name,first_name,last_name,picture,installed%29&access_token=YOUR_ACCESS_TOKEN";


	[Header ("Direct Request")]
	public string DirectRequestTitle = string.Empty;
	public string DirectRequestMessage = "Herp";
	private string DirectRequestTo = string.Empty;


	[Header("Feed")]
	public string FeedToId = string.Empty;
	public string FeedLink = string.Empty;
	public string FeedLinkName = string.Empty;
	public string FeedLinkCaption = string.Empty;
	public string FeedLinkDescription = string.Empty;
	public string FeedPicture = string.Empty;
	public string FeedMediaSource = string.Empty;
	public string FeedActionName = string.Empty;
	public string FeedActionLink = string.Empty;
	public string FeedReference = string.Empty;


	// Awake function from Unity's MonoBehavior
	void Awake()
	{
		instance = this;

		// Keeps the device screen from dimming while the game runs.
		Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		// Starts as an empty FacebookUser so the field is non-null before OnUserDetail replaces
		// it.
		user = new FacebookUser();

		// Only starts initialisation; any work that depends on a session waits for OnInitComplete.
		InitialiseFacebook();
	}



	// Update is called once per frame
	void Update()
	{
	}

	public void PostScreenShotOnFB()
	{
		// Cleared first, so when OnLoginComplete replays this call while logged in, the flag does
		// not stay set and trigger the post again.
		isPostScreenRequested = false;
		if (FB.IsLoggedIn)
		{
			StartCoroutine(PostScreenShot());
		}
		else
		{
			isPostScreenRequested = true;
			Login();
		}
	}
	public void ScorePost(int score)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		// Prepending an empty string turns the int into its decimal text, e.g. 120 becomes "120",
		// which is sent as the "score" form field.
		dic.Add("score", string.Empty + score);
		FB.API ("/me/scores", Facebook.HttpMethod.POST,ScorePostCallback, dic);
	}
	void ScorePostCallback(FBResult result)
	{
	}
	public void PageLike()
	{
	}

	public void OnPageLike(FBResult result)
	{

	}
	public void OnRquestLikeList(FBResult result)
	{
		// The response must deserialize to an object with a "data" array; the indexing below
		// throws if it does not.
		Dictionary<string, object> dict =  Json.Deserialize(result.Text) as Dictionary<string, object>;
		foreach(KeyValuePair<string, object> kp in dict)
		{
		}
		List<object> list = dict ["data"] as List<object>;
		foreach (object obj in list) 
		{
			Dictionary<string, object> dictObj = obj as Dictionary<string, object>;
			// Stops at the first liked entry whose id matches the fixed page id.
			if(dictObj["id"].ToString().Equals("318801998144155"))
			{
				break;
			}

		}
	}
	public void RequestLikesList()
	{
		FB.API ("me/likes", Facebook.HttpMethod.GET, OnRquestLikeList);
	}
	void OnApplicationPause(bool pause)
	{
		// On resume (pause is false) any pending page-like flag is dropped.
		if(!pause)
		{
			if(isPageLikeRquested)
			{
				isPageLikeRquested = false;
			}
		}
	}
	#region "FB callbacks"
	// Initialising FB SDK
	public void InitialiseFacebook()
	{
		FB.Init(
			OnInitComplete, 
			null,
			null);
	}

	// Login in user with required facebookLoginPermission. Please make sure you have added the facebookLoginPermission in Facebook->Edit Settings
	public void Login()
	{
		FB.Login(facebookLoginPermission, OnLoginComplete);
	}

	// Logout user
	void Logout()
	{
		FB.Logout();

		// Rather than assuming the session ends at once, a coroutine polls FB.IsLoggedIn each
		// frame and raises the logout event only after it reads false.
		StartCoroutine(CheckForFireLogoutDelegate());
	}


	// Opens the app request friend selector
	public void CallAppRequestAsFriendSelector()
	{
		MainUIManager.instance.loaderView.ShowView ("Inviting Friends");
		// Cleared so that a replay from OnLoginComplete does not leave it set.
		inviteRequested = false;
		// When logged out, the loader is hidden, the pending-invite flag is set and login is started;
		// no request is sent in this call.
		if (FB.IsLoggedIn == false)
		{
			MainUIManager.instance.loaderView.HideView ();
			friendsRequested = false;
			inviteRequested = true;
			Login ();
			return;
		}

		// If the string is empty, set the maxRecipient value to null,
		// this allows platform decides maximum count based upon the platform.
		int? maxRecipient = null;
		if (FriendSelectorMax != string.Empty)
		{
			try {
				// convert to integer.
				maxRecipient = System.Int32.Parse(FriendSelectorMax);
			} catch (System.Exception e) {
				// A value that is not an integer, e.g. "abc", only records the exception message
				// in status. maxRecipient stays null and the request still goes out; "25" would
				// give a limit of 25.
				status = e.Message;
			}
		}

		// Split on commas with no trimming, so "1, 2" yields "1" and " 2".
		string[] excludeIds = (FriendSelectorExcludeIds == "" ) ? null: FriendSelectorExcludeIds.Split(',');

		List<object> filters = new List<object>();
		// Entry 0 is the "None (default)" label, so only selections 1 or 2 add a type filter.
		if (FriendFilterSelection > 0)
		{
			filters.Add(FriendFilterTypes[FriendFilterSelection]);
		}
		if (NumFriendFilterGroups > 0)
		{

			for( int i = 0; i < NumFriendFilterGroups; i++ )
			{
				// Each group becomes a name plus the comma-split list of its member ids.
				filters.Add(new FBAppRequestsFilterGroup( FriendFilterGroupNames[i], FriendFilterGroupIDs[i].Split(',').ToList() ));
			}
		}

		FB.AppRequest (
			message: FriendSelectorMessage,
			to: null /* Filters are only used if this is null */,
			filters: (filters.Count > 0 ? filters : null),
			excludeIds: excludeIds,
			maxRecipients: maxRecipient,
			data: FriendSelectorData,
			title: FriendSelectorTitle,
			callback: InviteCallback);
	}

	// Callback handler for app requests
	void InviteCallback(FBResult result)
	{
		MainUIManager.instance.loaderView.HideView ();
		// A non-empty result text counts as success even if the user sent nothing; otherwise only
		// the error is logged. The loader is hidden in both cases.
		if (!string.IsNullOrEmpty (result.Text)) {

			Debug.Log ("Success Response:\n" + result.Text);
			MainUIManager.instance.messageView.ShowView ("Successfully invited");

		} else {
			Debug.Log ("Error Response:\n" + result.Error);
		}
	}
	public void CallAppRequestAsDirectRequest(string requestTo)
	{
		MainUIManager.instance.loaderView.ShowView ("Inviting Friends");
		inviteRequested = false;
		// Sets the same pending flag that OnLoginComplete replays through
		// CallAppRequestAsFriendSelector.
		if (FB.IsLoggedIn == false)
		{
			MainUIManager.instance.loaderView.HideView ();
			friendsRequested = false;
			inviteRequested = true;
			Login ();
			return;
		}
		FB.AppRequest (
			message: DirectRequestMessage,
			to: new string[]{requestTo} /* Filters are only used if this is null */,
			filters: null,
			excludeIds: null,
			maxRecipients: null,
			data: string.Empty,
			title: DirectRequestTitle,
			callback: InviteCallback);
	}

	void Callback1(FBResult result)
	{
	}

	// Get user's firstName, lastName, name, userID, profilePictureLink, email 
	void GetUserDetails()
	{
		// Starts two independent requests. Nothing here orders their responses: OnGetPermission
		// fills userPermissions, and OnUserDetail replaces user and raises the details event.
		GetUserPermissions ();
		GetMe ();
	}
	void GetMe()
	{
		// These fields match the keys ParseUserDetails reads.
		FB.API ("me?fields=id,email,name,first_name,last_name,picture", Facebook.HttpMethod.GET, OnUserDetail);
	}
	void GetUserPermissions()
	{
		FB.API ("me/permissions", Facebook.HttpMethod.GET, OnGetPermission);
	}

	// Call api me/friends to get unity user's facebook friendslist.
	public void GetFacebookFriends()
	{
		
		// Cleared first so a replay after login does not loop. The loader shown next is hidden by
		// OnGetFriends if the request fails or the response cannot be parsed.
		friendsRequested = false;
		if (FB.IsLoggedIn)
		{
			MainUIManager.instance.loaderView.ShowView ("Fetching friends....");
			FB.API ("me?fields=id,name,friends.fields(name,id,picture)", Facebook.HttpMethod.GET, OnGetFriends);
		}
		else
		{
			inviteRequested = false;
			friendsRequested = true;
			Login ();
		}
	}

	public void GetLeaderbordFriends()
	{
		
		requestFriends = false;
		if (FB.IsLoggedIn)
		{
			// Also asks for installed, email and score, and shares OnGetFriends, so GetFriend
			// parses the scores and no loader is shown.
			FB.API ("me?fields=id,name,friends.fields(id,name,first_name,last_name,picture,installed,email,score)", Facebook.HttpMethod.GET, OnGetFriends);
		}
		else
		{
			Login ();
			requestFriends = true;
		}
	}

	#endregion

	// Some helper functions

	#region "Facebook Helpers"



	bool CheckFBResult(FBResult result)
	{
		// Any non-null Error counts as failure, even if Text is also present.
		if (result.Error != null)
		{
			LogError(result.Error);
			return false;
		}

		return true;
	}

	FacebookUser ParseUserDetails(string json)
	{
		FacebookUser fbUser = new FacebookUser ();
		Dictionary<string, object> dict =  Json.Deserialize(json) as Dictionary<string, object>;
		// id, name, first_name and last_name must all be present, since they are indexed directly.
		// Email and picture are optional.
		fbUser.id = dict["id"].ToString();
		if (dict.ContainsKey ("email")) {
			fbUser.email = dict["email"].ToString();
		}
		fbUser.name = dict["name"].ToString();
		fbUser.firstName = dict["first_name"].ToString();
		fbUser.lastName = dict["last_name"].ToString();
		if(dict.ContainsKey("picture"))
		{
			// The picture URL is nested as picture.data.url.
			Dictionary<string, object> dict1 = (Dictionary<string, object>)(dict["picture"] as Dictionary<string, object>)["data"];
			fbUser.profilePictureLink = dict1["url"].ToString();
		}

		return fbUser;
	}

	UserPermissions ParseUserPermission(string json)
	{
		UserPermissions fbUserPermission = new UserPermissions ();
		Dictionary<string, object> dict =  Json.Deserialize (json) as Dictionary<string, object>;
		// A missing "data" key or an empty list returns a UserPermissions with its default values.
		if (dict.ContainsKey ("data")) {
			List<object> list = dict["data"] as List<object>;
			if(list.Count > 0)
			{
				// Only the first entry of "data" is read, and keys other than the five below are
				// ignored.
				Dictionary<string, object> userPermissionDict = list[0] as Dictionary<string, object>;
				foreach(KeyValuePair<string, object> kp in userPermissionDict)
				{
					switch(kp.Key)
					{
					case "installed":
						// A permission counts as granted only when its value prints as "1".
						fbUserPermission.installed = kp.Value.ToString() == "1"? true : false;
						break;
					case "basic_info":
						fbUserPermission.basicInfo = kp.Value.ToString() == "1"? true : false;
						break;
					case "email":
						fbUserPermission.email = kp.Value.ToString() == "1"? true : false;
						break;
					case "publish_actions":
						fbUserPermission.publishActions = kp.Value.ToString() == "1"? true : false;
						break;
					case "user_friends":
						fbUserPermission.userFriends = kp.Value.ToString() == "1"? true : false;
						break;
					}
				}
			}

		}
		return fbUserPermission;
	}

	FacebookFriend GetFriend(Dictionary<string, object> friendDict)
	{
		// The score is left at its default "", so when no entry matches, the checks at the end
		// turn it into "0".
		FacebookFriend newFriend = new FacebookFriend (string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,false);
		if(friendDict.ContainsKey("id"))
		{
			newFriend.id = friendDict["id"].ToString();
		}
		if(friendDict.ContainsKey("email"))
		{
			newFriend.email = friendDict["email"].ToString();
		}
		if(friendDict.ContainsKey("name"))
		{
			newFriend.name = friendDict["name"].ToString();
		}
		if(friendDict.ContainsKey("first_name"))
		{
			newFriend.firstName = friendDict["first_name"].ToString();
		}
		if(friendDict.ContainsKey("last_name"))
		{
			newFriend.lastName = friendDict["last_name"].ToString();
		}
		if(friendDict.ContainsKey("installed"))
		{
			// bool.Parse accepts only "True" or "False" in any letter case, which is what a bool
			// value prints as.
			newFriend.installed = bool.Parse(friendDict["installed"].ToString());
		}
		if(friendDict.ContainsKey("picture"))
		{
			Dictionary<string, object> dict1 = (Dictionary<string, object>)(friendDict["picture"] as Dictionary<string, object>)["data"];
			if(dict1.ContainsKey("url"))
			{
				newFriend.profilePictureLink = dict1["url"].ToString();
			}
		}
		if(friendDict.ContainsKey("score"))
		{
			Dictionary<string, object> dict1 = (friendDict["score"] as Dictionary<string, object>);
			if(dict1 != null)
			{
				if(dict1.Count != 0)
				{

				// Each value under "score" is read as a list of entries. An entry is used only if
				// it has a "score" and its application.id equals FB.AppId, and a later match
				// overwrites an earlier one. E.g. {"data":[{"score":42,"application":{"id":<app
				// id>}}]} gives "42".
				foreach(KeyValuePair<string, object> kp in dict1)
				{
					List<object> light =  kp.Value as List<object>;
					foreach(object obj in light)
					{
						Dictionary<string, object> dict2 = (obj as Dictionary<string, object>);
						if(dict2.ContainsKey("score"))
						{
							Dictionary<string, object> application = dict2["application"] as Dictionary<string, object>;
							if(application["id"].Equals(FB.AppId))
							{
								newFriend.score = dict2["score"].ToString();
							}
						}
					}
				}
				}
			}
		}
		else
		{
			newFriend.score = "0";
		}
		// Normalises null, empty and single-space scores to "0", so callers always get a non-empty
		// score string.
		if(newFriend.score == null)
		{
			newFriend.score = "0";
		}
		else if(newFriend.score.Equals(string.Empty))
		{
			newFriend.score = "0";
		}
		else if(newFriend.score.Equals(" "))
		{
			newFriend.score = "0";
		}
		return newFriend;
	}
	#endregion

	#region "Events"

	// Fires event for FB login
	void FireOnFacebookLoginEnvent(bool state)
	{
		Log("NativUnity(FireOnFacebookLoginEnvent) : OnFacebookLogin Fired" + FB.IsLoggedIn);
		if (onFacebookLogin != null)
		{
			onFacebookLogin(state);
		}
	}

	// Fires event on getting profilePicture
	void FireUserAllDetailAquiredEvent(bool state)
	{
		Log("NativUnity(FireUserAllDetailAquiredEvent) : OnFacebookUserAllDetailsAquired Fired");
		if (onFacebookUserAllDetailsAquired != null)
		{
			onFacebookUserAllDetailsAquired(state);
		}
	}


	// Fires event on fb logut
	void FireOnFacebookLogoutEvent(bool state)
	{
		Log("NativUnity(FireOnFacebookLogoutEvent) : OnFacebookLogout Fired");
		if (onFacebookLogout != null)
		{
			onFacebookLogout(state);
		}
	}
	#endregion


	#region "Utility Functions"

	void Log(string message)
	{
	}

	void LogError(string message)
	{
		// Errors reach the Unity console only while isDebug is on.
		if (isDebug)
		{
			Debug.LogError(message);
		}
	}

	/// <summary>
	/// Method used for debugging via browser in unity editor. Which also helps in json viewing.
	/// </summary>
	/// <param name="url">URL.</param>
	void DebugResponse(string url)
	{
		StartCoroutine(DebugFBJsonResponse(url));
	}

	// Coroutine to debug via browser in unity editor. Which also helps in json viewing
	IEnumerator DebugFBJsonResponse( string url)
	{
		WWW www = new WWW(url);
		float elapsedTime = 0.0f;
		// The wait adds up Time.deltaTime and gives up after 10 seconds of game time, about 600
		// frames at 60 fps.
		while (!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 10f)
			{
				break;
			}
			yield return null;
		}

		// A timeout or a WWW error both log and end the coroutine.
		if(!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(string.Format("Fail Whale!\n{0}",www.error));
			yield break;
		}

		string response = www.text;
	}

	// Co routine to check when logout is completed and onFacebookLogout called
	IEnumerator CheckForFireLogoutDelegate()
	{
		while (FB.IsLoggedIn)
		{
			yield return null;
		}
		FireOnFacebookLogoutEvent(true);
	}

	void PostScreenShotCallback(FBResult result)
	{

	}
	IEnumerator PostScreenShot()
	{
		// ReadPixels copies from the current render target, so the capture waits for the end of
		// the frame, after rendering has finished.
		yield return new WaitForEndOfFrame();

		// Wait until we're ready to create the image
		yield return new WaitForEndOfFrame();
		
		// Create a new image from our render target
		int width = Screen.width;
		int height = Screen.height;
		// Captures the whole screen with no mipmaps. Apply commits the pixels before they are
		// encoded as PNG and sent as the multipart field "Image" with the file name "Image.png".
		Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0,0,width,height),0,0);
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData ("Image", screenshot, "Image.png");
		WWW uploadImage = new WWW("http://uploads.example/apps/uploader.php", wwwForm);
		
		yield return uploadImage;
	}
	#endregion

	#region "FB Callbacks"

	// Called on FB.Init complete
	void OnInitComplete()
	{
		isFBInitialised = true;
		// Runs on every successful init, whether or not a session exists.
		FB.ActivateApp();
		// An existing session is treated as a login: the event fires and the details are fetched.
		// When logged out, no event is raised here.
		if (FB.IsLoggedIn)
		{
      		Log("NativeUnity(userId) : " + FB.UserId);
			FireOnFacebookLoginEnvent(true);
			GetUserDetails();
      	}
	}

	// Called on FB.Login complete
	void OnLoginComplete(FBResult result)
	{
		if (CheckFBResult(result))
		{
			Dictionary<string, object> dict =  Json.Deserialize(result.Text) as Dictionary<string, object>;
			// A parsed result with an expiry field while no session is active is treated as a
			// failed login: the SDK is logged out and the login event reports false.
			if(dict != null && FB.IsLoggedIn == false && dict.ContainsKey("access_token_expires_at"))
			{
				Logout();
				FireOnFacebookLoginEnvent(false);
			}
			else if(FB.IsLoggedIn)
			{
				isFBLogin = true;
				FireOnFacebookLoginEnvent(true);
				GetUserDetails();
				// Pending actions are replayed in this order: post, invite, friends, leaderboard.
				// Each replayed method clears its own flag before acting. On a failed login the
				// flags stay set and are replayed by the next successful one.
				if(isPostScreenRequested)
				{
					PostScreenShotOnFB();
				}
				if(inviteRequested)
				{
					CallAppRequestAsFriendSelector();
				}
				if(friendsRequested)
				{
					GetFacebookFriends();
				}
				if(requestFriends)
				{
					GetLeaderbordFriends();
				}
			}
			else
			{
				FireOnFacebookLoginEnvent(false);
			}

		}
		else
		{
			FireOnFacebookLoginEnvent(false);
		}
	}

	// Called when send request completed.
	void OnAppRequest(FBResult result)
	{
		if ( CheckFBResult (result))
		{
			Log("NativUnity(AppRequestComplete) : " + result.Text);
		}
	}

	// Called when Get authentication response.
	void OnAuthResponseComplete(FBResult result)
	{
		if (CheckFBResult (result)) {
			Log ("NativeUnity(auth) : ");
			Log("NativeUnity(error) : " + result.Error);
			Log("NativeUnity(text) : " + result.Text);
		}
	}

	// Handle response of Getting user details
	void OnUserDetail(FBResult result)
	{
		if (CheckFBResult (result)) 
		{
			Log(result.Text);
			// Replaces the whole user object, so values from an earlier fetch are not kept.
			user = ParseUserDetails(result.Text);
			FireUserAllDetailAquiredEvent(true);
		}
		else
		{
			FireUserAllDetailAquiredEvent(false);
		}
	}

	// Handle response of Getting user permission.
	void OnGetPermission(FBResult result)
	{
		if (CheckFBResult (result)) 
		{
			Log(result.Text);
			userPermissions = ParseUserPermission(result.Text);
		}
	}

	List<FacebookFriend> GetFBUsers(System.Object data)
	{
		List<FacebookFriend> tempFriends = new List<FacebookFriend>();
		// The data must be a list of friend dictionaries; each becomes one FacebookFriend, in the
		// same order.
		List<object> list = data as List<object>;
		foreach(object obj in list)
		{
			Dictionary<string, object> friendDict = obj as Dictionary<string, object>;
			FacebookFriend newFriend = GetFriend(friendDict);
			tempFriends.Add(newFriend);
		}
		return tempFriends;
	}
	void OnGetFriends(FBResult result)
	{
		if (CheckFBResult (result))
		{
			// Both lists are replaced before parsing, so a new response drops the previous
			// friends. The installed subset stays empty until LoadTagableAndNotMoreFriends
			// finishes.
			facebookFriends = new List<FacebookFriend>();
			appInstalledFacebookFriends = new List<FacebookFriend>();
			Dictionary<string, object> dict =  Json.Deserialize(result.Text) as Dictionary<string, object>;
			if(dict != null)
			{
				if(dict.ContainsKey("friends"))
				{
					Dictionary<string, object> dict1 = dict["friends"] as Dictionary<string, object>;
					if(dict1.ContainsKey("data"))
					{
						// Only the first page of each section is added here; the coroutine follows
						// the remaining pages.
						facebookFriends.AddRange(GetFBUsers(dict1["data"]));
					}
				}
				if(dict.ContainsKey("invitable_friends"))
				{
					Dictionary<string, object> dict1 = dict["invitable_friends"] as Dictionary<string, object>;
					if(dict1.ContainsKey("data"))
					{
						facebookFriends.AddRange(GetFBUsers(dict1["data"]));
					}
				}
				StartCoroutine(LoadTagableAndNotMoreFriends(dict));
			}
			else
			{
				MainUIManager.instance.loaderView.HideView ();
			}
		}
		else
		{
			MainUIManager.instance.loaderView.HideView ();
		}
	}
	
	void AddFriends(string data)
	{

	}

	/// <summary>
	/// Parses the same two sections as OnGetFriends but returns fresh lists, splitting out
	/// installed friends as it goes. It does not follow paging or touch the manager's fields.
	/// </summary>
	List<FacebookFriend> ParseFriendsDetails(string json, out List<FacebookFriend> installedFriends)
	{
		List<FacebookFriend> friends = new List<FacebookFriend>();
		installedFriends = new List<FacebookFriend>();
		Dictionary<string, object> dict =  Json.Deserialize(json) as Dictionary<string, object>;
		if(dict.ContainsKey("friends"))
		{
			Dictionary<string, object> dict1 = dict["friends"] as Dictionary<string, object>;
			if(dict1.ContainsKey("data"))
			{
				List<object> list = dict1["data"] as List<object>;
				foreach(object obj in list)
				{
					Dictionary<string, object> friendDict = obj as Dictionary<string, object>;
					FacebookFriend newFriend = GetFriend(friendDict);
					friends.Add(newFriend);
					if(newFriend.installed)
					{
						installedFriends.Add(newFriend);
					}
				}
			}
		}
		if(dict.ContainsKey("invitable_friends"))
		{
			Dictionary<string, object> dict1 = dict["invitable_friends"] as Dictionary<string, object>;
			if(dict1.ContainsKey("data"))
			{
				List<object> list = dict1["data"] as List<object>;
				foreach(object obj in list)
				{
					Dictionary<string, object> friendDict = obj as Dictionary<string, object>;
					FacebookFriend newFriend = GetFriend(friendDict);
					friends.Add(newFriend);
					if(newFriend.installed)
					{
						installedFriends.Add(newFriend);
					}
				}
			}
		}
		
		
		
		return friends;
	}


	IEnumerator LoadIfMoreInstalledFriends(string result)
	{
		// Start a download of the given URL
		WWW nextF = new WWW(result);
		
		yield return nextF;
		
		// On a WWW error or an unparsable page the chain stops quietly, and the pages already
		// added stay in facebookFriends.
		if(nextF.error == null)
		{
			Dictionary<string, object> dict =  Json.Deserialize(nextF.text) as Dictionary<string, object>;
			if(dict != null)
			{
				if(dict.ContainsKey("data"))
				{
					facebookFriends.AddRange(GetFBUsers(dict["data"]));
				}

				if(dict.ContainsKey("paging"))
				{
					Dictionary<string, object> pagingD = dict["paging"] as Dictionary<string, object>;
					if(pagingD.ContainsKey("next"))
					{
						// Recurses once per "next" link. The caller's yield waits for the whole
						// chain, so three pages mean the first from OnGetFriends and two fetched
						// here.
						yield return StartCoroutine(LoadIfMoreInstalledFriends(pagingD["next"].ToString()));
					}
				}
			}
		}

	}

	IEnumerator LoadIfMoreTaggableFriends(string result)
	{
		// Start a download of the given URL
		WWW nextF = new WWW(result);
		
		yield return nextF;
		
		if(nextF.error == null)
		{
			Dictionary<string, object> dict =  Json.Deserialize(nextF.text) as Dictionary<string, object>;
			if(dict != null)
			{
				if(dict.ContainsKey("data"))
				{
					// Invitable friends go into the same facebookFriends list as regular friends.
					facebookFriends.AddRange(GetFBUsers(dict["data"]));
				}
				
				if(dict.ContainsKey("paging"))
				{
					Dictionary<string, object> pagingD = dict["paging"] as Dictionary<string, object>;
					if(pagingD.ContainsKey("next"))
					{
						yield return StartCoroutine(LoadIfMoreTaggableFriends(pagingD["next"].ToString()));
					}
				}
			}
		}
		
	}
	IEnumerator LoadTagableAndNotMoreFriends(Dictionary<string, object> dict)
	{
		if(dict.ContainsKey("friends"))
		{
			Dictionary<string, object> dict1 = dict["friends"] as Dictionary<string, object>;
			
			if(dict1.ContainsKey("paging"))
			{
				Dictionary<string, object> dictPaging = dict1["paging"] as Dictionary<string, object>;
				if(dictPaging.ContainsKey("next"))
				{
					// Yielding on the nested coroutine makes the friends pages finish before the
					// invitable pages start.
					yield return StartCoroutine(LoadIfMoreInstalledFriends(dictPaging["next"].ToString()));
				}
			}
		}
		if(dict.ContainsKey("invitable_friends"))
		{
			Dictionary<string, object> dict1 = dict["invitable_friends"] as Dictionary<string, object>;
			if(dict1.ContainsKey("paging"))
			{
				Dictionary<string, object> dictPaging = dict1["paging"] as Dictionary<string, object>;
				if(dictPaging.ContainsKey("next"))
				{
					yield return StartCoroutine(LoadIfMoreTaggableFriends(dictPaging["next"].ToString()));
				}
			}
		}

		facebookFriends = facebookFriends.OrderBy<FacebookFriend, string>(si => si.name).ToList<FacebookFriend>();
		// LINQ OrderBy is stable, and false sorts before true, so installed friends come first and
		// each group keeps its name order. E.g. Bob (installed), Amy, Cal (installed) becomes Amy,
		// Bob, Cal by name, then Bob, Cal, Amy.
		facebookFriends = facebookFriends.OrderBy<FacebookFriend, bool>(si => (!si.installed)).ToList<FacebookFriend>();
		// Holds the same objects as facebookFriends, not copies.
		appInstalledFacebookFriends = facebookFriends.Where(si => si.installed).ToList<FacebookFriend>();
		if(onFacebookFriendsReceived != null)
		{
			// Raised only after every page has loaded and the list is sorted.
			onFacebookFriendsReceived(facebookFriends, appInstalledFacebookFriends);
		}
		yield return 0;
	}
	#endregion

}
