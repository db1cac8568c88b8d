/// <summary>
/// What a level-up hands out (PanelLevelUp): coins and wheel-of-fortune spins.
/// </summary>
public enum LevelUpRewardTypes {
	Coins,
	WOF
}
