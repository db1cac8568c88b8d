/*
 * Wraps a Java Wi-Fi helper object so game code can check, toggle and scan Wi-Fi and start or stop
 * a hotspot. Awake sets the static Instance, subscribes to WifiCallbacks events and builds the
 * Java object from the current Unity activity. Every wrapper method therefore needs Awake to have
 * run on Android. Each public method is a single call to the Java object by method name.
 */
using UnityEngine;
using System;
using TAG.LocalNetwork.Peer2Peer;
using System.Collections.Generic;

public class WifiController : MonoBehaviour {

	public static WifiController Instance=null;
	public bool isTesting;
	/// <summary>
	/// Shared by all instances and replaced by each Awake.
	/// </summary>
	public static AndroidJavaObject wifiController;
	private string SSID=string.Empty;
	private string Password=string.Empty;
	private string securityMode=string.Empty;
	private float width=0;
	private float heigth=0;
	private float buttonWidth=0;
	private float buttonHeigth=0;
	private float heigthStep=0;
	void Awake(){
		Instance=this;
		WifiCallbacks.onWifiScanResult+=new WifiCallbacks.OnWifiScanResult(OnWifiScanResult);
		WifiCallbacks.onConnectedToWifiNetwork+=new WifiCallbacks.OnConnectedToWifiNetwork(OnConnectedToWifiNetwork);
		
		AndroidJavaClass unityPlayer=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject androidJavaObject = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		wifiController=new AndroidJavaObject("com.tag.wifi.WifiUnity",androidJavaObject);
	
		width=Screen.width;
		heigth=Screen.height;
		// Divides the screen into eight rows and four columns for button layout; on a 1920x1080
		// screen, each button is 480 by 135 pixels.
		heigthStep=heigth/8;
		buttonHeigth=heigthStep;
		buttonWidth=width/4;
	}
	private void OnConnectedToWifiNetwork(string SSID){
		Debug.Log("CallBack SSIS : "+SSID);
	}

	private void OnWifiScanResult(List<string> SSIDS,List<string> securityModes,List<bool> isConnected){
	}


	public void onWifiAvailablebilityStatus(string message){
		Debug.Log("Wifi HotSpot Available : "+message);
	}
	
	public void onWifiAvailablebilityStatus1(string message){
		Debug.Log("Wifi HotSpot Available : "+message);
	}

	public bool IsWifiHotSpotOn(){
		return wifiController.Call<bool>("isWifiHotSpotAvailable");
	}
	
	public bool IsWifiOn(){
		return wifiController.Call<bool>("isWifiOn");
	}
	
	public void EnableWifi(){
		wifiController.Call("enableWifi",true);
	}
	public void DisableWifi(){
		wifiController.Call("enableWifi",false);
	}
	
	public bool StartWifiHotSpot(){
		// The hotspot name is fixed text, passed as is.
		return wifiController.Call<bool>("startHotSpot","Snakes And Ladders 3D -  PlayerName");
	}	
	
	public bool IsWifiConnected(string SSID){	
		return wifiController.Call<bool>("isConnectedViaWifi",SSID);
	}
	
	public void StopWifiHotSpot(){
		// The Java method's boolean result is discarded.
		wifiController.Call<bool>("stopHotSpot");
	}
	
	public void ScanWifiHotSpot(){
		wifiController.Call("ScanWifiHotSpot");
	}

	public void ConnectToHotSpotWifi(string SSID,string password,string securityMode){
		// Networks reported as "OPEN" get an empty password whatever was passed in; the comparison
		// is case-sensitive and throws if securityMode is null.
		if(securityMode.Equals("OPEN"))
			wifiController.Call("ConnectToHotSpotWifi",SSID,string.Empty);
		else
			wifiController.Call("ConnectToHotSpotWifi",SSID,password);

	}

	
	private void OnGUI(){
	}


}
