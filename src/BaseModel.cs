/// <summary>
/// The envelope of every answer of the game server's user endpoints (user/login,
/// user/online-playing). The game reads none of its fields.
/// </summary>
[System.Serializable]
public class BaseModel
{
}
