/*
 * Drives a Socket.IO connection for room-based matchmaking. Start attaches a handler to each
 * server event, and each handler parses the payload with Newtonsoft.Json into the data classes at
 * the end of this file, stores it in a public field, and then raises a matching static event.
 * Outgoing calls build a JSONObject and emit a named message, reading the user id from PlayerPrefs
 * key USER_ID. The events are static while the handlers run on Instance, so subscribing does not
 * depend on holding a reference to the manager. Challenge request and response listeners are
 * attached only when RegisterForChallange and RegisterForResponse are called, not in Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using SocketIO;
using UnityEngine;

public class NodeNetworkManager : MonoBehaviour , INetworkManager {


	/// <summary>
	/// Set in Awake; if several instances wake, the last one to do so wins.
	/// </summary>
	public static NodeNetworkManager Instance = null;

    /// <summary>
    /// Must be assigned before Start runs, since Start attaches every handler to it.
    /// </summary>
    public SocketIOComponent socket = null;
	public NodeNetworkConnection nodeNetworkConnection;
    /// <summary>
    /// Replaced by each joined, player-connected and player-disconnected payload, so it holds the
    /// latest room snapshot the server sent.
    /// </summary>
    public RoomData roomData = null;
    /// <summary>
    /// Set only from the OnJoinedRoom payload. Later player events overwrite roomData but not this
    /// field, so GetLocalPlayerID keeps returning the local id.
    /// </summary>
    public string playerId = null;
    /// <summary>
    /// Latest list from a GetRoomList reply; null until the first reply arrives.
    /// </summary>
    public RoomForJoinData roomForJoinData = null;

    public ChallengerModel challengerModel;
    public ChallengeResponseModel challengeResposeModel;

    /// <summary>
    /// Holds the delayed CreateFakePlayer coroutine started after a NORMAL-mode room is created, so
    /// StopConnectionCoroutine can cancel it.
    /// </summary>
    public Coroutine connectionCoroutine;

    public delegate void OnConnected();
    public static event OnConnected onConnected;

    public delegate void OnCreateRoomFailed();
    public static event OnCreateRoomFailed onCreateRoomFailed;

    public delegate void OnRoomCreated();
    public static event OnRoomCreated onRoomCreated;

	public delegate void OnReceiveChallengeFromFriend(ChallengerModel challengerModel);
	public static event OnReceiveChallengeFromFriend onReceiveChallengeFromFriend;

    //=================================================

	public delegate void OnReceiveResponseFromFriend(ChallengeResponseModel challengeResponseModel);
	public static event OnReceiveResponseFromFriend onReceiveResponseFromFriend;

    //=================================================

    public delegate void OnJoinedRoom();
    public static event OnJoinedRoom onJoinedRoom;

    public delegate void OnJoinRoomFailed();
    public static event OnJoinRoomFailed onJoinRoomFailed;

    public delegate void OnRoomListUpdated();
    public static event OnRoomListUpdated onRoomListUpdated;

    public delegate void OnPlayerConnected(string playerID);
    public static event OnPlayerConnected onPlayerConnected;

    public delegate void OnPlayerDisconnected(string playerID);
    public static event OnPlayerDisconnected onPlayerDisconnected;

    public delegate void OnGameStarted();
    public static event OnGameStarted onGameStarted;

    public delegate void OnDisconnected();
    public static event OnDisconnected onDisconnected;


    //================================================
    public static void RaiseOnConnected()
    {
        // Each Raise method checks for null first because invoking an event with no subscribers
        // would throw a NullReferenceException.
        if (onConnected != null) onConnected();
    }

    public static void RaiseOnCreateRoomFailed()
    {
        if (onCreateRoomFailed != null) onCreateRoomFailed();
    }

    public static void RaiseOnRoomCreated()
    {
        if (onRoomCreated != null) onRoomCreated();
    }

    public static void RaiseOnReceiveChallengeFromFriend(ChallengerModel challengerModel)
    {
        if (onReceiveChallengeFromFriend != null) onReceiveChallengeFromFriend(challengerModel);

    }

    public static void RaiseOnReceiveResponseFromFriend(ChallengeResponseModel challengeResponseModel)
    {
        if (onReceiveResponseFromFriend != null) onReceiveResponseFromFriend(challengeResponseModel);

    }

    public static void RaiseOnJoinedRoom()
    {
        if (onJoinedRoom != null) onJoinedRoom();
    }

    public static void RaiseOnJoinRoomFailed()
    {
        if (onJoinRoomFailed != null) onJoinRoomFailed();
    }

    public static void RaiseOnRoomListUpdated()
    {
        if (onRoomListUpdated != null) onRoomListUpdated();
    }

    public static void RaiseOnPlayerConnected(string playerID)
    {
        if (onPlayerConnected != null) onPlayerConnected(playerID);
    }

    public static void RaiseOnPlayerDisconnected(string playerID)
    {
        if (onPlayerDisconnected != null) onPlayerDisconnected(playerID);
    }

    public static void RaiseOnGameStarted()
    {
        if (onGameStarted != null) onGameStarted();
    }

    public static void RaiseOnDisconnected()
    {
        if (onDisconnected != null) onDisconnected();
    }

    //================================================

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The first argument of each On call is the event name. connect and disconnect are raised
        // by the Socket.IO client itself; the others are messages from the game server.
        socket.On("connect", Socket_OnConnected);
        socket.On("OnCreateRoomFailed", Socket_OnCreateRoomFailed);
        socket.On("OnCreatedRoom", Socket_OnCreatedRoom);
        socket.On("OnJoinedRoom", Socket_OnJoinedRoom);
        socket.On("OnJoinRoomFailed", Socket_OnJoinRoomFailed);
        socket.On("GetRoomList", Socket_GetRoomList);
        socket.On("OnPlayerConnected", Socket_OnPlayerConnected);
        socket.On("OnPlayerDisconnected", Socket_OnPlayerDisconnected);
        socket.On("OnGameStarted", Socket_OnGameStarted);
        socket.On("disconnect", Socket_OnDisconnect);
    }

    public string GetLocalPlayerID()
    {

        return playerId;
    }

    public void OnWinMessageOkay()
    {
        Disconnect();
    }

    #region Pulic

    public bool IsConnected()
    {
        return socket.IsConnected;
    }

    public void Connect()
    {
        socket.Connect();
    }

    public void RegisterUser()
    {
		JSONObject data = new JSONObject();
        // PlayerPrefs.GetInt returns 0 when USER_ID was never stored, so a client without a stored
        // id sends user_id 0.
        data.AddField("user_id", PlayerPrefs.GetInt("USER_ID"));

		socket.Emit("add user", data);
	}

	/// <summary>
	/// Sends the status string and room name as they are in a manage request message; nothing here
	/// checks which status values are passed.
	/// </summary>
	public void SendResponse(string status, string roomName)
	{
		JSONObject data = new JSONObject();
		data.AddField("status", status);
        data.AddField("roomName",roomName);
		socket.Emit("manage request", data);
	}

	public void LeaveRoom()
	{
        Debug.LogWarning("LEAVE ROOM");
		JSONObject data = new JSONObject();
        data.AddField("user_id", PlayerPrefs.GetInt("USER_ID"));
        socket.Emit("LeaveRoom",data);
	}

	public void RegisterForResponse()
	{
		Debug.LogWarning("==================== REGISTER FOR RESPONSE ==========================");
		// Adds a listener each time it runs. Because it is not attached in Start, manage response
		// messages are not handled until this has been called.
		socket.On("manage response", GetResponse);
	}

	public void RegisterForChallange()
	{
		socket.On("challenge request", GetChallange);
	}

    public void CreateRoom(CreateRoomData data)
    {
		
        // The room request is emitted before the player properties, so the server receives
        // CreateRoom first and the properties right after.
        socket.Emit("CreateRoom", CreateRoomData.ToJSONObject(data));
		SetPlayerCustomPropertiesNew();
    }

	public void GetRoomList()
    {
        Debug.LogWarning("GET ROOM LIST");
        socket.Emit("GetRoomList");
    }

    public void JoinRoom(string roomName, int userId = 0)
    {
        
		// The order is the reverse of CreateRoom: properties go out before JoinRoom, so they are
		// already sent when the server handles the join. userId is 0 when the caller gives none.
		SetPlayerCustomPropertiesNew();

        

		JSONObject data = new JSONObject();
        data.AddField("roomName", roomName);
        data.AddField("user_id", userId);
        socket.Emit("JoinRoom", data);
    }

    public void SetPlayerCustomProperties(string key, string val)
    {
		Debug.LogWarning("SetPlayerCustomProperties");
        JSONObject data = new JSONObject();
        data.AddField(key, val);
        socket.Emit("SetPlayerCustomProperties", data);
    }

	public void SetPlayerCustomPropertiesNew()
	{
		Debug.LogWarning("SetPlayerCustomPropertiesNew");
		JSONObject data = new JSONObject();
        // The keys n, c and user_id are the same ones NetworkPlayerData reads back from
        // customPlayerProperties.
        data.AddField(NodeNetworkConstant.PLAYER_PROPERTY_NAME, DataManager.Instance.userName);
		// Appending an empty string turns the index into text, e.g. 3 becomes "3", which
		// GetCharacterID turns back into a number with int.Parse.
		data.AddField(NodeNetworkConstant.PLAYER_PROPERTY_CHARACTER_ID, DataManager.Instance.selectedCharacterIndex + "");
        data.AddField(NodeNetworkConstant.PLAYER_PROPERTY_USER_ID, PlayerPrefs.GetInt("USER_ID"));

		socket.Emit("SetPlayerCustomProperties", data);
	}


    /// <summary>
    /// Also called by OnWinMessageOkay and by the NORMAL-mode branch of Socket_OnCreatedRoom.
    /// </summary>
    public void Disconnect()
    {
        socket.Close();
    }

#endregion



	#region Private

	void GetChallange(SocketIOEvent ev)
	{
       
        // ev.data is turned back into JSON text and deserialized. The result is stored in
        // challengerModel before listeners run, so they can read either the argument or the field.
        challengerModel = JsonConvert.DeserializeObject<ChallengerModel>(ev.data.ToString());
		RaiseOnReceiveChallengeFromFriend(challengerModel);
	}

	void GetResponse(SocketIOEvent ev)
	{
		Debug.LogWarning("RESPONSE RECEIVED<================================");
		challengeResposeModel = JsonConvert.DeserializeObject<ChallengeResponseModel>(ev.data.ToString());

		RaiseOnReceiveResponseFromFriend(challengeResposeModel);
	}

#endregion
#region Socket Events

private void Socket_OnConnected(SocketIOEvent obj)
    {
        Log("Socket_OnConnected " + obj.ToString());
        RaiseOnConnected();
    }

    private void Socket_OnCreateRoomFailed(SocketIOEvent obj)
    {
        Log("Socket_OnCreateRoomFailed " + obj.ToString());
        Debug.LogWarning("Socket_OnCreateRoomFailed");
        RaiseOnCreateRoomFailed();
    }

    private void Socket_OnCreatedRoom(SocketIOEvent obj)
    {
        Debug.LogWarning("Socket_OnCreatedRoom" + obj.ToString());
        // In NORMAL mode the socket is closed right after the room is made, and a coroutine later
        // calls CreateFakePlayer. In any other mode the connection stays open. onRoomCreated is
        // raised in both cases, after the coroutine has started.
        if (NodeCreateJoinRoom.Instance.gameMode == NodeCreateJoinRoom.GameMode.NORMAL)
        {
            Disconnect();
            connectionCoroutine = StartCoroutine(WaitForConnection());
        }
        RaiseOnRoomCreated();
    }

    public void StopConnectionCoroutine()
    {
        Debug.LogWarning("Enter-------------> ");
        StopCoroutine(connectionCoroutine);
    }

    private void Socket_OnJoinedRoom(SocketIOEvent obj)
    {
        MultiPlayerManager.Instance.SetNetwork(false);
		Debug.LogWarning("Socket_OnJoinedRoom " + obj.ToString());
		// roomData and playerId are set before onJoinedRoom is raised, so subscribers can already
		// read them and call GetLocalPlayerID.
		roomData = RoomData.FromJSONObject(obj.data);
        playerId = roomData.playerId;
        RaiseOnJoinedRoom();
    }

    private void Socket_OnJoinRoomFailed(SocketIOEvent obj)
    {
        Log("Socket_OnJoinRoomFailed " + obj.ToString());
        RaiseOnJoinRoomFailed();
    }

    private void Socket_GetRoomList(SocketIOEvent obj)
    {
		Debug.LogWarning("Socket_GetRoomList " + obj.ToString());
        roomForJoinData = RoomForJoinData.FromJSONObject(obj.data);
        Debug.LogWarning("GET ROOM LIST RETRIVE");
        RaiseOnRoomListUpdated();

    }

    private void Socket_OnPlayerConnected(SocketIOEvent obj)
    {
		Debug.LogWarning("Socket_OnPlayerConnected " + obj.ToString());
		// Here roomData.playerId is the id of the player who joined, which is what the event
		// passes on; the local playerId field is left unchanged.
		roomData = RoomData.FromJSONObject(obj.data);
        RaiseOnPlayerConnected(roomData.playerId);
    }

    private void Socket_OnPlayerDisconnected(SocketIOEvent obj)
    {
		// Once GameManager reports the game finished, disconnect messages are dropped: roomData is
		// not updated and no event is raised.
		if(!GameManager.Instance.isFinished)
		{
	        Debug.LogWarning("Socket_OnPlayerDisconnected " + obj.ToString());

			roomData = RoomData.FromJSONObject(obj.data);
			// Removes every entry whose id equals the departing player's id. For example, a list
			// with ids a and b and playerId b leaves only a, and duplicate entries for b would all
			// be removed.
			roomData.room.playerList.RemoveAll(x => x.id == roomData.playerId);

			RaiseOnPlayerDisconnected(roomData.playerId);
		}
    }

    private void Socket_OnGameStarted(SocketIOEvent obj)
    {

        Log("Socket_OnGameStarted " + obj.ToString());
		Debug.LogWarning("Game Started : " + obj.ToString());

		RaiseOnGameStarted();
    }

    private void Socket_OnDisconnect(SocketIOEvent obj)
    {

        Debug.LogWarning("SOCKET DISCONNECT");

		Log("Socket_OnDisconnect " + obj.ToString());
		RaiseOnDisconnected();
    }
    #endregion

    private void Log(System.Object message)
    {
    }

    IEnumerator WaitForConnection()
    {
        // Random.Range with float bounds picks a delay between 8 and 12 seconds inclusive, e.g.
        // 9.4 seconds, before CreateFakePlayer runs.
        yield return new WaitForSeconds(UnityEngine.Random.Range(8f,12f));
        Debug.LogWarning("Created Fake Player-----------> ");
        FakePlayer.instance.CreateFakePlayer();

    }
}

/// <summary>
/// Request body for CreateRoom. ToJSONObject writes userId and userId2 as user_id and user_id2, and
/// adds customRoomProperties as a nested object only when the dictionary has entries, so an empty
/// dictionary leaves the key out entirely. maxPlayers defaults to 2.
/// </summary>
[System.Serializable]
public class CreateRoomData
{
	public int userId = 0;
	public int userId2 = 0;
    public string roomName = string.Empty;
    public int maxPlayers = 2;
    public Dictionary<string, string> roomProperties = new Dictionary<string, string>();

    public static JSONObject ToJSONObject(CreateRoomData data)
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("roomName", data.roomName);
        jsonObject.AddField("maxPlayers", data.maxPlayers);
		jsonObject.AddField("user_id", data.userId);
		jsonObject.AddField("user_id2", data.userId2);
        if(data.roomProperties.Count>0)
        {
            var properties = new JSONObject();
            foreach (KeyValuePair<string, string> entry in data.roomProperties)
            {
                properties.AddField(entry.Key, entry.Value);
            }

            jsonObject.AddField("customRoomProperties", properties);
        }

        return jsonObject;
    }

}

/// <summary>
/// Deserialized by Newtonsoft.Json from a room payload. If the payload has no room key, the initial
/// empty RoomNode is kept, so room.playerList is an empty list rather than null.
/// </summary>
[System.Serializable]
public class RoomData
{
    public bool status;
    public string message;
    public string playerId;
    public RoomNode room = new RoomNode();

    public static RoomData FromJSONObject(JSONObject data)
    {
        return JsonConvert.DeserializeObject<RoomData>(data.ToString());
    }
}

[System.Serializable]
public class RoomNode
{
    public string id;
    public RoomOptionsNode roomOptions = new RoomOptionsNode();
    public List<NetworkPlayerData> playerList = new List<NetworkPlayerData>();

    /// <summary>
    /// Reads the bi entry as an integer, e.g. "5" gives 5. The dictionary indexer throws
    /// KeyNotFoundException when bi is missing, and int.Parse throws FormatException when the value
    /// is not an integer.
    /// </summary>
    public int GetBetID()
    {
        return int.Parse(roomOptions.customRoomProperties["bi"]);
    }
}

[System.Serializable]
public class RoomOptionsNode
{
    public bool isVisible;
    public bool isOpen;
    public bool gameStarted;
    public int maxPlayers;
    public Dictionary<string, string> customRoomProperties = new Dictionary<string, string>();
}

[System.Serializable]
public class NetworkPlayerData
{
    public string id;
    public Dictionary<string, string> customPlayerProperties = new Dictionary<string, string>();

	/// <summary>
	/// Each getter indexes the dictionary directly, so a missing key throws KeyNotFoundException
	/// instead of returning null.
	/// </summary>
	public string GetPlayerName()
	{
		return customPlayerProperties["n"];
	}
    public int GetCharacterID()
	{
		return int.Parse(customPlayerProperties["c"]);
	}
	public string GetPlayerUserId()
	{
		return customPlayerProperties["user_id"];
	}
}

[System.Serializable]
public class RoomForJoinData
{
    public List<RoomForJoin> rooms = new List<RoomForJoin>();

    public static RoomForJoinData FromJSONObject(JSONObject data)
    {
        return JsonConvert.DeserializeObject<RoomForJoinData>(data.ToString());
    }
}

[System.Serializable]
public class RoomForJoin
{
    public string id;
    public int playerCount;
    public int maxPlayers;
    public Dictionary<string, string> customRoomProperties = new Dictionary<string, string>();

    /// <summary>
    /// Same parse as RoomNode.GetBetID, done through the constant; these entries come from
    /// GetRoomList replies.
    /// </summary>
    public int GetBetID()
    {
        return int.Parse(customRoomProperties[NodeNetworkConstant.ROOM_PROPERTY_BET_ID]);
    }
}

/// <summary>
/// Shared short keys. The player keys are written by SetPlayerCustomPropertiesNew and read by
/// NetworkPlayerData, and the bet key is read by both GetBetID methods.
/// </summary>
public class NodeNetworkConstant
{
    public const string PLAYER_PROPERTY_NAME = "n";
    public const string PLAYER_PROPERTY_CHARACTER_ID = "c";
    public const string PLAYER_PROPERTY_USER_ID = "user_id";
    public const string ROOM_PROPERTY_BET_ID = "bi";
    public const string ROOM_PROPERTY_IS_VISIBLE = "isVisible";
}
