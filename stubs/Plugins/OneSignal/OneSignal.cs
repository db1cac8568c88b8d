// Stand-in for the OneSignal push plug-in: Init records its arguments and does nothing; no notification arrives.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static string AppId { get; private set; }
    public static string GoogleProjectNumber { get; private set; }
    public static NotificationReceived NotificationHandler { get; private set; }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        AppId = appId;
        GoogleProjectNumber = googleProjectNumber;
        NotificationHandler = inNotificationDelegate;
    }
}
