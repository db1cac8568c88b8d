/// <summary>
/// Where a match is: in the menus (GameManager's starting value), waiting for a throw, or running.
/// </summary>
public enum GameStatus {
	UIMode,
	DiceMode,
	Running
}
