using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using JsonFx.Json;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class FacebookFriendsView : BaseView
{
    /// <summary>
    /// This is the PlayerPrefs key for the friend list cached as JSON.
    /// </summary>
    public const string FRIENDS_DATA_PREF = "FRIENDS_DATA";

    public delegate void OnSerachFriendEvent(string text);
    public static event OnSerachFriendEvent onSerachFriendEvent;

    public GameObject friendItem;
    public Transform listContent;
    public ScrollRect scrollBar;
    public List<FBFriendItem> fbItems;
    public float padding;
    bool isPackSetuped = false;
    Coroutine buildRoutine;
    public InputField searchFriendInput;
    public PanelBet panelBet;
    void Start()
    {

    }

    void OnEnable()
    {
        AddFrinedsItemIfNeeded();

        FacebookManager.onFacebookFriendsReceived += FacebookManager_onFacebookFriendsReceived;

        SetContentVisibility();
    }

    /// <summary>
    /// Call back when either facebook friends data is required through 
    /// :FB manager call request or friends data is updated and sent
    /// </summary>
    void FacebookManager_onFacebookFriendsReceived(List<FacebookFriend> friends, List<FacebookFriend> appInstalledFriends)
    {
        SetFriends(friends);
        // The latest list is cached so the next enable can build items without a Facebook request.
        string data = JsonConvert.SerializeObject(friends);
        PlayerPrefs.SetString(FRIENDS_DATA_PREF, data);
    }

    void OnDisable()
    {
        FacebookManager.onFacebookFriendsReceived -= FacebookManager_onFacebookFriendsReceived;
    }

    /// <summary>
    /// Visibility is recomputed every frame to follow the scroll position.
    /// </summary>
    void Update()
    {
        SetContentVisibility();
    }


    /// <summary>
    /// Method checks for already loaded data from preferences if containing 
    /// friend data directly sets friend item through this.SetFrinedsItems() 
    /// </summary>
    public void AddFrinedsItemIfNeeded()
    {
        if (PlayerPrefs.HasKey(FRIENDS_DATA_PREF))
        {
            Debug.Log("Loading From Preference");
            // The cached list is used only while no full set of items has been built yet.
            if (!isPackSetuped)
            {
                List<FacebookFriend> friends = JsonConvert.DeserializeObject<List<FacebookFriend>>(PlayerPrefs.GetString(FRIENDS_DATA_PREF));

                ChatApiManager.Instance.AddYourFriendsToChannel(friends.Select(f => f.id).ToArray());

                buildRoutine = StartCoroutine(SetFrinedsItems(friends));
            }
        }
    }

    /// <summary>
    /// Requests the facebook Friend data through FBManager
    /// </summary>
    public void GetFriends()
    {
        FacebookManager.instance.GetFacebookFriends();
    }

    /// <summary>
    /// Controlling the visibility of the content object which is the laoding source for friendItem
    /// </summary>
    void SetContentVisibility()
    {
        List<FBFriendItem> activeItems = ActiveItems();
        // verticalNormalizedPosition goes from 1 at the top to 0 at the bottom, so the index goes
        // from 1 up to the item count. Items within 5 positions of it show their content. With 40
        // items at position 0.5, the index is 20 and items 15 to 25 show.
        int index = (int)Mathf.Lerp(activeItems.Count, 1, scrollBar.verticalNormalizedPosition);
        int leastIndex = index - 5;
        int maxIndex = index + 5;
        for (int i = 0; i < activeItems.Count; i++)
        {
            activeItems[i].content.SetActive(i >= leastIndex && i <= maxIndex);
        }
    }

    /// <summary>
    /// Returning the list of active friend Items in the scollview container 
    /// based on the;
    /// Search text
    /// </summary>
    List<FBFriendItem> ActiveItems()
    {
        List<FBFriendItem> items = new List<FBFriendItem>();
        for (int i = 0; i < fbItems.Count; i++)
        {
            if (fbItems[i].gameObject.activeSelf)
            {
                items.Add(fbItems[i]);
            }
        }
        return items;
    }

    /// <summary>
    /// Destroy is deferred, so the children still count in childCount while this loop runs.
    /// </summary>
    void EmptyParent()
    {
        fbItems = new List<FBFriendItem>();
        for (int i = 0; i < listContent.childCount; i++)
        {
            Destroy(listContent.GetChild(i).gameObject);
        }
    }



    /// <summary>
    /// Sets the friend items loading it from the friend
    /// data passed to it from the call back of FBAPiManager
    /// </summary>
    void SetFriends(List<FacebookFriend> friends)
    {
        // Any partial build is discarded, and the list is rebuilt from scratch with the new data.
        isPackSetuped = false;
        MainUIManager.instance.loaderView.HideView();
        if (buildRoutine != null)
        {
            StopCoroutine(buildRoutine);
        }
        EmptyParent();

        buildRoutine = StartCoroutine(SetFrinedsItems(friends));
    }

    /// <summary>
    /// Instantiates the friend items based on the size of data passed, each index of friend data gives the 
    /// source of FBFriendItem initialization data such as Name, ProfileLink
    /// It setups the friend item and search status accordingly
    /// Once all items are instantiate and loaded it sets the isPackSetuped to true
    /// </summary>
    IEnumerator SetFrinedsItems(List<FacebookFriend> friends)
    {
        // Building starts after the items that already exist, so a resumed or repeated call adds
        // only the missing friends.
        int index = fbItems.Count;
        for (int i = index; i < friends.Count; i++)
        {
            GameObject newItem = (GameObject)Instantiate(friendItem);
            newItem.name = "" + index++;
            newItem.transform.parent = listContent;
            newItem.transform.localScale = Vector3.one;
            newItem.GetComponent<FBFriendItem>().Init(friends[i].name, friends[i].profilePictureLink, friends[i].id, friends[i].installed);
            fbItems.Add(newItem.GetComponent<FBFriendItem>());
            newItem.SetActive(true);
            // The coroutine yields a frame after every fifth item to spread instantiation across
            // frames.
            if (i % 5 == 0)
            {
                yield return 0;
            }
        }
        isPackSetuped = true;
    }

    public void OnClose()
    {
        HideView();
    }

    public void OnSearchFriend()
    {
        if (onSerachFriendEvent != null)
        {
            onSerachFriendEvent(searchFriendInput.text);
        }
    }
}
