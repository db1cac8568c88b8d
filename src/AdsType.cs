/// <summary>
/// The kinds of ad whose reward the remote config sets (AdsProperties.adType).
/// </summary>
public enum AdsType
{
    Video,
    Interstitial
}
