/// <summary>
/// What watching one kind of ad pays (remote config "ads"); the video listeners pay the coins of
/// the Video entry.
/// </summary>
[System.Serializable]
public class AdsProperties
{
    public int id;
    public AdsType adType;
    public int gems;
    public int coins;
}
