/// <summary>
/// A local player of a resumed match: name, chosen character and seat, rebuilt by
/// MainScreenUIManager.OnResumeGame and read by PlayerNameScreen.
/// </summary>
[System.Serializable]
public class LocalPlayerConfig {
	public string name;
	public int selectedPlayerIndex;
	public int playerIndex;
}
