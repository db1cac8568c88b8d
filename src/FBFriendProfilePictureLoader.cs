using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class FBFriendProfilePictureLoader : BaseView
{
    public FBFriendItem item;

    /// <summary>
    /// The download starts only when the item is enabled, and only once per item after it succeeds.
    /// </summary>
    void OnEnable()
    {
        if (!item.isProfilePictureLoaded)
        {
            StartCoroutine(LoadProfilePicture(item.profilePictureLink));
        }
    }

    public IEnumerator LoadProfilePicture(string link)
    {
        WWW w = new WWW(link);
        yield return w;
        if (w.error == null && w.texture != null)
        {
            if (item.friendProfile_Image != null)
            {
                item.friendProfile_Image.overrideSprite = Sprite.Create(w.texture, new Rect(0, 0, w.texture.width, w.texture.height), new Vector2(0.5f, 0.5f));
                item.isProfilePictureLoaded = true;
            }
        }
        else
        {
            Debug.Log("Error Loading Texture");
        }
    }
}
