// Stands in for PUN's room types: RoomInfo (a lobby list entry), Room (the joined room), RoomOptions, TypedLobby.
using Hashtable = ExitGames.Client.Photon.Hashtable;

// A room as listed in the lobby: only the custom properties named for the lobby are included.
public class RoomInfo
{
    internal RoomInfo(string name, int playerCount, byte maxPlayers, bool visible, Hashtable properties)
    {
        this.name = name;
        listedPlayerCount = playerCount;
        listedMaxPlayers = maxPlayers;
        isVisible = visible;
        customProperties = properties ?? new Hashtable();
    }

    internal int listedPlayerCount;
    internal byte listedMaxPlayers;
    internal bool isVisible;

    public string name { get; internal set; }
    public int playerCount { get { return listedPlayerCount; } }
    public byte maxPlayers { get { return listedMaxPlayers; } }
    public Hashtable customProperties { get; internal set; }

    public override string ToString()
    {
        return "Room: '" + name + "' " + (isVisible ? "visible" : "hidden") + ",open " + playerCount + "/" + maxPlayers + " players.";
    }
}

// The room this client is in (PhotonNetwork.room). Setting visible changes the room on the server.
public class Room : RoomInfo
{
    internal Room(string name, byte maxPlayers, bool visible, Hashtable properties)
        : base(name, 0, maxPlayers, visible, properties) { }

    public bool visible
    {
        get { return isVisible; }
        set { if (isVisible == value) return; isVisible = value; PunClient.Local.RoomFlagsChanged(this); }
    }
}

public class RoomOptions
{
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}
