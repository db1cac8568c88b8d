/// <summary>
/// What a reward chest may hold. Each value is the chance in percent that the chest holds it
/// (RewardChest rolls 0..99 against it); a chest that rolls nothing holds coins.
/// </summary>
public enum TypeOfReward
{
    MiniGames = 20,
    MagicChest = 30,
    Gems = 40,
    Coins = 80
}
