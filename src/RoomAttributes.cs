/// <summary>
/// One bet room of the online quick match (remote config "rooms"): the entry fee taken when the
/// match starts, and the coins, gems, XP and trophies a win or a loss brings. DataManager keeps the
/// list; BetCardItem shows one card per room, in list order.
/// </summary>
[System.Serializable]
public class RoomAttributes
{
    public int id;
    public string roomName;
    public string roomType;
    public int entryFee;
    /// <summary>Coins a win in this room pays.</summary>
    public int winAmount;
    public int winMinimumGems;
    public int winMaximumGems;
    public int winMinXP;
    public int winMaxXP;
    public int lostMinXP;
    public int lostMaxXP;
    public int winMinTrophy;
    public int winMaxTrophy;
    public int lostMinTrophy;
    public int lostMaxTrophy;
    public int watchAdMinGems;
    public int watchAdMaxGems;
    public int watchAdMinCoins;
    public int watchAdMaxCoins;
}
