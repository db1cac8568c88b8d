/// <summary>
/// The Facebook permissions the user granted, as FacebookManager reads them from me/permissions;
/// a new one has none granted.
/// </summary>
[System.Serializable]
public class UserPermissions
{
    public bool installed;
    public bool basicInfo;
    public bool email;
    public bool publishActions;
    public bool userFriends;
}
