// Stands in for PUN's room types: RoomInfo (a lobby list entry), Room (the joined room), RoomOptions, TypedLobby.
using Hashtable = ExitGames.Client.Photon.Hashtable;

// A room as listed in the lobby: only the custom properties named for the lobby are included.
public class RoomInfo
{
    internal RoomInfo(string name, int playerCount, byte maxPlayers, bool open, bool visible, Hashtable properties)
    {
        this.name = name;
        listedPlayerCount = playerCount;
        listedMaxPlayers = maxPlayers;
        isOpen = open;
        isVisible = visible;
        customProperties = properties ?? new Hashtable();
    }

    internal int listedPlayerCount;
    internal byte listedMaxPlayers;
    internal bool isOpen, isVisible;

    public string name { get; internal set; }
    public int playerCount { get { return listedPlayerCount; } }
    public byte maxPlayers { get { return listedMaxPlayers; } }
    public bool open { get { return isOpen; } }
    public bool visible { get { return isVisible; } }
    public Hashtable customProperties { get; internal set; }

    public override string ToString()
    {
        return "Room: '" + name + "' " + (isVisible ? "visible" : "hidden") + "," + (isOpen ? "open" : "closed") + " " + playerCount + "/" + maxPlayers + " players.";
    }
}

// The room this client is in (PhotonNetwork.room). Setting open, visible or properties changes the room on the server.
public class Room : RoomInfo
{
    internal Room(string name, byte maxPlayers, bool open, bool visible, Hashtable properties, string[] lobbyKeys)
        : base(name, 0, maxPlayers, open, visible, properties)
    {
        propertiesListedInLobby = lobbyKeys ?? new string[0];
    }

    public string[] propertiesListedInLobby { get; internal set; }

    public new int playerCount { get { return PunClient.Local.RoomPlayerCount(this); } }

    public new bool open
    {
        get { return isOpen; }
        set { if (isOpen == value) return; isOpen = value; PunClient.Local.RoomFlagsChanged(this); }
    }

    public new bool visible
    {
        get { return isVisible; }
        set { if (isVisible == value) return; isVisible = value; PunClient.Local.RoomFlagsChanged(this); }
    }

    // Updates the properties here and on the server; everyone in the room gets OnPhotonCustomRoomPropertiesChanged.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        customProperties.Merge(propertiesToSet);
        PunClient.Local.RoomPropertiesSet(this, propertiesToSet);
    }
}

public class RoomOptions
{
    public byte maxPlayers;
    public bool isVisible = true;
    public bool isOpen = true;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public string name;

    public TypedLobby() { name = string.Empty; }
    public TypedLobby(string name) { this.name = name ?? string.Empty; }
}
