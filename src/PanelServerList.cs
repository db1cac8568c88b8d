/*
 * Lists local games found while the panel is shown. Enabling it clears earlier entries, turns
 * Wi-Fi on if needed and starts a hotspot scan. Until it is disabled, each onServerFound event
 * adds a list item keyed by the server's name.
 */
using UnityEngine;
using TAG.LocalNetwork.Peer2Peer;
using System.Collections.Generic;

public class PanelServerList : MonoBehaviour
{
    public RectTransform serverListParent;
    public GameObject serverListItem;
    private Dictionary<string,ServerItem> serverItem;

    private void OnEnable()
    {
        // SearchForGames runs ClearItems, which creates the dictionary that
        // NetworkManager_onServerFound depends on.
        SearchForGames();
        NetworkManager.onServerFound += NetworkManager_onServerFound;
    }


    private void OnDisable()
    {
        NetworkManager.onServerFound -= NetworkManager_onServerFound;
    }
    public void SearchForGames()
    {
        ClearItems();
        if (!WifiController.Instance.IsWifiOn())
        {
            // check if wifi is turned off then enable
            WifiController.Instance.EnableWifi();
        }
        WifiController.Instance.ScanWifiHotSpot();
       
    }

    private void ClearItems()
    {
        if (serverItem==null)
        {
            // The dictionary is created lazily on first clear, so the found-server handler only
            // works after OnEnable has run.
            serverItem=new Dictionary<string, ServerItem>();
        }
        foreach (ServerItem item in serverItem.Values)
        {
           Destroy(item.gameObject);
        }
        serverItem.Clear();
    }

    void NetworkManager_onServerFound (Server server)
    {
        Debug.Log("server found : "+server.name);
        GameObject item = Instantiate(serverListItem) as GameObject;
        item.SetActive(true);
        item.transform.SetParent(serverListParent);
        // SetParent keeps world position and scale, so the local scale is reset afterwards to
        // display the item at its prefab size.
        item.transform.localScale = Vector3.one;
        ServerItem serveritem=item.GetComponent<ServerItem>();
        // A second server with the same name makes Add throw ArgumentException after the item
        // object has already been created.
        serverItem.Add(server.name, serveritem);
    }
}
