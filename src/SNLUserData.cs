/*
 * Keeps the player's saved profile in one serializable object: audio settings, coins, gems, XP,
 * trophies, mini-game counters, power upgrade states and lifetime statistics. Every setter writes
 * its value and then calls SaveUserData, which runs the saveHelper callback if one has been set.
 * The actual storage is done by that callback, not by this class. Volume and speed setters also
 * push their value at once into AudioController categories or Time.timeScale. Power operations
 * look up the one PowerUpgradesState whose powerType matches the requested type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class SNLUserData
{
	//control our volume

	public float musicVolume;
	/// <summary>
	/// Added to 1 to form Time.timeScale, so 0 means normal speed and 0.5 gives a time scale of
	/// 1.5.
	/// </summary>
	public float fxVolume;
	public float fxSpeed;

	public SNLPlayerInfo playerConfig;

	public PlayerStatistics playerStatistics;
	public SNLInGameStatistics inGameStates;
	public List<PowerUpgradesState> powerState;

	/// <summary>
	/// Run by SaveUserData, and null until the save-action constructor or SetSaverAction supplies
	/// one. While it is null, every setter's save is silently skipped.
	/// </summary>
	System.Action saveHelper;
	/// <summary>
	/// Returned by GetUserPrefsKey; this class never reads or writes prefs with it itself.
	/// </summary>
	string userPrefsKey = "SNL-USER-PREFS";

	/// <summary>
	/// Builds empty sub-objects and an empty power list, with no save callback. Volumes and speed
	/// stay at zero, and no audio category or time scale is touched.
	/// </summary>
	public SNLUserData()
	{

		playerConfig = new SNLPlayerInfo ();
	
		playerStatistics = new PlayerStatistics ();
		inGameStates = new SNLInGameStatistics ();
		powerState = new List<PowerUpgradesState> ();
	}

	/// <summary>
	/// If data is non-null, its fields are copied by reference, so the new object shares
	/// playerConfig, the statistics objects and powerState with data, and powerUpgrades is ignored.
	/// If data is null, defaults are seeded as in the save-action constructor. No callback is set
	/// in either case, so nothing is saved until SetSaverAction is called.
	/// </summary>
	public SNLUserData(SNLUserData data, List<Power> powerUpgrades)
	{
		playerConfig = new SNLPlayerInfo ();

		playerStatistics = new PlayerStatistics ();
		inGameStates = new SNLInGameStatistics ();

		if (data != null) {
			musicVolume = data.musicVolume;
			fxVolume = data.fxVolume;
			fxSpeed = data.fxSpeed;
			playerConfig = data.playerConfig;
			playerStatistics = data.playerStatistics;
			inGameStates = data.inGameStates;
			powerState = data.powerState;
		} else {
			InitializePowerEmptyList (powerUpgrades);
			playerConfig.miniGamesState = new Dictionary<MiniGamesType, int>();
			foreach (MiniGamesType val in System.Enum.GetValues(typeof(MiniGamesType))) {
				playerConfig.miniGamesState.Add (val, 1);
			}
			// Besides storing the defaults, these calls set the audio categories to full volume
			// and Time.timeScale to 1, so AudioController.Instance must already exist.
			SetMusicVolume (1f);
			SetFxVolume (1f);
			SetFXSpeed (0.0f);
			// Starting balance of 1000 coins and 25 gems, the same values as the field
			// initializers in SNLPlayerInfo.
			playerConfig.userCoins = 1000;
			playerConfig.userGems = 25;
			playerConfig.userXP = 0;
			playerConfig.userTrophies = 0;
			playerConfig.name = "Guest";
			playerConfig.selectedCharacterIndex = 0;
			playerConfig.coinsDoubleInNextGame = 0;
			playerConfig.gemsDoubleInNextGame = 0;
			playerConfig.freeSpins = 0;
		}
	}

	/// <summary>
	/// Always builds a fresh default profile. saveHelper is assigned only after the Set calls, so
	/// those calls do not save one by one. The final saveAction() call then persists the finished
	/// defaults once. A null saveAction throws at that call.
	/// </summary>
	public SNLUserData(System.Action saveAction, List<Power> powerUpgrades)
	{
		playerConfig = new SNLPlayerInfo ();

		playerStatistics = new PlayerStatistics ();
		inGameStates = new SNLInGameStatistics ();
		InitializePowerEmptyList (powerUpgrades);
		playerConfig.miniGamesState = new Dictionary<MiniGamesType, int>();
		foreach (MiniGamesType val in System.Enum.GetValues(typeof(MiniGamesType))) {
			playerConfig.miniGamesState.Add (val, 1);
		}
		SetMusicVolume (1f);
		SetFxVolume (1f);
		SetFXSpeed (0.0f);
		playerConfig.userCoins = 1000;
		playerConfig.userGems = 25;
		playerConfig.userXP = 0;
		playerConfig.userTrophies = 0;
		playerConfig.name = "Guest";
		playerConfig.selectedCharacterIndex = 0;
		playerConfig.coinsDoubleInNextGame = 0;
		playerConfig.gemsDoubleInNextGame = 0;
		playerConfig.freeSpins = 0;
		saveHelper = saveAction;
		saveAction ();
	}

	public void SetMusicVolume(float volume)
	{
		this.musicVolume = volume;
		// Applied to the "Music" category immediately, before saving, so the change is heard
		// without a reload.
		AudioController.Instance._GetCategory ("Music").Volume = volume;
		SaveUserData ();
	}

	public float GetMusicVolume()
	{
		return this.musicVolume;
	}

	/// <summary>
	/// One fx volume drives six categories together (SFX, Snake, Ladder, Door, Character and UI),
	/// while music is controlled separately.
	/// </summary>
	public void SetFxVolume(float volume)
	{
		this.fxVolume = volume;

		AudioController.Instance._GetCategory ("SFX").Volume = volume;
		AudioController.Instance._GetCategory ("Snake").Volume = volume;
		AudioController.Instance._GetCategory ("Ladder").Volume = volume;
		AudioController.Instance._GetCategory ("Door").Volume = volume;
		AudioController.Instance._GetCategory ("Character").Volume = volume;
		AudioController.Instance._GetCategory ("UI").Volume = volume;
		SaveUserData ();
	}

	public float GetFxVolume()
	{
		return this.fxVolume;
	}

	public void SetUserID(string userId){
		playerConfig.userID = userId;
		SaveUserData();
	}
	public string GetUserID(){
		return playerConfig.userID;
	}

	public void SetLoginType(UserLoginType loginType){
		playerConfig.loginType = loginType;
		SaveUserData ();
	}
	public UserLoginType GetLoginType(){
		return playerConfig.loginType;
	}

	/// <summary>
	/// speed is an offset over normal time. For example, 0 gives a time scale of 1, 1 gives 2, and
	/// -1 gives 0. Time.timeScale is global, so this changes every time-scaled part of the game,
	/// not only effects.
	/// </summary>
	public void SetFXSpeed(float speed)
	{
		this.fxSpeed = speed;
		Time.timeScale = 1 + speed;
		SaveUserData ();
	}

	public float GetFXSpeed()
	{
		return this.fxSpeed;
	}

	/// <summary>
	/// amount may be negative to spend coins. No lower bound is kept here, unlike for trophies.
	/// </summary>
	public void AddUserCoins(double amount)
	{
		playerConfig.userCoins += amount;
		SaveUserData();
	}

	public void SetUserCoins(double coins)
	{
		playerConfig.userCoins = coins;
		SaveUserData();
	}

	public double GetUserCoins()
	{
		return playerConfig.userCoins;
	}

	public void AddUserXP(double amount)
	{
		playerConfig.userXP += amount;
		SaveUserData();
	}

	public void SetUserXP(double xp)
	{
		playerConfig.userXP = xp;
		SaveUserData();
	}

	public double GetUserXP()
	{
		return playerConfig.userXP;
	}

	/// <summary>
	/// Counter of pending double-coin rewards: Add increments it and Set overwrites it. The gems
	/// and free-spin counters below follow the same pattern.
	/// </summary>
	public void AddCoinsDoubleInNextGame(int amount)
	{
		playerConfig.coinsDoubleInNextGame += amount;
		SaveUserData();
	}

	public void SetCoinsDoubleInNextGame(int amt)
	{
		playerConfig.coinsDoubleInNextGame = amt;
		SaveUserData();
	}

	public int GetCoinsDoubleInNextGame()
	{
		return playerConfig.coinsDoubleInNextGame;
	}

	public void AddGemsDoubleInNextGame(int amount)
	{
		playerConfig.gemsDoubleInNextGame += amount;
		SaveUserData();
	}

	public void SetGemsDoubleInNextGame(int amt)
	{
		playerConfig.gemsDoubleInNextGame = amt;
		SaveUserData();
	}

	public int GetGemsDoubleInNextGame()
	{
		return playerConfig.gemsDoubleInNextGame;
	}

	public void AddFreeSpins(int amount)
	{
		playerConfig.freeSpins += amount;
		SaveUserData();
	}

	public void SetFreeSpins(int amt)
	{
		playerConfig.freeSpins = amt;
		SaveUserData();
	}

	public int GetFreeSpins()
	{
		return playerConfig.freeSpins;
	}

	public void AddUserGems(double amount)
	{
		playerConfig.userGems += amount;
		SaveUserData();
	}

	public void SetUserGems(double gems)
	{
		playerConfig.userGems = gems;
		SaveUserData();
	}

	public double GetUserGems()
	{
		return playerConfig.userGems;
	}

	/// <summary>
	/// Clamps at zero after adding, so 10 trophies plus -15 gives 0, not -5.
	/// </summary>
	public void AddUserTrophy(double amount)
	{
		playerConfig.userTrophies += amount;
		if (playerConfig.userTrophies < 0) {
			playerConfig.userTrophies = 0;
		}
		SaveUserData();
	}

	/// <summary>
	/// Negative input is stored as 0, the same floor AddUserTrophy keeps.
	/// </summary>
	public void SetUserTrophy(double trophies)
	{
		if (trophies < 0) {
			trophies = 0; 
		}
		playerConfig.userTrophies = trophies;
		SaveUserData();
	}

	public double GetUserTrophies()
	{
		return playerConfig.userTrophies;
	}

	/// <summary>
	/// Adds amount to the current value rather than replacing it, so a state of 1 with amount 2
	/// becomes 3. The dictionary indexer throws if the type has no key. SNLPlayerInfo's constructor
	/// seeds every MiniGamesType with 1.
	/// </summary>
	public void SetMiniGameState(MiniGamesType type, int amount)
	{
		playerConfig.miniGamesState [type] = playerConfig.miniGamesState [type] + amount;
		SaveUserData ();
	}

	/// <summary>
	/// Throws KeyNotFoundException if miniGamesState lacks the type.
	/// </summary>
	public int GetMiniGameState(MiniGamesType type)
	{
		return playerConfig.miniGamesState[type];
	}

	public void SetUserName(string name)
	{
		playerConfig.name = name;
		SaveUserData();
	}

	public string GetUserName()
	{
		return playerConfig.name;
	}

	public void SetProfilePicLink(string link)
	{
		playerConfig.profilePic = link;
		SaveUserData ();
	}

	public string GetProfilePicLink()
	{
		return playerConfig.profilePic;
	}

	public void SetSelectedPlayerIndex(int index)
	{
		playerConfig.selectedCharacterIndex = index;
		SaveUserData();
	}
	public int GetSelectedPlayerIndex()
	{
		return playerConfig.selectedCharacterIndex;
	}

	public string GetUserPrefsKey()
	{
		return userPrefsKey;
	}

	/// <summary>
	/// Needed after the default or copy constructor, which both leave saveHelper null.
	/// </summary>
	public void SetSaverAction(System.Action axn)
	{
		this.saveHelper = axn;
	}
	public void SaveUserData()
	{
		if (saveHelper != null) {
			saveHelper ();
		}
	}

	/// <summary>
	/// Creates one state per entry, copying its type and locked flag and starting upgradeLevel at
	/// 0. A null list throws when enumerated.
	/// </summary>
	void InitializePowerEmptyList(List<Power> powersUpgrades)
	{
		powerState = new List<PowerUpgradesState> ();
		foreach (Power itm in powersUpgrades) {
			PowerUpgradesState tmp = new PowerUpgradesState ();
			tmp.powerType = itm.type;
			tmp.isLocked = itm.locked;
			tmp.upgradeLevel = 0;
			powerState.Add (tmp);
		}
	}

	/// <summary>
	/// Single throws if no state, or more than one state, has this type. The same holds for the
	/// three power methods below, so powerState must hold exactly one entry per PowerType that is
	/// used.
	/// </summary>
	public void UnlockPower(PowerType type)
	{
		powerState.Single (item => item.powerType == type).UnlockPower ();
		SaveUserData ();
	}

	/// <summary>
	/// Raises the level by one with no cap, then saves.
	/// </summary>
	public void UpgradePowerState(PowerType type)
	{
		powerState.Single (item => item.powerType == type).UpgradePower ();
		SaveUserData ();
	}

	/// <summary>
	/// Read-only lookups like this one and GetPowerLockState do not save.
	/// </summary>
	public int GetPowerUpgradeLevel(PowerType type)
	{
		return powerState.Single (item => item.powerType == type).upgradeLevel;
	}

	public bool GetPowerLockState(PowerType type)
	{
		return powerState.Single (item => item.powerType == type).isLocked;
	}

	/// <summary>
	/// The statistics setters from here on overwrite the stored value rather than adding to it.
	/// </summary>
	public void SetTotalWin(double totalWin)
	{
		playerStatistics.totalWon = totalWin;
		SaveUserData ();
	}

	public double GetTotalWin()
	{
		return playerStatistics.totalWon;
	}

	public void SetTotalLost(double totalLost)
	{
		playerStatistics.totalLost = totalLost;
		SaveUserData ();
	}

	public double GetTotalLost()
	{
		return playerStatistics.totalLost;
	}

	public void SetCoinsEarned(double totalCoinsEarned)
	{
		playerStatistics.coinsEarned = totalCoinsEarned;
		SaveUserData ();
	}

	public double GetCoinsEarned()
	{
		return playerStatistics.coinsEarned;
	}

	public void SetGemsEarned(double totalGemsEarned)
	{
		playerStatistics.gemsEarned = totalGemsEarned;
		SaveUserData ();
	}

	public double GetGemsEarned()
	{
		return playerStatistics.gemsEarned;
	}

	/// <summary>
	/// Stores the input only when it is larger than the stored value, keeping the best streak. For
	/// example, a stored 5 with input 3 leaves 5 and skips the save.
	/// </summary>
	public void SetWinningSteak(int winningSteak)
	{
		if (playerStatistics.winningSteak < winningSteak) {
			playerStatistics.winningSteak = winningSteak;
			SaveUserData ();
		}
	}

	public int GetWinningSteak()
	{
		return playerStatistics.winningSteak;
	}

	/// <summary>
	/// Same keep-the-maximum rule as SetWinningSteak, applied to loosingSteak.
	/// </summary>
	public void SetLosingSteak(int losingSteak)
	{
		if (playerStatistics.loosingSteak < losingSteak) {
			playerStatistics.loosingSteak = losingSteak;
			SaveUserData ();
		}
	}

	public int GetLosingSteak()
	{
		return playerStatistics.loosingSteak;
	}

	/// <summary>
	/// Overwrites without comparing, unlike the streak setters, so any longest-game check must
	/// happen in the caller.
	/// </summary>
	public void SetLongestGame(int diceThrow)
	{
		playerStatistics.longestGame = diceThrow;
		SaveUserData ();
	}

	public int GetLongestGame()
	{
		return playerStatistics.longestGame;
	}

	/// <summary>
	/// Also overwrites without comparing. Because a new PlayerStatistics starts at 0, a "shortest"
	/// comparison in the caller must treat 0 as unset.
	/// </summary>
	public void SetShortestGame(int diceThrow)
	{
		playerStatistics.shortestGame = diceThrow;
		SaveUserData ();
	}

	public int GetShortestGame()
	{
		return playerStatistics.shortestGame;
	}

	public void SetMissionCompleted(int totalMissions)
	{
		playerStatistics.missionCompleted = totalMissions;
		SaveUserData ();
	}

	public int GetMissionCompleted()
	{
		return playerStatistics.missionCompleted;
	}

	public void SetHighestTrophy(int trophies)
	{
		playerStatistics.highestTrophies = trophies;
		SaveUserData ();
	}

	public int GetHighestTrophies()
	{
		return playerStatistics.highestTrophies;
	}

	/// <summary>
	/// Adds each counter of state onto the running totals instead of replacing them, so pass
	/// per-game amounts. For example, 10 stored turns plus a state with 4 turns gives 14. Passing
	/// the object returned by GetInGameStates would double every total.
	/// </summary>
	public void SetInGameStates(SNLInGameStatistics state)
	{
		inGameStates.total1Dice += state.total1Dice;
		inGameStates.total2Dice += state.total2Dice;
		inGameStates.total3Dice += state.total3Dice;
		inGameStates.total4Dice += state.total4Dice;
		inGameStates.total5Dice += state.total5Dice;
		inGameStates.total6Dice += state.total6Dice;
		inGameStates.totalLaddersClimbed += state.totalLaddersClimbed;
		inGameStates.totalMystryBoxOpened += state.totalMystryBoxOpened;
		inGameStates.totalSnakesBitten += state.totalSnakesBitten;
		inGameStates.totalStairsClimbedThroughLadders += state.totalStairsClimbedThroughLadders;
		inGameStates.totalStairsClimbViaWalk += state.totalStairsClimbViaWalk;
		inGameStates.totalStairsCrossThroughSnakes += state.totalStairsCrossThroughSnakes;
		inGameStates.totalTravelViaMystreyBox += state.totalTravelViaMystreyBox;
		inGameStates.totalTurnsDone += state.totalTurnsDone;
		SaveUserData ();
	}

	/// <summary>
	/// Returns the live object, not a copy, so changes made through it alter the stored totals
	/// without saving.
	/// </summary>
	public SNLInGameStatistics GetInGameStates()
	{
		return inGameStates;
	}

}

/// <summary>
/// Lifetime results, edited through SNLUserData. The two streak fields only grow there, while the
/// others are overwritten.
/// </summary>
public class PlayerStatistics
{
	public double totalWon;
	public double totalLost;
	public double coinsEarned;
	public int winningSteak;
	public int loosingSteak;
	public int longestGame;
	public int shortestGame;
	public double gemsEarned;
	public int missionCompleted;
	public int highestTrophies;

}
/// <summary>
/// Holds the player's identity, currencies, XP, trophies and per-game counters inside SNLUserData.
/// </summary>
[System.Serializable]
public class SNLPlayerInfo
{
	//player info
	public string userID;
	public UserLoginType loginType;
	public string name;
	public double userXP;
	public double userTrophies;
	public int coinsDoubleInNextGame;
	public int gemsDoubleInNextGame;
	public int freeSpins;
	public Dictionary<MiniGamesType, int> miniGamesState;
	public int selectedCharacterIndex;
	public double userCoins = 1000;
	public double userGems = 25;
	public string profilePic;

	/// <summary>
	/// Seeds miniGamesState with 1 for every MiniGamesType value and sets the login type to Guest.
	/// Coins and gems come from the field initializers.
	/// </summary>
	public SNLPlayerInfo()
	{
		this.miniGamesState = new Dictionary<MiniGamesType, int>();
		foreach (MiniGamesType val in System.Enum.GetValues(typeof(MiniGamesType))) {
			this.miniGamesState.Add (val, 1);
		}
		loginType = UserLoginType.Guest;
	}

}

/// <summary>
/// Cumulative per-player counters, merged by SNLUserData.SetInGameStates; every field starts at
/// zero.
/// </summary>
public class SNLInGameStatistics
{
	public double totalStairsClimbViaWalk;
	public double totalLaddersClimbed;
	public double totalStairsClimbedThroughLadders;
	public double totalSnakesBitten;
	public double totalStairsCrossThroughSnakes;
	public double totalMystryBoxOpened;
	public double totalTurnsDone;
	public double total1Dice;
	public double total2Dice;
	public double total3Dice;
	public double total4Dice;
	public double total5Dice;
	public double total6Dice;
	public double totalTravelViaMystreyBox;

}

/// <summary>
/// Lock flag and upgrade level for one PowerType, built by SNLUserData from the Power list.
/// </summary>
[System.Serializable]
public class PowerUpgradesState
{
	public PowerType powerType;
	public bool isLocked;
	public int upgradeLevel;

	/// <summary>
	/// Only clears the lock; calling it on an unlocked power changes nothing.
	/// </summary>
	public void UnlockPower()
	{
		isLocked = false;
	}

	/// <summary>
	/// Increments with no cap, so any maximum level must be enforced by the caller.
	/// </summary>
	public void UpgradePower()
	{
		this.upgradeLevel++;
	}
}
