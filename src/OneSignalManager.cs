/*
 * Initialises OneSignal push notifications when the object starts, with HandleNotification as the
 * callback, which currently does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneSignalManager : MonoBehaviour 
{
    // Use this for initialization
    void Start()
    {
        OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER" , HandleNotification);
    }

    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
       
    }
}
