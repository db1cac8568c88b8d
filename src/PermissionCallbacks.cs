using UnityEngine;

/// <summary>
/// Asks Android for the permissions the LAN hotspot needs and passes the answer on. The Java side
/// answers through the message _onPermissionResult("true" or "false") sent to this object, the way
/// WifiCallbacks gets its answers.
/// </summary>
public class PermissionCallbacks : MonoBehaviour
{
    public static PermissionCallbacks instance;

    public delegate void PermissionRequestCallback(bool success);
    public static event PermissionRequestCallback permissionRequestCallback;

    void Awake()
    {
        instance = this;
    }

    public void RequestPermission()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject permissions = new AndroidJavaObject("com.tag.wifi.PermissionUnity", new object[] { activity });
            permissions.Call("requestPermission", gameObject.name);
        }
        else
        {
            // Only Android asks for the permission at run time.
            RaisePermissionRequestCallback(true);
        }
    }

    public void _onPermissionResult(string granted)
    {
        RaisePermissionRequestCallback(granted != null && granted.Trim().ToLower() == "true");
    }

    static void RaisePermissionRequestCallback(bool success)
    {
        if (permissionRequestCallback != null)
        {
            permissionRequestCallback(success);
        }
    }
}
