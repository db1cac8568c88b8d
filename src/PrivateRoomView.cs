/*
 * Fills a friend list for a private room. A download coroutine fetches an image, clones the friend
 * template under templateParent and puts the texture on the clone. The invite handler reads the
 * name and ID labels from the row that was clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Logic for Private Room View
/// </summary>
public class PrivateRoomView : Singleton<PrivateRoomView>
{
    public Transform templateParent;
    public GameObject friendListTemplate;
    List<GameObject> friendListClone;
    void OnEnable()
    {
        GetList();
    }

    public void OnBack()
    {
    }

    public void GetList()
    {
      
    }

    public void GenerateTemplate()
    {}

    public void OnInviteFriend()
    {
        // UIButton.current is set only while NGUI dispatches a click, so this must run as a button
        // callback; the button's parent is the row.
        Transform g = UIButton.current.transform.parent;
        string name = g.FindChild("Label - Name").GetComponent<UILabel>().text;
        string FBID = g.FindChild("Label - FBID").GetComponent<UILabel>().text;
    }
    public void Tmp()
    {
        StartCoroutine("LoadImage", "https://images.example/friend_photo.jpg");
    }
    IEnumerator LoadImage(string URL)
    {
        WWW loader = new WWW(URL);
        yield return loader;

        // Runs only after the download has finished.
        Texture2D texture = loader.texture;
        GameObject clone =  (GameObject) Instantiate(friendListTemplate, templateParent.position, Quaternion.identity);
        clone.transform.parent = templateParent;
        clone.transform.FindChild("Sprite - ImageFriend").GetComponent<UITexture>().mainTexture = texture;
    }



}
