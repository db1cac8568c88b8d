/*
 * Holds six string constants, each equal to its own name, so callers can share one spelling of
 * each string.
 */
namespace com.AchievementSystem
{
    public class AchievementConstant
    {
        public const string DiceThrow = "DiceThrow";
        public const string ClimbStairs = "ClimbStairs";
        public const string ClimbLadder = "ClimbLadder";
        public const string EatSnake = "EatSnake";
        public const string TakeChest = "TakeChest";
        public const string Coin = "Coin";
    }
}
