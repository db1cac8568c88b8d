/*
 * Unity component that holds references to the game's UI panels along with a few player-selection
 * flags. On Start it writes the stored volumes back and zeroes fxSpeed, and it passes timer
 * activation on to the in-game timer panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{

    internal bool isMultiplayerSelected;

    internal int playerCount;

    internal bool isOnePlayerAI;
    public bool isFacebookSelected;

    public AlphaView alphaView;
    public MainView mainView;
    public SettingsView settings;
    public GameSelectionView gameSelection;
    public PopUp popUps;
    public PrivateRoomView privateRoom;
    public InGame inGameView;
    public MultiPlayerOptions multiPlayerOptions;
    public InGameTimer inGameTimer;
    public NetworkPanel nwPanel;
    public UserName userNamePanel;
    public ScoreEffectsVisualizations scoreEffect;
    public CharacterSelection characterSelectionPanel;
    public DiceSelection diceSelectionPanel;
    public PauseScreen pausePanel;

    internal GameObject[] players;

    void Awake()
    {
        // Awake runs before any Start, so the AI flag is already false when other scripts read it.
        isOnePlayerAI = false;

    }

    // Use this for initialization
    void Start()
    {
        // Each volume is assigned its own current value, so the stored numbers stay the same.
        DataManager.Instance.musicVolume = DataManager.Instance.musicVolume;
        DataManager.Instance.sfxVolume = DataManager.Instance.sfxVolume;
        DataManager.Instance.fxSpeed = 0f;
    }

    /// <summary>
    /// Passes the call to the timer panel, so inGameTimer has to be set before this is called.
    /// </summary>
    public void activeTimer()
    {
        inGameTimer.activeTimer();
    }
}
