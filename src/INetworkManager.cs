/// <summary>
/// The game's network manager, as MultiPlayerManager reaches it: NodeNetworkManager, PhotonNetworkManager
/// and, through TAG's INetworkManager that extends it, the LAN NetworkManager.
/// </summary>
public interface INetworkManager
{
	string GetLocalPlayerID();
}
