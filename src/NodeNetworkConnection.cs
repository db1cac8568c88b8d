/*
 * Carries in-match messages over Socket.IO. Each Send method builds a JSONObject with a
 * "methodName" and the current room id, then emits it as either "Message" or "MessageToAll". Each
 * Socket_ handler registered in Start reads the matching event and passes it on to
 * MultiPlayerManager, through its static Raise methods or by changing its instance counters, or to
 * the UI. Payloads use short keys: "s" seed, "t" turn, "n" dice number, "v" vector, and "d" for an
 * object serialized with Newtonsoft and embedded as nested JSON. Every send reads
 * NodeNetworkManager.Instance.roomData.room.id, so room data must be present before any send.
 */
using UnityEngine;
using SocketIO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public class NodeNetworkConnection : MonoBehaviour , INetwork {


    /// <summary>
    /// Used in Start and in every send, so it must be assigned before Start runs.
    /// </summary>
    public SocketIOComponent socket;

    void Start(){

		// Each incoming event name here matches a methodName string written by one of the send
		// methods below.
		socket.On("StartGame",Socket_StartGame);
		socket.On("NextTurn",Socket_NextTurn);
        socket.On("SendSceneLoadedConfirmation",Socket_SendSceneLoadedConfirmation);
        socket.On("DiceThrow",Socket_DiceThrow);
        socket.On("DiceCount",Socket_DiceCount);
        socket.On("ReadyToPlayGame",Socket_ReadyToPlayGame);
        socket.On("DiceData",Socket_DiceData);
        socket.On("TurnExcecuted",Socket_TurnExcecuted);
        socket.On("TimeOver",Socket_TimeOver);
        socket.On("StartNetworkTimer",Socket_StartNetworkTimer);
		socket.On("MyPowerUpgrades",Socket_MyPowerUpgrades);
    }

	public void SendMyDetail(string detail){

	}
	public void SendAllNetworkNames(string detail){

	}

	/// <summary>
	/// The seed goes under "s" inside "data", and the message is emitted as "MessageToAll".
	/// </summary>
	public void SendStartGame(int seed){	
		
		Debug.LogWarning("==================> Send Start Game <======================");

		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "StartGame");	
		
		JSONObject data = new JSONObject();		
		data.AddField("s" , seed);
		data.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		msg.AddField("data" , data);

		socket.Emit("MessageToAll", msg);
	}

	void Socket_StartGame(SocketIOEvent obj){
		Debug.LogWarning("==================> START GAME <======================");
		MainUIManager.instance.mainScreenPlayer.SetActive(false);
		// JSONObject keeps numbers in the float field n, which is cast back to int here.
		MultiPlayerManager.RaiseOnNetworkStartGame((int)obj.data.GetField("s").n);
	}

	

	public void SendNextTurn(int turnNo){		
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "NextTurn");
		
		JSONObject data = new JSONObject();		
		data.AddField("t" , turnNo);
		data.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		msg.AddField("data" , data);

		socket.Emit("Message", msg);
	}

	void Socket_NextTurn(SocketIOEvent obj){
		MultiPlayerManager.RaiseOnNetworkNextTurn((int)obj.data.GetField("t").n);
	}



	/// <summary>
	/// Carries no data object, so roomName sits at the top level of the message.
	/// </summary>
	public void SendSceneLoadedConfirmation(){
		Debug.LogWarning("Send SendSceneLoadedConfirmation");

		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "SendSceneLoadedConfirmation");
		msg.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		socket.Emit("MessageToAll", msg);
	}

	void Socket_SendSceneLoadedConfirmation(SocketIOEvent obj){
		Debug.LogWarning("Receive SendSceneLoadedConfirmation");
		MultiPlayerManager.Instance.networkPlayersSceneLoadedConfirmation += 1;
		// Counts one confirmation per event and sends ready once the count equals players minus
		// disconnected ones; with 2 players and none disconnected, the second confirmation
		// triggers it, and because the check uses ==, later confirmations do not send it again.
		if(MultiPlayerManager.Instance.networkPlayersSceneLoadedConfirmation == (MultiPlayerManager.Instance.networkPlayers.Count - MultiPlayerManager.Instance.dissconnectedPlayersTurdID.Count)){
			MultiPlayerManager.Instance.SendReadyToPlayGame();
		}
	}



	public void SendDiceThrow(DiceThrowData data){
		
		Log("Send DiceThrow");
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "DiceThrow");
		
		JSONObject data2 = new JSONObject();		
		// DiceThrowData is serialized to a string and then parsed into a JSONObject, so "d" is
		// sent as a nested object rather than a quoted string.
		string dataStr = Newtonsoft.Json.JsonConvert.SerializeObject(data);
		
		data2.AddField("d" , new JSONObject(dataStr));
		data2.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		msg.AddField("data" , data2);

		socket.Emit("Message", msg);
	}

	void Socket_DiceThrow(SocketIOEvent obj){				
		Log("Receive DiceThrow");		
		// The reverse step: field "d" is turned back into a JSON string and deserialized with
		// Newtonsoft.
		MultiPlayerManager.RaiseOnNetworkDiceThrow(JsonConvert.DeserializeObject<DiceThrowData>(obj.data.GetField("d").ToString()));
	}



	public void SendDiceCount(int diceNo,Vector3 v){

		Log("Send DiceCount");
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "DiceCount");
		
		JSONObject data = new JSONObject();		
		data.AddField("n" , diceNo);		
		// The vector is converted with JSONTemplates and restored with ToVector3 on receipt.
		data.AddField("v" , JSONTemplates.FromVector3(v));
		data.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		msg.AddField("data" , data);

		socket.Emit("Message", msg);
	}
	
	void Socket_DiceCount(SocketIOEvent obj){

		Log("Receive DiceCount");
		MultiPlayerManager.RaiseOnNetworkDiceCount((int)obj.data.GetField("n").n ,JSONTemplates.ToVector3(obj.data.GetField("v")));
	}

	public void SendReadyToPlayGame(){

		Log("Send ReadyToPlayGame");
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "ReadyToPlayGame");		
		msg.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		socket.Emit("MessageToAll", msg);
	}

	void Socket_ReadyToPlayGame(SocketIOEvent obj){

		Log("Receive ReadyToPlayGame");
		// The flag is set before SetReadyToPlayPlayers runs.
		MultiPlayerManager.Instance.isReadyToPlayGame = true;
		MultiPlayerManager.Instance.SetReadyToPlayPlayers();
	}



	public void SendDiceData(DiceData data){

		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "DiceData");
		
		JSONObject data2 = new JSONObject();		
		string dataStr = Newtonsoft.Json.JsonConvert.SerializeObject(data);
		
		// Same nesting scheme as SendDiceThrow, using key "d".
		data2.AddField("d" , new JSONObject(dataStr));
		data2.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		msg.AddField("data" , data2);
		
		Log(msg.ToString());

		socket.Emit("Message", msg);
	}

	void Socket_DiceData(SocketIOEvent obj){
		MultiPlayerManager.RaiseOnNetworkDiceData(JsonConvert.DeserializeObject<DiceData>(obj.data.GetField("d").ToString()),0f);
		
		Log("Receive DiceData success");
	
	}




	public void SendTurnExcecuted(){
		Log("Send TurnExcecuted");
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "TurnExcecuted");
		msg.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		socket.Emit("MessageToAll", msg);
	}

	void Socket_TurnExcecuted(SocketIOEvent obj){
		Log("Receive TurnExcecuted");
		// Each TurnExcecuted adds one to readyToPlayPlayers before CheckForTurnTimer is asked to
		// act on the new count.
		MultiPlayerManager.Instance.readyToPlayPlayers += 1;
		MultiPlayerManager.Instance.CheckForTurnTimer();
	}



	public void SendDisconnectedPlayerId(int id){
	}

	

	public void SendTimeOver(int turnID){
		Log("Send TimeOver");
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "TimeOver");
		
		JSONObject data = new JSONObject();		
		// The turn id goes under "t", and Socket_TimeOver reads it back.
		data.AddField("t" , turnID);
		data.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		msg.AddField("data" , data);

		socket.Emit("Message", msg);
	}

	void Socket_TimeOver(SocketIOEvent obj){
		Log("Receive TimeOver");
		MultiPlayerManager.RaiseOnNetworkPlayerTurnOver((int)obj.data.GetField("t").n);
	}




	//method for other network data
	public void StartNetworkTimer(){
		// Sent as "Message" with roomName at the top level and no data object.
		Log("Send StartNetworkTimer");
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "StartNetworkTimer");		
		msg.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		socket.Emit("Message", msg);
	}

	void Socket_StartNetworkTimer(SocketIOEvent obj){
		Log("Receive StartNetworkTimer");
		MultiPlayerManager.Instance.StartNetworkTimer();
	}

	public void SendMyPowerUpgrades(MultiplayerInformation playerInfo){
        Log("Send MyPowerUpgrades");
		JSONObject msg = new JSONObject();
		msg.AddField("methodName" , "MyPowerUpgrades");
		
		JSONObject data = new JSONObject();		
		string dataStr = Newtonsoft.Json.JsonConvert.SerializeObject(playerInfo);
		
		data.AddField("d" , new JSONObject(dataStr));
		data.AddField("roomName",NodeNetworkManager.Instance.roomData.room.id);
		msg.AddField("data" , data);

		socket.Emit("Message", msg);
	}

	void Socket_MyPowerUpgrades(SocketIOEvent obj){
        Log("Receive MyPowerUpgrades");
		// The opponent info is stored first, and its playerInfo is then passed to the multiplayer
		// UI.
		MultiPlayerManager.Instance.opponentInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<MultiplayerInformation>(obj.data.GetField("d").ToString());
		MainUIManager.instance.gamePlayMutliplayer.SetOpponentInformation(MultiPlayerManager.Instance.opponentInfo.playerInfo);
	}

	void Log(object s){
	}
}
