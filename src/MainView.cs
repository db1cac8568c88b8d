/*
 * Main-menu handlers for the play, settings, upgrades and info buttons on a singleton view.
 */
using UnityEngine;

public class MainView : Singleton<MainView>
{

    public void OnPlay()
    {
        
    }

    public void OnSettings()
    {
        
    }

    public void OnUpgrades()
    {
        
    }

    public void OnInfo()
    {
       
    }

}
