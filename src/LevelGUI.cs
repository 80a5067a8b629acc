/*
 * Keeps one end-of-round UI panel alive, refreshes the lives and shields texts every frame, and
 * handles the round-end buttons. Both menu handlers keep the higher score. They then write
 * progress for the current game mode to PlayerPrefs under keys built from the mode's name, and
 * return to the main menu with no mode set. One handler pays a bonus and resets the saved
 * progress. The other saves the current progress with the round already advanced. The continue
 * handler either reloads the first scene after round 20 or starts the next part.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelGUI : MonoBehaviour {
    private static LevelGUI _instance = null;
    /// <summary>
    /// Finds the first LevelGUI in the scene on first access and caches it.
    /// </summary>
    public static LevelGUI Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<LevelGUI>();
            }

            return _instance;
        }
    }

    public Text txtGameTime;
    public Text txtSwapTime;

    // Game UI Scores
    public Text txtScore;
    public Text txtFinalScore;
    public Text txtBonus;
    public Text txtBonusScore;
    public Text txtPoints;
    public Text txtRound;
    public Text txtNumberHearts;
    public Text txtNumberShields;

    // Round Ended Buttons
    public Button rewardBtn;

    private void Awake()
    {
        // The first instance to wake claims the slot, and any later duplicate destroys its own
        // game object.
        if (_instance == null) {
            _instance = this;
        }
        else if (_instance != this) {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Update Hearts
        txtNumberHearts.text = FindObjectOfType<GameManager>().pi.NumberLives.ToString();
        // Both texts refresh every frame, so they show changes to lives and shields at once.
        txtNumberShields.text = FindObjectOfType<GameManager>().pi.NumberShields.ToString();
    }

    // Award extra 1,000 points and reset saved progress
    public void MainMenuWR_OnClick()
    {
        // Points lost are given back on top of the bonus; for example, 200 lost adds 1,200.
        GameManager.Instance.pi.AddScore(1000 + GameManager.Instance.pi.PointsLost);

        // The high score is updated before the saved progress is reset.
        if (GameManager.Instance.pi.ReturnScore() > GameManager.Instance.pi.ReturnHighestScore()) {
            GameManager.Instance.pi.ReplaceScore();
        }

        // Each key joins the mode's enum name with a suffix, so each mode has its own save slot.
        string keyPoints = Enumerations.gameMode + "_Points";
        string keyRound = Enumerations.gameMode + "_Round";
        string keyPart = Enumerations.gameMode + "_Part";
        string keyHearts = Enumerations.gameMode + "_Hearts";
        string keyShields = Enumerations.gameMode + "_Shields";

        // The saved progress goes back to a fresh start: round 1, part 0, 10 hearts, no shields.
        PlayerPrefs.SetInt(keyPoints, 0);
        PlayerPrefs.SetInt(keyRound, 1);
        PlayerPrefs.SetInt(keyPart, 0);
        PlayerPrefs.SetInt(keyHearts, 10);
        PlayerPrefs.SetInt(keyShields, 0);

        Enumerations.gameState = Enumerations.e_GameState.MAINMENU;
        // The mode is cleared only after the keys are built, since the keys depend on it.
        Enumerations.gameMode = Enumerations.e_GameMode.NONE;
    }

    // Display Main Menu
    public void MainMenu_OnClick()
    {
        if (GameManager.Instance.pi.ReturnScore() > GameManager.Instance.pi.ReturnHighestScore()) {
            GameManager.Instance.pi.ReplaceScore();
        }

        string keyPoints = Enumerations.gameMode + "_Points";
        string keyRound = Enumerations.gameMode + "_Round";
        string keyPart = Enumerations.gameMode + "_Part";
        string keyHearts = Enumerations.gameMode + "_Hearts";
        string keyShields = Enumerations.gameMode + "_Shields";

        // The round is advanced before saving, so resuming starts at the next round.
        GameManager.Instance.CurrentRound++;
        PlayerPrefs.SetInt(keyPoints, GameManager.Instance.pi.ReturnScore());
        PlayerPrefs.SetInt(keyRound, GameManager.Instance.CurrentRound);
        PlayerPrefs.SetInt(keyPart, GameManager.Instance.gm.CurrentPart);
        PlayerPrefs.SetInt(keyHearts, GameManager.Instance.pi.NumberLives);
        PlayerPrefs.SetInt(keyShields, GameManager.Instance.pi.NumberShields);


        Enumerations.gameState = Enumerations.e_GameState.MAINMENU;
        Enumerations.gameMode = Enumerations.e_GameMode.NONE;
    }

    public void ContinueLevel_OnClick()
    {
        // After round 20, scene index 0 reloads. Otherwise the round advances and a new part
        // starts in the START viewing state.
        if (GameManager.Instance.CurrentRound > 20) {
            SceneManager.LoadScene(0);
        }
        else {
            GameManager.Instance.CurrentRound++;
            Enumerations.gameState = Enumerations.e_GameState.START;
            GameManager.Instance.NewPart();
        }
    }
}
