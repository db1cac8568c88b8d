using System.Collections.Generic;

/// <summary>
/// A saved match, written to PlayerPrefs with JsonFx by GamePlayView and read back on resume: the
/// players, whose turn it is, whether the second player is the AI, the board layout and the chest
/// powers' state.
/// </summary>
[System.Serializable]
public class GameStateConfig {
	public List<PlayerInfoConfig> players;
	public int currentPlayerTurn;
	public bool isAi;
	public int resumeGameBoardIndex;
	public ChestPowersDataTemplate chestTemplate;
}
