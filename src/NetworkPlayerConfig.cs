/*
 * Plain holder for a networked player's identifiers, name and character choice.
 */
using UnityEngine;
using TAG.LocalNetwork.Peer2Peer;

public class NetworkPlayerConfig {
	public string vieID;
	public string playerName;
	public int characterID;
}
