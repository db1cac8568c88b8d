/*
 * A row in the friend list, showing the friend's name, picture and online-status dot, plus either
 * a challenge or an invite button. Init fills it. While enabled, the row recolors its dot when a
 * chat status change names its friend ID. It also shows or hides itself when the search event
 * fires. The search subscription survives disable and is removed only on destroy, so a hidden row
 * can be shown again by a later search.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FBFriendItem : BaseView
{
    public Text friendName_Text;
    public Image friendProfile_Image;
    public ScrollRect scrollRect;
    public string friendID;
    public string profilePictureLink = string.Empty;
    public bool isProfilePictureLoaded;
    public Image onlineStatus;
    public GameObject content;
    public GameObject challengeButton;
    public GameObject inviteButton;

    void Start()
    {
    }

    void OnEnable()
    {
        SetOnlineStatus();
        ChatApiManager.onUserChatStatusChange += ChatApiManager_onUserChatStatusChange;
        // Removing before adding stops the handler from stacking when the row is enabled again,
        // because OnDisable leaves this subscription in place.
        FacebookFriendsView.onSerachFriendEvent -= FacebookFriendsView_onSerachFriendEvent;
        FacebookFriendsView.onSerachFriendEvent += FacebookFriendsView_onSerachFriendEvent;
    }

    void FacebookFriendsView_onSerachFriendEvent(string text)
    {
        // The match ignores case, and an empty search text matches every name, so clearing the
        // search shows all rows.
        this.gameObject.SetActive(friendName_Text.text.ToLower().Contains(text.ToLower()));
    }

    void ChatApiManager_onUserChatStatusChange(string userID, UserChatStatus status)
    {
        if (userID.Equals(friendID))
        {
            SetOnlineStatus();
        }
    }

    void OnDisable()
    {
        ChatApiManager.onUserChatStatusChange -= ChatApiManager_onUserChatStatusChange;
    }

    void OnDestroy()
    {
        FacebookFriendsView.onSerachFriendEvent -= FacebookFriendsView_onSerachFriendEvent;
    }

    void Update()
    {
    }
    public void SetContentVisibility()
    {
    }

    public void Init(string name, string profilePictureLink, string fbID, bool isInstalledUser = false)
    {
        friendName_Text.text = name;
        this.profilePictureLink = profilePictureLink;
        friendID = fbID;
        SetOnlineStatus();
        // Installed users get the challenge button and everyone else gets the invite button.
        challengeButton.SetActive(isInstalledUser);
        inviteButton.SetActive(!isInstalledUser);
    }

    public void SetOnlineStatus()
    {
        // The dot is green when the chat manager reports the friend online and red otherwise.
        onlineStatus.color = ChatApiManager.Instance.IsFriendChatStatusOnline(friendID) ? Color.green : Color.red;
    }

    /// <summary>
    /// If the download fails, the texture is null and only a log line is written.
    /// isProfilePictureLoaded is set only when an image component exists to take the sprite.
    /// </summary>
    public IEnumerator LoadProfilePicture(string link)
    {
        WWW w = new WWW(link);
        yield return w;
        Texture2D tex = w.error == null ? w.texture : null;
        if (tex != null)
        {
            if (friendProfile_Image != null)
            {
                friendProfile_Image.overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                isProfilePictureLoaded = true;
            }

        }
        else
        {
            Debug.Log("Error Loading Texture");
        }
    }

    public void OnChallange()
    {
        Debug.Log("Challenge :" + friendName_Text.text);
    }

    public void OnInviteFriend()
    {
        Debug.Log("Invite : " + friendName_Text.text);
        FacebookManager.instance.CallAppRequestAsFriendSelector();
    }
}
