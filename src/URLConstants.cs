/// <summary>
/// The addresses the game's web calls go to. Each one is a setting: the host and the tests point
/// them at the servers' stand-ins on 127.0.0.1. The addresses under a base follow the base unless
/// they are set themselves.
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

    static string randomProfile;
    static string fakeOrRealOpponent;
    static string upgrade;
    static string roomAttribute;
    static string adsAttribute;
    static string wheelOfFortuneAttribute;
    static string inApp;

    /// <summary>A random player profile for the fake opponent: {"results":[{"name":{"first"},"picture":{"thumbnail"}}]}.</summary>
    public static string randomProfileApi
    {
        get { return randomProfile ?? ServerAddress + "random-profile"; }
        set { randomProfile = value; }
    }

    /// <summary>Tells the server whether a match's opponent was fake or real (form: emailId, oponentStat).</summary>
    public static string FakeOrRealOpponentApi
    {
        get { return fakeOrRealOpponent ?? ServerAddress + "fake-or-real"; }
        set { fakeOrRealOpponent = value; }
    }

    public static string UpgradeURL
    {
        get { return upgrade ?? SNLServerAddress + "SnakesNLadders/api/powers_upgrade/get"; }
        set { upgrade = value; }
    }

    public static string RoomAttributeURL
    {
        get { return roomAttribute ?? SNLServerAddress + "SnakesNLadders/api/rooms/get"; }
        set { roomAttribute = value; }
    }

    public static string AdsAttributeURL
    {
        get { return adsAttribute ?? SNLServerAddress + "SnakesNLadders/api/ads/get"; }
        set { adsAttribute = value; }
    }

    public static string WheelOfFGortuneAttributeURL
    {
        get { return wheelOfFortuneAttribute ?? SNLServerAddress + "SnakesNLadders/api/wheel_of_fortune/get"; }
        set { wheelOfFortuneAttribute = value; }
    }

    public static string InAppURL
    {
        get { return inApp ?? SNLServerAddress + "SnakesNLadders/api/in_app_items/get"; }
        set { inApp = value; }
    }
}
