/// <summary>
/// The addresses the game's web calls go to. Each one is a setting: the host and the tests point
/// them at the servers' stand-ins on 127.0.0.1. The addresses under a base follow the base.
/// </summary>
public static class URLConstants
{
    /// <summary>The game server (Node): user/login, user/online-playing and the match endpoints.</summary>
    public static string ServerAddress = "http://127.0.0.1:8080/";

    /// <summary>The older SNL web service that DataManager's player_stats calls used.</summary>
    public static string SNLServerAddress = "http://127.0.0.1:8081/";

    /// <summary>The root of the Firebase database (remote config and user records).</summary>
    public static string FirebaseURL = "http://127.0.0.1:9000/";

    /// <summary>The page MainUIManager fetches to tell whether the internet can be reached.</summary>
    public static string InternetCheckURL = "http://google.com";

    /// <summary>A random player profile for the fake opponent: {"results":[{"name":{"first"},"picture":{"thumbnail"}}]}.</summary>
    public static string randomProfileApi
    {
        get { return ServerAddress + "random-profile"; }
    }

    /// <summary>Tells the server whether a match's opponent was fake or real (form: emailId, oponentStat).</summary>
    public static string FakeOrRealOpponentApi
    {
        get { return ServerAddress + "fake-or-real"; }
    }

    public static string UpgradeURL
    {
        get { return SNLServerAddress + "SnakesNLadders/api/powers_upgrade/get"; }
    }

    public static string RoomAttributeURL
    {
        get { return SNLServerAddress + "SnakesNLadders/api/rooms/get"; }
    }

    public static string AdsAttributeURL
    {
        get { return SNLServerAddress + "SnakesNLadders/api/ads/get"; }
    }

    public static string WheelOfFGortuneAttributeURL
    {
        get { return SNLServerAddress + "SnakesNLadders/api/wheel_of_fortune/get"; }
    }

    public static string InAppURL
    {
        get { return SNLServerAddress + "SnakesNLadders/api/in_app_items/get"; }
    }
}
