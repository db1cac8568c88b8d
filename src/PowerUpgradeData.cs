using System.Collections.Generic;

/// <summary>
/// The remote config's price list of one power (remote config "powerUpgrades"): the wins that
/// unlock it, the coins to unlock it, and the gems of each upgrade level. upgradeGems[i] is the
/// cost of level i, so it holds one entry per PowerUpgrade of the power, level 0 costing 0.
/// </summary>
[System.Serializable]
public class PowerUpgradeData
{
    public int id;
    public string powerName;
    public PowerType powerType;
    public int unlockCoins;
    public int levelUnlcoked;
    public List<int> upgradeGems = new List<int>();
}
