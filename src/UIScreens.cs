/// <summary>
/// The menu screen on show (UIManager2.currentScreen). MainScreen comes first, so a new
/// UIManager2 starts on the main screen.
/// </summary>
public enum UIScreens {
	MainScreen,
	TotalPlayerScreen,
	SettingsScreen,
	CharacterSelectionScreen,
	PlayerScreen,
	GameplayScreen
}
