/// <summary>
/// What a wheel or gift prize gives: coins or gems by number, or a double-coins game, a
/// double-gems game or a free spin.
/// </summary>
public enum RewardType
{
    Coins,
    Gems,
    CoinMultiplier,
    GemMultiplier,
    FreeSpin
}
