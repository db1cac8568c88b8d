/*
 * Turns string messages about Wi-Fi scans, connections and failures into static C# events, parsing
 * scan results from JSON first. Handlers subscribe on the type, as WifiController does in its
 * Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WifiCallbacks : MonoBehaviour {

	public delegate void OnConnectedToWifiNetwork(string SSID);
	public delegate void OnWifiScanResult(List< string > SSIDS,List<string> securityModes, List<bool> isConnected);
	public delegate void OnFailToConnectToHotSpot(string message);
	public static event OnWifiScanResult onWifiScanResult;
	public static event OnConnectedToWifiNetwork onConnectedToWifiNetwork;
	public static event OnFailToConnectToHotSpot onFailToConnectToHotSpot;
	/// <summary>
	/// Parsing is skipped entirely when nobody subscribes. The data must be a JSON array whose
	/// first three items are arrays of names, security modes and boolean values; anything else,
	/// such as an empty array, raises the event with three nulls.
	/// </summary>
	public void _onWifiScanResult(string data){
		Debug.Log("data From Andoid : = "+data);
		if(onWifiScanResult!=null){
			List<object> list=MiniJSON.Json.Deserialize(data) as List<object>;
			if(list!=null && list.Count>2){
				List<object> names=(List<object>)list[0];
				List<object> securityModes=(List<object>)list[1];
				List<object> isPasswordProtectedList=(List<object>)list[2];
				List<bool> isPasswordProtected=new List<bool>();
				foreach(object o in isPasswordProtectedList){
					// MiniJSON yields JSON true and false as bool, whose text "True" or "False"
					// bool.Parse accepts; a non-boolean entry throws here.
					isPasswordProtected.Add(bool.Parse(o.ToString()));
				}
				onWifiScanResult(names.ConvertAll<string>(x=>x.ToString()),
				                 securityModes.ConvertAll<string>(x=>x.ToString()),isPasswordProtected);
			}else{
				onWifiScanResult(null,null,null);
			}
		}
	}
	
	
	public void _onConnectedToWifiNetwork(string SSID) {
		// The "<unknown ssid>" placeholder is filtered out, so handlers only see real network
		// names.
		if(onConnectedToWifiNetwork!=null && !SSID.Equals("<unknown ssid>")){
			onConnectedToWifiNetwork(SSID);
		}
	}
	public void _onWifiConnectionFailed(string messgae){
		Debug.Log("Failed:  "+messgae);
		if(onFailToConnectToHotSpot!=null){
			onFailToConnectToHotSpot(messgae);
		}
	}

}
