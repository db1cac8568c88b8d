/// <summary>
/// The prizes of the wheel of fortune. Each wheel slot (Reward.contentType) reads its amount,
/// rarity and text from the remote config entry of its type.
/// </summary>
public enum WheelOfFortuneContentTypes
{
    SmallCoins,
    SmallGems,
    FreeSpin,
    MediumCoins,
    CoinMultiplier,
    GemMultiplier,
    BigGems,
    CoinsJackpot
}
