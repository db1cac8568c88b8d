/*
 * Connects to Photon Chat after a successful Facebook login, authenticating with the Facebook user
 * id, and pumps the client every frame from Update. Once connected it re-adds friends cached in
 * PlayerPrefs, announces an ONLINE status and subscribes to the configured channels, in that
 * order. Friend ids are tracked in friendsStatus starting as OFFLINE; server status updates
 * overwrite those entries and are rebroadcast through the static onUserChatStatusChange event.
 * Play invitations travel as private messages holding a JSON-serialized FriendRequestConfig, and
 * incoming ones are parsed and routed to UI popups by request type.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// Payload of a play invitation, serialized to JSON by RequestFriendToPlay and deserialized by
/// HandlePrivateMessage on the receiving side.
/// </summary>
public class FriendRequestConfig
{
	public FriendRequestType requestType;
	public string senderID;
	public string senderName;
	public int roomId;
	public string message;

}


/// <summary>
/// LETS_CHALLENGE has no case in HandlePrivateMessage, so a received message of that type reaches
/// the default branch and nothing is shown.
/// </summary>
public enum FriendRequestType
{
	CHALLENGE,
	YES_NOW_CHALLENGE,
	NOT_NOW_CHALLENGE,
	UNABLETO_PLAY,
	LETS_CHALLENGE
}

public class ChatApiManager:MonoBehaviour,IChatClientListener {


	/// <summary>
	/// Set in Awake to whichever instance woke last.
	/// </summary>
	public static ChatApiManager Instance;

	//Chat Required
	public string chatAppId;
	/// <summary>
	/// Passed with HistoryLengthToFetch to Subscribe once the connection is established.
	/// </summary>
	public string[] ChannelsToJoinOnConnect;
	public int HistoryLengthToFetch;

	/// <summary>
	/// Replaced with a new client on each InitChat call; Update services whichever client is
	/// current.
	/// </summary>
	public ChatClient chatClient;
	public ChatChannel myChannel;

	//Required For Fiends Status
	public Dictionary<string,UserChatStatus> friendsStatus;

	public delegate void OnUserChatStatusChange(string userID, UserChatStatus status);
	public static event OnUserChatStatusChange onUserChatStatusChange;

	/// <summary>
	/// The null check means raising with no subscribers does nothing.
	/// </summary>
	public static void RaiseOnUserChatStatusChange(string userID, UserChatStatus status){
		if (onUserChatStatusChange != null)
			onUserChatStatusChange (userID, status);
	}


	void Awake(){
		Instance = this;

	}

	void Start () {
	
	}


	/// <summary>
	/// Service must run regularly for the Photon chat client to send queued operations and dispatch
	/// the IChatClientListener callbacks below.
	/// </summary>
	public void Update(){
		if (chatClient != null) {
			chatClient.Service ();
		}
	}

	/// <summary>
	/// Check friends status 
	/// </summary>
	/// <returns><c>true</c>, if friend chat status online was ised, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public bool IsFriendChatStatusOnline(string id){
		// True only for an id that was added through AddYourFriendsToChannel and whose last
		// reported status is ONLINE; unknown ids and a null dictionary give false.
		if (friendsStatus != null) {
			if (friendsStatus.ContainsKey (id)) {
				if (friendsStatus [id] == UserChatStatus.ONLINE) 
					return true;
				else
					return false;
			} else
				return false;
		} else
			return false;
	}


	public void OnApplicationQuit(){
		if(chatClient!=null)
			chatClient.Disconnect ();
	}

	public void OnDestroy(){
		if(chatClient!=null)
			chatClient.Disconnect ();
	}

	void OnEnable(){
		// Paired with the removals in OnDisable so a disabled manager stops reacting to Facebook
		// events.
		FacebookManager.onFacebookFriendsReceived += FacebookManager_onFacebookFriendsReceived;
		FacebookManager.onFacebookLogin += FacebookManager_onFacebookLogin;
	}

	void FacebookManager_onFacebookLogin (bool state)
	{
		// Only a successful login starts a chat connection; a failed one leaves chatClient as it
		// was.
		if (state) {
			InitChat ();
		}
	}

	void OnDisable(){
		FacebookManager.onFacebookFriendsReceived -= FacebookManager_onFacebookFriendsReceived;
		FacebookManager.onFacebookLogin -= FacebookManager_onFacebookLogin;
	}

	/// <summary>
	/// Facebooks the manager on facebook friends received.
	/// </summary>
	/// <param name="friends">Friends.</param>
	void FacebookManager_onFacebookFriendsReceived (List<FacebookFriend> friends, List<FacebookFriend> appInstalledFriends)
	{
		// Friends arriving before the chat reaches ConnectedToFrontEnd are not added here;
		// AddFriendsIfThere covers them from the cache after connecting. Only friends marked
		// installed are forwarded.
		if (chatClient.State == ChatState.ConnectedToFrontEnd) {
			Debug.Log ("Adding FB Friend : " + friends.Where(f=>f.installed==true).Select (f => f.id).ToArray ().Length);
			AddYourFriendsToChannel (friends.Where(f=>f.installed==true).Select (f => f.id).ToArray ());
		} 
	}

	public void AddFriendsIfThere(){
		// Nothing happens when the FRIENDS_DATA key is missing or its JSON deserializes to null.
		if (PlayerPrefs.HasKey ("FRIENDS_DATA")) {
			List<FacebookFriend> savedFriends = null;
			savedFriends = JsonConvert.DeserializeObject<List<FacebookFriend>> (PlayerPrefs.GetString ("FRIENDS_DATA"));

			if (savedFriends != null) {
				Debug.Log ("Adding FB Friend : " + savedFriends.Where(f=>f.installed==true).Select (f => f.id).ToArray ().Length);
				AddYourFriendsToChannel (savedFriends.Where(f=>f.installed==true).Select (f => f.id).ToArray ());
			}
		}
	}

	void InitChat(){


		// Uses "1.0" as the app version and FB.UserId as the chat user id, so friends can address
		// this player by Facebook id.
		chatClient = new ChatClient (this);
		chatClient.Connect (chatAppId, "1.0", new AuthenticationValues(FB.UserId));
		Debug.Log ("Chat Connect Request : " + FB.UserId);

	}

	void InitChat(string fbID){

		chatClient = new ChatClient (this);
		chatClient.Connect (chatAppId, "1.0", new AuthenticationValues(fbID));
		Debug.Log ("Chat Connect Request");

	}

	/// <summary>
	/// Adds the your friends to channel so our friends will get status update about our online status
	/// </summary>
	/// <param name="friends">Friends.</param>
	public void AddYourFriendsToChannel(string[] friends)
	{
		// Ignored entirely unless connected to the front end.
		if (chatClient != null && chatClient.State==ChatState.ConnectedToFrontEnd) {
			chatClient.AddFriends (friends);
			if (friendsStatus == null) {
				friendsStatus = new Dictionary<string, UserChatStatus> ();
			}

			// Existing entries keep their status. Example: with "a" already ONLINE, adding
			// ["a","b"] leaves "a" ONLINE and adds "b" as OFFLINE.
			for (int i = 0; i < friends.Length; i++) {
				if (!friendsStatus.ContainsKey (friends [i])) {
					friendsStatus.Add (friends [i], UserChatStatus.OFFLINE);
				}
			}
		}
	}

	void SubscribeToChannel(){
		chatClient.Subscribe (ChannelsToJoinOnConnect, HistoryLengthToFetch);
	}

	public void SetOnlineStatus(){
		// The enum value is sent as the integer status that OnStatusUpdate casts back on the
		// friends' side.
		chatClient.SetOnlineStatus ((int)UserChatStatus.ONLINE);

	}

	public void SetPlayingStatus(){
		chatClient.SetOnlineStatus ((int)UserChatStatus.PLAYING);

	}

	#region Send Private Message
	/// <summary>
	/// Requests the friend to play.
	/// </summary>
	/// <param name="userID">User identifier.</param>
	/// <param name="config">Request config.</param>
	public void RequestFriendToPlay(string userID,FriendRequestConfig config)
	{		
		// When the client is missing or not connected, the user sees a message instead of the
		// invitation being queued.
		if (chatClient != null && chatClient.State==ChatState.ConnectedToFrontEnd) {
			chatClient.SendPrivateMessage (userID, JsonConvert.SerializeObject(config));
		} else {
			MainUIManager.instance.messageView.ShowView ("Something wrong or not connected");
		}
	}

	public void SendFriendReuqestToPlay(string friendFacebookID,string messageToSay=""){
		// Sends the text as given, not as a serialized FriendRequestConfig.
		chatClient.SendPrivateMessage (friendFacebookID, messageToSay);
	}
	#endregion

	#region IChatClientListener Implementation

	public void DebugReturn (ExitGames.Client.Photon.DebugLevel level, string message)
	{

	}

	public void OnDisconnected ()
	{
		Debug.Log ("On Disconnected From Chat");
	}

	/// <summary>
	/// Friends are added first so their status updates have entries to land in, then this player's
	/// status is published, then channels are joined.
	/// </summary>
	public void OnConnected ()
	{
		Debug.Log ("On Connected To Chat");
		AddFriendsIfThere ();
		SetOnlineStatus ();
		SubscribeToChannel ();
	}

	public void OnChatStateChange (ExitGames.Client.Photon.Chat.ChatState state)
	{

	}

	public void OnGetMessages (string channelName, string[] senders, object[] messages)
	{

	}

	/// <summary>
	/// Raises the private message event.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="message">Message.</param>
	/// <param name="channelName">Channel name.</param>
	public void OnPrivateMessage (string sender, object message, string channelName)
	{
		//Incase if we have sent message then lets not do anything
		if (sender != chatClient.UserId) {
			// The object is converted to a string because HandlePrivateMessage expects JSON text.
			HandlePrivateMessage (message.ToString ());
		} 
	}

	public void OnSubscribed (string[] channels, bool[] results)
	{
		Debug.Log("On Subscribed");
	}

	public void OnUnsubscribed (string[] channels)
	{
	}

	/// <summary>
	/// Only ids already tracked in friendsStatus are updated, but the event is raised for every
	/// user reported.
	/// </summary>
	public void OnStatusUpdate (string user, int status, bool gotMessage, object message)
	{
		Debug.Log ("Status : use = > " + user + " Status => " + (UserChatStatus)status);
		if (friendsStatus.ContainsKey (user)) {
			friendsStatus [user] = (UserChatStatus)status;
		}
		RaiseOnUserChatStatusChange (user, (UserChatStatus)status);
	}
	#endregion

	/// <summary>
	/// Handles the private message.
	/// </summary>
	/// <param name="data">Data.</param>
	void HandlePrivateMessage(string data){

		FriendRequestConfig reqestConfig=null;
		// Malformed JSON is swallowed and treated like an empty message, so the method returns
		// without showing anything.
		try {
			reqestConfig=JsonConvert.DeserializeObject<FriendRequestConfig> (data);
		} catch (JsonException) {
		}
		if (reqestConfig == null)
			return;
		switch (reqestConfig.requestType) {
		// CHALLENGE, YES_NOW_CHALLENGE and UNABLETO_PLAY all hand the whole config to the request
		// popup; only NOT_NOW_CHALLENGE shows plain text.
		case FriendRequestType.CHALLENGE:

			MainUIManager.instance.requestPopup.ShowPopup (reqestConfig);

			break;
		case FriendRequestType.YES_NOW_CHALLENGE:

			MainUIManager.instance.requestPopup.ShowPopup (reqestConfig);
			break;
		case FriendRequestType.NOT_NOW_CHALLENGE:

			// The sender name is joined directly to the text with no separator.
			MainUIManager.instance.messageView.ShowView (reqestConfig.senderName + "Unable to play at now.");
			break;
		case FriendRequestType.UNABLETO_PLAY:
			MainUIManager.instance.requestPopup.ShowPopup (reqestConfig);
			break;
		default:
		
			break;
		}
	}
}
