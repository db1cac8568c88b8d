/// <summary>
/// The player record the game server answers user/login with: its id, the Facebook id and device
/// id it was signed in with, the name, the picture link, the presence status, and the saved
/// profile data (SNLUserData as JSON).
/// </summary>
[System.Serializable]
public class LoginModel
{
    public int id;
    public string facebook_id;
    public string device_id;
    public string username;
    public string profile_link;
    public string status;
    public string data;
}
