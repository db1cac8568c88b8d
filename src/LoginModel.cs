/// <summary>
/// The player record the game server answers user/login with. The game reads none of its fields.
/// </summary>
[System.Serializable]
public class LoginModel
{
}
