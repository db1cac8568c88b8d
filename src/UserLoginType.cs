/// <summary>
/// How the player signed in. A guest plays under a device id; FaceBook under the Facebook user id.
/// DataManager's older server calls spell the Facebook login "Facebook": both names are the same
/// login.
/// </summary>
public enum UserLoginType
{
    Guest,
    FaceBook,
    Google,
    Facebook = FaceBook
}
