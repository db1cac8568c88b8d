/// <summary>
/// The signed-in Facebook user, as FacebookManager reads it from the /me request.
/// </summary>
[System.Serializable]
public class FacebookUser
{
    public string id;
    public string email;
    public string name;
    public string firstName;
    public string lastName;
    public string profilePictureLink;
}
