/// <summary>
/// The envelope of every answer of the game server's user endpoints (user/login,
/// user/online-playing): whether the call succeeded, and its message.
/// </summary>
[System.Serializable]
public class BaseModel
{
    public int status;
    public string message;
}
