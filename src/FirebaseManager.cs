using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's link to its Firebase database, through the database's REST form at
/// URLConstants.FirebaseURL (GET, and POST with x-http-method-override for PUT and PATCH, since WWW
/// only sends GET and POST). It fetches the remote config (power upgrades, rooms, ads, wheel of
/// fortune, IAP values) and hands each list to DataManager, which keeps it in its prefs; it finds,
/// adds and updates the user's record and answers DataManager's events; and it checks that the
/// database can be reached.
///
/// Layout: config/powerUpgrades, config/rooms, config/ads, config/wheelOfFortune, config/iap (lists
/// in the form of PowerUpgradeData, RoomAttributes, AdsProperties, WheelOfFortuneProperties,
/// InAppItemsData); users/&lt;unique key&gt; = { socialID, name, loginType, profilePic, data } where data is
/// the SNLUserData. The unique key is the push id the database gave the record, kept in
/// LoginView.FirebaseUniqueKey.
/// </summary>
public class FirebaseManager : MonoBehaviour
{
    public const string ConfigPath = "config/";
    public const string UsersPath = "users";

    static FirebaseManager instance;

    /// <summary>The manager in the scene; one is made when the scene has none.</summary>
    public static FirebaseManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<FirebaseManager>();
                if (instance == null)
                {
                    GameObject holder = new GameObject("FirebaseManager");
                    instance = holder.AddComponent<FirebaseManager>();
                }
            }
            return instance;
        }
    }

    bool isUpdatingUser;
    bool isUserUpdatePending;

    void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region Remote config

    public void GetPowerUpgrades()
    {
        StartCoroutine(GetConfig<List<PowerUpgradeData>>("powerUpgrades", list => DataManager.Instance._powerUpgradeServerData = list));
    }

    public void GetRoomData()
    {
        StartCoroutine(GetConfig<List<RoomAttributes>>("rooms", list => DataManager.Instance._multiPlayerRoomProperties = list));
    }

    public void GetAdsData()
    {
        StartCoroutine(GetConfig<List<AdsProperties>>("ads", list => DataManager.Instance._adsProperties = list));
    }

    public void GetWOFData()
    {
        StartCoroutine(GetConfig<List<WheelOfFortuneProperties>>("wheelOfFortune", list => DataManager.Instance._wofProperties = list));
    }

    public void GetIAPData()
    {
        StartCoroutine(GetConfig<List<InAppItemsData>>("iap", list => DataManager.Instance.InAPPItemData = list));
    }

    /// <summary>
    /// Reads one list of the remote config. A failed request or an empty node leaves DataManager on
    /// the values it has (the last fetched ones, else its defaults).
    /// </summary>
    IEnumerator GetConfig<T>(string key, Action<T> handOver) where T : class
    {
        WWW request = new WWW(Url(ConfigPath + key));
        yield return request;
        if (request.error != null)
        {
            Debug.Log("Remote config " + key + " not fetched: " + request.error);
            yield break;
        }
        T value = null;
        try
        {
            value = JsonConvert.DeserializeObject<T>(request.text);
        }
        catch (JsonException e)
        {
            Debug.Log("Remote config " + key + " unreadable: " + e.Message);
            yield break;
        }
        if (value == null)
        {
            Debug.Log("Remote config " + key + " is empty");
            yield break;
        }
        handOver(value);
        Debug.Log("Remote config " + key + " fetched");
    }

    #endregion

    #region User records

    /// <summary>
    /// Finds the record of the social id: DataManager raises onUserDataReceived with the stored
    /// profile, onUserDataNotFound when there is none, or onFailedToGetUserData.
    /// </summary>
    public void GetUser(string socialID, UserLoginType loginType)
    {
        StartCoroutine(FindUser(socialID, (key, record) =>
        {
            if (key == null)
            {
                Debug.Log("User Not Found");
                DataManager.RaiseOnUserDataNotFound();
            }
            else
            {
                ReceiveUser(key, record);
            }
        }, error => DataManager.RaiseOnFailedToGetUserData(error)));
    }

    /// <summary>
    /// Adds the record of a new sign-in. When the social id already has a record (a returning
    /// Facebook player), its stored profile is loaded instead and DataManager raises
    /// onUserDataReceived; otherwise the new record is pushed, its key kept, and DataManager raises
    /// onDefaulDataAdded and onUserDataUpdated. A failed request raises networkErrorOnUpdate, a
    /// refused one onFailToUpdateData.
    /// </summary>
    public void AddNewUser(string socialID, string name, string userData, UserLoginType loginType)
    {
        StartCoroutine(FindUser(socialID, (key, record) =>
        {
            if (key != null)
            {
                ReceiveUser(key, record);
            }
            else
            {
                StartCoroutine(PushUser(socialID, name, userData, loginType));
            }
        }, error => DataManager.RaiseNetworkErrorOnUpdate(error)));
    }

    /// <summary>
    /// Writes the current profile to the user's record. Without a record yet, or when the write
    /// fails, DataManager.NeedToSyncLastData is set so the next start sends it again. Writes made
    /// while one is on its way are sent together after it.
    /// </summary>
    public void UpdateUserData()
    {
        if (isUpdatingUser)
        {
            isUserUpdatePending = true;
            return;
        }
        StartCoroutine(WriteUser());
    }

    IEnumerator WriteUser()
    {
        isUpdatingUser = true;
        do
        {
            isUserUpdatePending = false;
            string key = LoginView.FirebaseUniqueKey;
            if (string.IsNullOrEmpty(key))
            {
                DataManager.Instance.NeedToSyncLastData = true;
                break;
            }
            DataManager dataManager = DataManager.Instance;
            JObject changes = new JObject(
                new JProperty("name", dataManager.userName),
                new JProperty("profilePic", dataManager.profilePictureLink),
                new JProperty("data", JToken.Parse(JsonConvert.SerializeObject(dataManager.userDataContainer))));
            WWW request = Send(UsersPath + "/" + key, "PATCH", changes);
            yield return request;
            if (request.error == null)
            {
                if (dataManager.NeedToSyncLastData)
                {
                    dataManager.NeedToSyncLastData = false;
                }
                DataManager.RaiseOnUserDataUpdated();
            }
            else
            {
                dataManager.NeedToSyncLastData = true;
                DataManager.RaiseNetworkErrorOnUpdate(request.error);
                Debug.Log("User not updated: " + request.error);
                break;
            }
        } while (isUserUpdatePending);
        isUpdatingUser = false;
        isUserUpdatePending = false;
    }

    /// <summary>Looks the social id up: found(key, record), or found(null, null) when it has no record.</summary>
    IEnumerator FindUser(string socialID, Action<string, JObject> found, Action<string> failed)
    {
        string query = "?orderBy=" + Uri.EscapeDataString("\"socialID\"") + "&equalTo=" + Uri.EscapeDataString(JsonConvert.ToString(socialID));
        WWW request = new WWW(Url(UsersPath) + query);
        yield return request;
        if (request.error != null)
        {
            Debug.Log("Network Error : " + request.error);
            failed("Network Error");
            yield break;
        }
        JObject matches;
        try
        {
            matches = JToken.Parse(request.text) as JObject;
        }
        catch (JsonException)
        {
            failed("Invalid Request");
            yield break;
        }
        if (matches != null)
        {
            foreach (KeyValuePair<string, JToken> match in matches)
            {
                if (match.Value is JObject)
                {
                    found(match.Key, (JObject)match.Value);
                    yield break;
                }
            }
        }
        found(null, null);
    }

    IEnumerator PushUser(string socialID, string name, string userData, UserLoginType loginType)
    {
        JObject record = new JObject(
            new JProperty("socialID", socialID),
            new JProperty("name", name),
            new JProperty("loginType", (int)loginType),
            new JProperty("profilePic", DataManager.Instance.profilePictureLink),
            new JProperty("data", JToken.Parse(userData)));
        WWW request = Send(UsersPath, "POST", record);
        yield return request;
        if (request.error != null)
        {
            DataManager.Instance.NeedToSyncLastData = true;
            DataManager.RaiseNetworkErrorOnUpdate(request.error);
            yield break;
        }
        JObject answer = null;
        try
        {
            answer = JToken.Parse(request.text) as JObject;
        }
        catch (JsonException)
        {
        }
        if (answer == null || answer["name"] == null)
        {
            DataManager.RaiseOnFailToUpdateData();
            yield break;
        }
        LoginView.FirebaseUniqueKey = answer["name"].ToString();
        DataManager.Instance.NeedToSyncLastData = false;
        DataManager.RaiseOnDefaulDataAdded();
        DataManager.RaiseOnUserDataUpdated();
    }

    /// <summary>Makes the stored profile the current one.</summary>
    void ReceiveUser(string key, JObject record)
    {
        JToken data = record["data"];
        SNLUserData stored = null;
        try
        {
            if (data != null && data.Type == JTokenType.String)
                stored = JsonConvert.DeserializeObject<SNLUserData>(data.ToString());
            else if (data != null && data.Type == JTokenType.Object)
                stored = data.ToObject<SNLUserData>();
        }
        catch (JsonException)
        {
            stored = null;
        }
        if (stored == null)
        {
            Debug.Log("Data corrupted");
            DataManager.RaiseOnFailedToGetUserData("Data corrupted");
            return;
        }
        LoginView.FirebaseUniqueKey = key;
        DataManager.Instance.userDataContainer = new SNLUserData(stored, DataManager.Instance.powerUpgradeData.powers);
        DataManager.Instance.userDataContainer.SetSaverAction(DataManager.Instance.SaveUserData);
        DataManager.RaiseOnUserDataReceived(DataManager.Instance.userDataContainer);
    }

    #endregion

    #region Connection

    /// <summary>
    /// Asks the database for its top-level keys. When it answers, MultiPlayerManager's
    /// timeSinceAvailable becomes now; either way its isConnectionCheckRequested is cleared.
    /// </summary>
    public void CheckConnection()
    {
        StartCoroutine(CheckConnectionRoutine());
    }

    IEnumerator CheckConnectionRoutine()
    {
        WWW request = new WWW(URLConstants.FirebaseURL + ".json?shallow=true");
        yield return request;
        if (request.error == null)
        {
            MultiPlayerManager.timeSinceAvailable = Time.time;
        }
        else
        {
            Debug.Log("Database not reachable: " + request.error);
        }
        if (MultiPlayerManager.Instance != null)
        {
            MultiPlayerManager.Instance.isConnectionCheckRequested = false;
        }
    }

    #endregion

    static string Url(string path)
    {
        return URLConstants.FirebaseURL + path + ".json";
    }

    /// <summary>A write: WWW sends it as a POST; the method goes in x-http-method-override.</summary>
    static WWW Send(string path, string method, JToken body)
    {
        string url = Url(path);
        if (method != "POST")
        {
            url += "?x-http-method-override=" + method;
        }
        return new WWW(url, Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
    }
}
