/// <summary>
/// How rare a wheel prize is; SpinWheel rolls Easy 69%, Medium 29%, Hard 1% and Jackpot 1%.
/// The numbers are those of WheelOfFortuneProperties.rarityPercentage.
/// </summary>
public enum RarityLevel
{
    Easy = 0,
    Medium = 1,
    Hard = 2,
    Jackpot = 3
}
