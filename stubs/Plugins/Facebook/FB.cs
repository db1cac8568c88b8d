// Stand-in for the Facebook SDK 6 for Unity (FB, FBResult, Facebook.HttpMethod, ...): a plain sign-in service. It signs in one local account and answers /me, me/permissions, the friends and the scores requests from its own data file (Facebook/facebook-account.json beside the game); the session is kept in a file under persistentDataPath, as the SDK keeps its token; answers arrive on a later frame, as the SDK's do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
}

/// <summary>The answer to a request: the response text, or an error.</summary>
public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

/// <summary>A named group of friends offered by the app-request friend selector.</summary>
public class FBAppRequestsFilterGroup : Dictionary<string, object>
{
    public FBAppRequestsFilterGroup(string name, List<string> user_ids)
    {
        this["name"] = name;
        this["user_ids"] = user_ids;
    }
}

public sealed class FB : ScriptableObject
{
    /// <summary>The account file: { appId, accessToken, account, friends }; a picture given as a relative path is a file beside it. FACEBOOK_ACCOUNT names another file of that folder (facebook-account-bea.json: the friend Bea) or a path.</summary>
    public static string AccountFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Facebook", Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT") ?? "facebook-account.json");

    const string SessionFileName = "facebook-session.txt";

    static JObject accountData;
    static string loggedInUser;
    static HashSet<string> grantedPermissions = new HashSet<string>();
    static int requestCounter;

    public static bool IsLoggedIn { get { return !string.IsNullOrEmpty(loggedInUser); } }
    public static string UserId { get { return loggedInUser ?? ""; } }
    public static string AccessToken { get { return IsLoggedIn ? (string)Account()["accessToken"] : ""; } }
    public static string AppId { get { return (string)Account()["appId"]; } }

    /// <summary>
    /// Init drops the loaded account data and restores the saved session only when the file's first
    /// line equals the account's id; the second line holds the permissions granted so far.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        accountData = null;
        loggedInUser = null;
        grantedPermissions.Clear();
        string session = SessionFile();
        if (File.Exists(session))
        {
            string[] lines = File.ReadAllLines(session);
            if (lines.Length > 0 && lines[0] == (string)Me()["id"])
            {
                loggedInUser = lines[0];
                if (lines.Length > 1) grantedPermissions.UnionWith(lines[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
        Later(() => { if (onInitComplete != null) onInitComplete(); });
    }

    /// <summary>Signs the local account in and grants the permissions of the scope (comma-separated).</summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        // There is no login dialog here, so the user cannot decline: every permission in the scope
        // is granted at once and added to those already held.
        loggedInUser = (string)Me()["id"];
        grantedPermissions.UnionWith((scope ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()));
        File.WriteAllLines(SessionFile(), new[] { loggedInUser, string.Join(",", grantedPermissions) });
        JObject answer = new JObject(
            new JProperty("is_logged_in", true),
            new JProperty("user_id", loggedInUser),
            new JProperty("access_token", AccessToken),
            new JProperty("granted_permissions", new JArray(grantedPermissions.ToArray())));
        Answer(callback, answer, null);
    }

    public static void Logout()
    {
        loggedInUser = null;
        grantedPermissions.Clear();
        if (File.Exists(SessionFile())) File.Delete(SessionFile());
    }

    public static void ActivateApp()
    {
        // This only logs, where the SDK reports an app-activation event to Facebook.
        Debug.Log("Facebook: app activated");
    }

    /// <summary>
    /// A Graph request. Answers me (with fields=..., friends.fields(...) and friends.limit(n)),
    /// me/friends, me/permissions, me/scores (GET and POST) and me/likes.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, null, "An active access token must be used to query information about the current user.");
            return;
        }
        string path = query ?? "";
        string fields = null;
        // Of the query string only fields is read; any other parameter is ignored.
        int q = path.IndexOf('?');
        if (q >= 0)
        {
            foreach (string pair in path.Substring(q + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && pair.Substring(0, eq) == "fields") fields = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            path = path.Substring(0, q);
        }
        path = path.Trim('/');

        switch (path)
        {
            case "me":
                Answer(callback, Node(Me(), fields ?? "id,name"), null);
                return;
            case "me/friends":
                Answer(callback, FriendsEdge(fields ?? "id,name", -1), null);
                return;
            case "me/permissions":
                // The answer reports installed, basic_info and public_profile as granted for every
                // login, whatever the scope asked for.
                JObject permissions = new JObject(new JProperty("installed", 1), new JProperty("basic_info", 1), new JProperty("public_profile", 1));
                foreach (string permission in grantedPermissions) permissions[permission] = 1;
                Answer(callback, new JObject(new JProperty("data", new JArray(permissions))), null);
                return;
            case "me/scores":
                if (method == HttpMethod.POST)
                {
                    string score;
                    if (formData == null || !formData.TryGetValue("score", out score))
                    {
                        Answer(callback, null, "(#100) score is required");
                        return;
                    }
                    // A posted score lives only in the loaded account data and is never written
                    // back to the account file, so the next Init, which drops that data, loses it.
                    Me()["score"] = int.Parse(score);
                    Answer(callback, new JObject(new JProperty("success", true)), null);
                }
                else
                {
                    Answer(callback, new JObject(new JProperty("data", ScoreEntries(Me()))), null);
                }
                return;
            case "me/likes":
                Answer(callback, new JObject(new JProperty("data", Account()["likes"] ?? new JArray())), null);
                return;
        }
        // Paths other than the five above get this error, though the Graph API serves many more.
        Answer(callback, null, "(#803) Some of the aliases you requested do not exist: " + path);
    }

    /// <summary>
    /// Sends an app request. With no recipients given, it goes to the account's friends that the
    /// selector would offer (not excluded, at most maxRecipients).
    /// </summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, null, "An active access token must be used to send app requests.");
            return;
        }
        IEnumerable<string> recipients = to;
        if (recipients == null)
        {
            // No friend selector is shown, and filters, data and title are ignored: the request
            // goes straight to every friend not excluded, up to maxRecipients.
            recipients = Friends().Select(f => (string)f["id"]).Where(id => excludeIds == null || !excludeIds.Contains(id));
            if (maxRecipients.HasValue) recipients = recipients.Take(maxRecipients.Value);
        }
        requestCounter++;
        JObject answer = new JObject(
            new JProperty("request", AppId + requestCounter.ToString("D6")),
            new JProperty("to", new JArray(recipients.ToArray())));
        Debug.Log("Facebook: app request \"" + message + "\" sent to " + answer["to"].Count() + " friends");
        Answer(callback, answer, null);
    }

    #region The local account

    static JObject Account()
    {
        if (accountData == null)
        {
            accountData = JObject.Parse(File.ReadAllText(AccountFile));
        }
        return accountData;
    }

    static JObject Me()
    {
        return (JObject)Account()["account"];
    }

    static IEnumerable<JObject> Friends()
    {
        JArray friends = Account()["friends"] as JArray;
        return friends == null ? Enumerable.Empty<JObject>() : friends.OfType<JObject>();
    }

    static string SessionFile()
    {
        return Path.Combine(Application.persistentDataPath, SessionFileName);
    }

    /// <summary>The requested fields of a user; "friends" takes the modifiers .fields(...) and .limit(n).</summary>
    static JObject Node(JObject user, string fields)
    {
        JObject node = new JObject();
        foreach (string field in SplitFields(fields))
        {
            string name = field;
            int dot = field.IndexOf('.');
            if (dot >= 0) name = field.Substring(0, dot);
            if (name == "friends")
            {
                string friendFields = Modifier(field, "fields") ?? "id,name";
                string limit = Modifier(field, "limit");
                node["friends"] = FriendsEdge(friendFields, limit == null ? -1 : int.Parse(limit));
            }
            else
            {
                JToken value = Field(user, name);
                if (value != null) node[name] = value;
            }
        }
        return node;
    }

    static JToken Field(JObject user, string name)
    {
        switch (name)
        {
            case "picture":
                string picture = (string)user["picture"];
                if (picture == null) return null;
                return new JObject(new JProperty("data", new JObject(
                    new JProperty("is_silhouette", false),
                    new JProperty("url", PictureUrl(picture)))));
            case "installed":
                return user["installed"] ?? (user == Me() ? true : false);
            case "score":
                return user["score"] == null ? null : new JObject(new JProperty("data", ScoreEntries(user)));
            default:
                return user[name] == null ? null : user[name].DeepClone();
        }
    }

    static JArray ScoreEntries(JObject user)
    {
        if (user["score"] == null) return new JArray();
        return new JArray(new JObject(
            new JProperty("user", new JObject(new JProperty("id", user["id"]), new JProperty("name", user["name"]))),
            new JProperty("score", user["score"]),
            new JProperty("application", new JObject(new JProperty("id", AppId)))));
    }

    static JObject FriendsEdge(string fields, int limit)
    {
        IEnumerable<JObject> friends = Friends();
        int total = friends.Count();
        if (limit >= 0) friends = friends.Take(limit);
        return new JObject(
            new JProperty("data", new JArray(friends.Select(f => Node(f, fields)).ToArray())),
            new JProperty("summary", new JObject(new JProperty("total_count", total))));
    }

    /// <summary>A relative picture path is a file beside the account file.</summary>
    static string PictureUrl(string picture)
    {
        if (picture.Contains("://")) return picture;
        string file = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(AccountFile), picture));
        return new Uri(file).AbsoluteUri;
    }

    /// <summary>Splits "a,b.fields(c,d),e" at the commas outside parentheses.</summary>
    static List<string> SplitFields(string fields)
    {
        List<string> parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i <= fields.Length; i++)
        {
            if (i == fields.Length || (fields[i] == ',' && depth == 0))
            {
                string part = fields.Substring(start, i - start).Trim();
                if (part.Length > 0) parts.Add(part);
                start = i + 1;
            }
            else if (fields[i] == '(') depth++;
            else if (fields[i] == ')') depth--;
        }
        return parts;
    }

    /// <summary>The argument of .name(...) in a field, or null.</summary>
    static string Modifier(string field, string name)
    {
        int at = field.IndexOf("." + name + "(", StringComparison.Ordinal);
        if (at < 0) return null;
        int open = at + name.Length + 2, depth = 1;
        for (int i = open; i < field.Length; i++)
        {
            if (field[i] == '(') depth++;
            else if (field[i] == ')' && --depth == 0) return field.Substring(open, i - open);
        }
        return field.Substring(open);
    }

    #endregion

    #region Answers on a later frame

    static void Answer(FacebookDelegate callback, JToken text, string error)
    {
        string body = text != null ? text.ToString(Formatting.None) : new JObject(new JProperty("error", new JObject(new JProperty("message", error)))).ToString(Formatting.None);
        FBResult result = new FBResult(body, error);
        Later(() => { if (callback != null) callback(result); });
    }

    static void Later(Action action)
    {
        FacebookSdkPlugin.Instance().Enqueue(action);
    }

    #endregion
}

/// <summary>The SDK's scene object: it hands the answers to the game on the next frame.</summary>
public class FacebookSdkPlugin : MonoBehaviour
{
    static FacebookSdkPlugin instance;
    readonly Queue<Action> pending = new Queue<Action>();

    internal static FacebookSdkPlugin Instance()
    {
        if (instance == null)
        {
            GameObject holder = new GameObject("UnityFacebookSDKPlugin");
            DontDestroyOnLoad(holder);
            instance = holder.AddComponent<FacebookSdkPlugin>();
        }
        return instance;
    }

    internal void Enqueue(Action action)
    {
        pending.Enqueue(action);
    }

    void Update()
    {
        int count = pending.Count;
        for (int i = 0; i < count; i++)
        {
            pending.Dequeue()();
        }
    }
}
