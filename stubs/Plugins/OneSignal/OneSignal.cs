// Stand-in for the OneSignal push plug-in: Init does nothing; no notification arrives.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate) { }
}
