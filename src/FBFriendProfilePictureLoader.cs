/*
 * Each time this component is enabled, it loads the profile picture for the attached FBFriendItem,
 * unless one is already loaded. It downloads the item's profilePictureLink and places the result
 * on the item's image as a centered override sprite.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class FBFriendProfilePictureLoader : BaseView
{
    public FBFriendItem item;

    void OnEnable()
    {
        // The loaded flag lives on the item, so a success from either loader stops further
        // downloads.
        if (!item.isProfilePictureLoaded)
        {
            StartCoroutine(LoadProfilePicture(item.profilePictureLink));
        }
    }

    public IEnumerator LoadProfilePicture(string link)
    {
        WWW w = new WWW(link);
        yield return w;
        Texture2D tex = w.error == null ? w.texture : null;
        if (tex != null)
        {
            if (item.friendProfile_Image != null)
            {
                item.friendProfile_Image.overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                item.isProfilePictureLoaded = true;
            }
        }
        else
        {
            Debug.Log("Error Loading Texture");
        }
    }
}
