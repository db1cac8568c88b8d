/*
 * Runs an endless coroutine that requests a fixed web address and only logs whether a connection
 * seems present. Each new request starts as soon as the previous one finishes, with no delay
 * between them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionText : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	    StartCoroutine(StartCheck());
	}

    IEnumerator StartCheck()
    {
        while (true)
        {
            WWW test = new WWW("www.google.com");
            yield return test;
            if (test.error == null)
            {
                // Reports a connection only when the status header is exactly a 302 line; any
                // other status, 200 included, logs no connection.
                if (test.responseHeaders["STATUS"] == "HTTP/1.1 302 Found")
                {
                    Debug.Log("HasConnection");
                }
                else
                {
                    Debug.Log("No Connection");
                }
            }
            else
            {
                Debug.Log("No Connection");
            }
        }
    }
}
