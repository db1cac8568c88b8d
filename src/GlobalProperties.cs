using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Match settings and shared values read and set across the game. The flags start false; the
/// screens that start a match set them.
/// </summary>
public static class GlobalProperties {

	// Match flags
	public static bool isMultiplayer;
	public static bool isFakeMultiplayer;
	public static bool isOnePlayerAI;
	public static bool isResumingGame;
	public static bool isBoardOnly;
	public static bool isTowerMode;
	public static bool wantToGenerateChest;

	public static int totalPlayers;
	/// <summary>
	/// Stairs of the tower; ResetGame and MultiPlayerManager set 50.
	/// </summary>
	public static int totalGameplayStair = 50;
	/// <summary>
	/// Seconds a power waits on its banner before it takes effect: the banner's time on screen
	/// (PanelChestPower: in, a 5 s hold that ends with the HUD badge, out), so the badge comes first.
	/// </summary>
	public static float powerDisplayTime = 6.5f;

	public static System.Random random = new System.Random();

	/// <summary>
	/// The saved match: built by GamePlayView, saved under PlayerGameDataKey and read back on resume.
	/// </summary>
	public static GameStateConfig resumingGameState;
	public static List<LocalPlayerConfig> localPlayers;

	// PlayerPrefs keys
	public const string PlayerGameDataKey = "PlayerGameDataKey";
	public const string RateUsPrefKey = "RateUsPrefKey";
	public const string LastRateUsPrefKey = "LastRateUsPrefKey";

	/// <summary>
	/// The game's own store page.
	/// </summary>
	public static string androidAppLink = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;

	// Analytics categories
	public const string analyticsMainMenuCategory = "Main Menu";
	public const string analyticsPracticeCategory = "Practice";
	public const string analyticsGameCompleteCategory = "Game Complete";
}
