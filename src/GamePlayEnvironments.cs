/// <summary>
/// The gameplay environment chosen for a match (GameManager.currentSelectedEnvironmnt). No file
/// names a value.
/// </summary>
public enum GamePlayEnvironments {
}
