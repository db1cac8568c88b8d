// Stands in for PUN's PhotonPlayer: a player in the room (its actor ID, nickname and custom properties).
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer
{
    string nickName;

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        nickName = name ?? string.Empty;
        customProperties = new Hashtable();
    }

    // The actor number in the current room; -1 for the local player outside a room.
    public int ID { get; internal set; }

    public readonly bool isLocal;

    public string NickName
    {
        get { return nickName; }
        set
        {
            nickName = value ?? string.Empty;
            if (isLocal) PunClient.Local.LocalNickNameChanged();
        }
    }

    public string name { get { return NickName; } set { NickName = value; } }

    public bool isMasterClient { get { return PunClient.Local.IsMaster(ID); } }

    public Hashtable customProperties { get; internal set; }

    // Updates the properties here and on the server; everyone in the room gets OnPhotonPlayerPropertiesChanged.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        customProperties.Merge(propertiesToSet);
        PunClient.Local.PlayerPropertiesSet(this, propertiesToSet);
    }

    internal void SetNickNameQuietly(string value) { nickName = value ?? string.Empty; }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + nickName + "'" + (isMasterClient ? "(master)" : "");
    }
}
