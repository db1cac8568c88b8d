/// <summary>
/// The remote config of one wheel prize (remote config "wheelOfFortune"). xAmount is the number of
/// coins or gems, -1 for a prize without an amount; rarityPercentage holds the RarityLevel number
/// that SpinWheel casts it to.
/// </summary>
[System.Serializable]
public class WheelOfFortuneProperties
{
    public int id;
    public WheelOfFortuneContentTypes type;
    public int xAmount;
    public int rarityPercentage;
    public string desc;
}
