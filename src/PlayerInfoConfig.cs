/// <summary>
/// One player of a saved match: name, character index and stair. Public fields and a
/// parameterless constructor, so it round-trips through JSON.
/// </summary>
[System.Serializable]
public class PlayerInfoConfig {
	public string playerName;
	public int characterReferenceIndex;
	public int currentStairPosition;

	public PlayerInfoConfig() { }

	public PlayerInfoConfig(string playerName, int characterReferenceIndex, int currentStairPosition) {
		this.playerName = playerName;
		this.characterReferenceIndex = characterReferenceIndex;
		this.currentStairPosition = currentStairPosition;
	}
}
