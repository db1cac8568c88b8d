/*
 * Calls a static init method on an Android Java class with an app key when the object starts,
 * logging before and after the call.
 */
using UnityEngine;

public class OneAudienceUnity : MonoBehaviour
{

    public void init(string appkey) {
		
		AndroidJavaClass unityActivity = new AndroidJavaClass("com.oneaudience.unity.OneAudienceUnityManager");
        Debug.Log("Call");
		unityActivity.CallStatic("init",appkey);
        Debug.Log("Ebd");
    }


    void Start()
    {
        init("YOUR_ONEAUDIENCE_APP_KEY");
    }
    
}
