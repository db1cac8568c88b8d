/*
 * Holds a UIPanel reference and handlers for the multiplayer option buttons.
 */
using UnityEngine;
using TAG.LocalNetwork.Peer2Peer;

public class MultiPlayerOptions : MonoBehaviour {
    public UIPanel thisPanel;

    public void OnFBSelect()
    {
        
    }

    public void OnPlayAsGuest()
    {
       
    }
}
