/*
 * Drives local Wi-Fi play on Android through a Java plugin object. Hosting runs from
 * OnCreateHotSpot through a permission request to the permission callback, then
 * CheckForHotSpotAndCreate stops any running hotspot and starts one named wantedSSID before
 * creating the game. Joining turns Wi-Fi on and scans every two seconds; OnWifiScanResult picks a
 * matching network, and OnConnectedToWifiNetwork joins the game. The isSearching and
 * isRequestingPermision flags let the plugin callbacks registered in Awake act only for the flow
 * in progress, and OnCancelGame clears both and tears everything down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WifiStarter : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share it; each Awake replaces it with a new plugin object bound to
    /// the current activity.
    /// </summary>
    public static AndroidJavaObject wifiController = null;

    private bool isSearching;
    private bool isRequestingPermision;
    public string wantedSSID = "SnakesAndLadders3D";

    private string SSID = string.Empty;
    private string Password = string.Empty;
    private string securityMode = string.Empty;

    /// <summary>
    /// Called by UI element. Start Hotspot
    /// </summary>
    public void OnCreateHotSpot()
    {
        // Cleared so that scan or connect callbacks arriving while hosting do not start a join.
        isSearching = false;

        RequestPermmision();
    }

    /// <summary>
    /// Called by UI element. Find specific hotspot and connect
    /// </summary>
    public void OnJoinHotSpot()
    {
        isSearching = true;

        EnableWifiForJoin();
    }

    public void OnCancelGame()
    {
        isSearching = false;
        isRequestingPermision = false;
        // Ends the WifiScanHelper loop so no further scans are issued.
        StopAllCoroutines();
        StopHotSpot();
        MainUIManager.instance.loadingScreen.HideLoadingScreen();
    }
    void Awake()
    {
        //Register delegates
        WifiCallbacks.onWifiScanResult += OnWifiScanResult;
        WifiCallbacks.onConnectedToWifiNetwork += OnConnectedToWifiNetwork;
        WifiCallbacks.onFailToConnectToHotSpot += WifiCallbacks_onFailToConnectToHotSpot;
        PermissionCallbacks.permissionRequestCallback += PermissionCallbacks_permissionRequestCallback;

        //Get activity and java class
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        wifiController = new AndroidJavaObject("com.tag.wifi.WifiUnity", new object[] { activity });
    }

    void RequestPermmision()
    {
        isRequestingPermision = true;
        isSearching = false;

        MainUIManager.instance.loadingScreen.ShowLoadingScreen("Configuring Game Please wait..", OnCancelGame);
        PermissionCallbacks.instance.RequestPermission();
    }

    /// <summary>
    /// Stop current hotspot
    /// </summary>
    bool StopHotSpot()
    {
        if (wifiController.Call<bool>("isWifiOn")) wifiController.Call("enableWifi", false); //turn off wifi so that we don't get interupted in between. It will be turned on later again at necessery time.
        // Returns true when no hotspot is available or stopping it succeeds, and false only when
        // one is available but stopping it fails.
        if (wifiController.Call<bool>("isWifiHotSpotAvailable"))
        {
            if (wifiController.Call<bool>("stopHotSpot"))
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    void CheckForHotSpotAndCreate()
    {
        // Because of short-circuit evaluation, startHotSpot is called only if StopHotSpot returned
        // true.
        if (StopHotSpot() && wifiController.Call<bool>("startHotSpot", wantedSSID))
        {
            Debug.Log("HotSpot created and ready to execute..");
            OfflineGameSetup.instance.CreateGame();
        }
        else
        {
            MainUIManager.instance.messageView.ShowView("Error starting hotspot. Please try again");
            MainUIManager.instance.loadingScreen.HideLoadingScreen();

        }
    }
    /// <summary>
    /// Scan for wifi connections
    /// </summary>
    void ScanForWIFI()
    {
        wifiController.Call("ScanWifiHotSpot");
    }

    /// <summary>
    /// Enable Wifi of the phone
    /// </summary>
    void EnableWifiForJoin()
    {
        MainUIManager.instance.loadingScreen.ShowLoadingScreen("Configuring Game Please wait..", OnCancelGame);
        // Stops any scan loop left from an earlier join so that only one runs.
        StopAllCoroutines();
        if (!wifiController.Call<bool>("isWifiOn"))
        {
            wifiController.Call("enableWifi", true);
        }

        StartCoroutine("WifiScanHelper");
    }

    void JoinSpecifiedWifi(string ssid)
    {
        // Ending the scan loop here keeps later scans from calling this again; the network is
        // joined with an empty password.
        StopAllCoroutines();
        wifiController.Call("ConnectToHotSpotWifi", ssid, string.Empty);
    }

    void OnConnectedToWifiNetwork(string SSID)
    {
        if (isSearching)
        {
            // Cleared before JoinGame so that a repeated connected event cannot join twice.
            isSearching = false;
            OfflineGameSetup.instance.JoinGame();
        }
    }

    void WifiCallbacks_onFailToConnectToHotSpot(string message)
    {
        if (isSearching)
        {
            MainUIManager.instance.loadingScreen.HideLoadingScreen();
            MainUIManager.instance.messageView.ShowView("Failed to connect to hot spot! " + message);
            OnCancelGame();
        }
    }

    void PermissionCallbacks_permissionRequestCallback(bool success)
    {
        if (isRequestingPermision)
        {
            if (success)
            {
                CheckForHotSpotAndCreate();
            }
            else
            {
                MainUIManager.instance.messageView.ShowView("Permission denied.");
                MainUIManager.instance.loadingScreen.HideLoadingScreen();
                OnCancelGame();
            }
        }
        // Reset whatever the outcome, so later permission results are ignored until
        // RequestPermmision runs again.
        isRequestingPermision = false;
    }

    /// <summary>
    /// Scan for wifi callback; joins the first network whose name contains the wanted SSID
    /// </summary>
    void OnWifiScanResult(List<string> SSIDS, List<string> securityModes, List<bool> isConnected)
    {
        if (isSearching)
        {
            foreach (string s in SSIDS)
            {
                Debug.Log("Find : " + s);
                // A substring match, so a network named wantedSSID plus a suffix also counts, and
                // the first match in the list wins.
                if (s.Contains(wantedSSID))
                {
                    JoinSpecifiedWifi(s);
                    break;
                }
            }
        }
    }

    IEnumerator WifiScanHelper()
    {
        while (true)
        {
            ScanForWIFI();
            yield return new WaitForSeconds(2f);
        }
    }
}
