/// <summary>
/// The mini games; the profile counts the free plays of each. RewardChest picks one by number,
/// so the values run from 0 without gaps.
/// </summary>
public enum MiniGamesType
{
    LadderRace,
    SnakeEscape,
    DiceDuel
}
