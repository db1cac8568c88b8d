using UnityEngine;

/// <summary>
/// Has no behaviour; every handler is empty.
/// </summary>
public class NetworkPanel : MonoBehaviour
{

    private void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void onInviteFriends()
    {
    }

}
