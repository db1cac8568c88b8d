// Stands in for PUN's PhotonPlayer: a player in the room (its actor ID and nickname).
public class PhotonPlayer
{
    string nickName;

    public PhotonPlayer(int actorID, string name)
    {
        ID = actorID;
        nickName = name ?? string.Empty;
    }

    // The actor number in the current room; -1 for the local player outside a room.
    public int ID { get; internal set; }

    public string NickName { get { return nickName; } }

    public bool isMasterClient { get { return PunClient.Local.IsMaster(ID); } }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + nickName + "'" + (isMasterClient ? "(master)" : "");
    }
}
