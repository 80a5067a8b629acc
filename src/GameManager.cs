/*
 * Keeps one game controller alive across scene loads and ties each scene load to the play state.
 * When a gameplay scene loads, it sets the mode and state in Enumerations, then either restores a
 * saved run from PlayerPrefs or starts a fresh one. It then calls NewPart, which has the
 * GridManager on the same object build the grid and sets the round clock. Other scripts reach the
 * GridManager, PlayerInformation and LevelGUI through Instance, and the round counter kept here
 * drives the time limit and the continue button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	public PlayerInformation pi;
	public GridManager gm;
	public LevelGUI levelUI;
	/// <summary>
	/// Indexed by currentLevel: 0 for easy, 1 for medium and 2 for hard, as set when each scene
	/// loads.
	/// </summary>
	public List<LevelInformation> levels;
	public bool isContinued;
	
	public Vector3 currentClickPos;
	/// <summary>
	/// Starting length of the current round's clock, in seconds; currentGameTime counts down from
	/// it.
	/// </summary>
	public float totalGameTime;
	public float currentGameTime;

	// GameManager instance.
	static GameManager _instance = null;

	//Level Variables
	int currentLevel;
	int currentRound;

	public float CurrentTime
	{
		get{ return currentGameTime; }
	}

	public int CurrentLevel
	{
		get { return currentLevel; }
		set { currentLevel = value; }
	}

	public int CurrentRound
	{
		get { return currentRound; }
		set { currentRound = value; }
	}

	/// <summary>
	/// Falls back to a scene search when read before any Awake has set the static reference.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			// If we don't already have a reference
			if (_instance == null)
			{
				// Find GameManager instance.
				_instance = FindObjectOfType<GameManager>();
			}

			// Provide a reference to the GameManager instance.
			return _instance;
		}
	}

	private void Awake()
	{
		// Only allow one GameManager.
		if(_instance == null)
		{
			// Set reference to self.
			_instance = this;
		}
		// Destory all future intances.
		else if(_instance != this)
		{
			// Destroy this invalid GameManager.
			Destroy(this.gameObject);
		}
		// Keep this object across scene loads.
		DontDestroyOnLoad(this.gameObject);
		
		// Both components are expected on the same GameObject as the surviving GameManager.
		gm = _instance.GetComponent<GridManager>();
		pi = _instance.GetComponent<PlayerInformation>();
		levelUI = LevelGUI.Instance;
		
		currentRound = 1;
		currentLevel = 0;
	}

	private void OnLevelWasLoaded(int level)
	{
		// The scene build index chooses the mode: 0 is the main menu, and 1 to 3 are easy, medium
		// and hard.
		switch (level)
		{
			case 0:
				Enumerations.gameMode = Enumerations.e_GameMode.NONE;	
				Enumerations.gameState = Enumerations.e_GameState.MAINMENU;
				isContinued = false;
				AdsController.Instance.ShowAd();
				break;
			case 1:
				Enumerations.gameMode = Enumerations.e_GameMode.EASY;
				Enumerations.gameState = Enumerations.e_GameState.START;
				if (Instance.isContinued)
				{
					// Enum names become key prefixes, so in easy mode the score is read from the
					// key EASY_Points; a missing key reads as 0.
					string points = Enumerations.gameMode + "_Points";
					string round = Enumerations.gameMode + "_Round";
					string part = Enumerations.gameMode + "_Part";
					string hearts = Enumerations.gameMode + "_Hearts";
					string shields = Enumerations.gameMode + "_Shields";
					// The score is zeroed before the saved value is added, so the restored total
					// replaces the current one rather than adding to it.
					pi.ZeroScore();
					Instance.pi.AddScore(PlayerPrefs.GetInt(points));
					Instance.currentRound = PlayerPrefs.GetInt(round);
					Instance.gm.CurrentPart = PlayerPrefs.GetInt(part);
					Instance.pi.NumberLives = PlayerPrefs.GetInt(hearts);
					Instance.pi.NumberShields = PlayerPrefs.GetInt(shields);
					currentLevel = 0;
				}
				else
				{
					currentLevel = 0;
					currentRound = 1;
					gm.CurrentPart = 0;
					pi.ZeroScore();
				}
				
				NewPart();
				levelUI = LevelGUI.Instance;
				break;
			case 2:
				Enumerations.gameMode = Enumerations.e_GameMode.MEDIUM;
				Enumerations.gameState = Enumerations.e_GameState.START;
				if (Instance.isContinued)
				{
					string points = Enumerations.gameMode + "_Points";
					string round = Enumerations.gameMode + "_Round";
					string part = Enumerations.gameMode + "_Part";
					string hearts = Enumerations.gameMode + "_Hearts";
					string shields = Enumerations.gameMode + "_Shields";
					pi.ZeroScore();
					Instance.pi.AddScore(PlayerPrefs.GetInt(points));
					Instance.currentRound = PlayerPrefs.GetInt(round);
					Instance.gm.CurrentPart = PlayerPrefs.GetInt(part);
					Instance.pi.NumberLives = PlayerPrefs.GetInt(hearts);
					Instance.pi.NumberShields = PlayerPrefs.GetInt(shields);
					currentLevel = 1;
				}
				else
				{
					currentLevel = 1;
					currentRound = 1;
					gm.CurrentPart = 0;
					pi.ZeroScore();
				}
				
				NewPart();
				levelUI = LevelGUI.Instance;
				break;
			case 3:
				Enumerations.gameMode = Enumerations.e_GameMode.HARD;
				Enumerations.gameState = Enumerations.e_GameState.START;
				if (Instance.isContinued)
				{
					string points = Enumerations.gameMode + "_Points";
					string round = Enumerations.gameMode + "_Round";
					string part = Enumerations.gameMode + "_Part";
					string hearts = Enumerations.gameMode + "_Hearts";
					string shields = Enumerations.gameMode + "_Shields";
					pi.ZeroScore();
					Instance.pi.AddScore(PlayerPrefs.GetInt(points));
					Instance.currentRound = PlayerPrefs.GetInt(round);
					Instance.gm.CurrentPart = PlayerPrefs.GetInt(part);
					Instance.pi.NumberLives = PlayerPrefs.GetInt(hearts);
					Instance.pi.NumberShields = PlayerPrefs.GetInt(shields);
					currentLevel = 2;
				}
				else
				{
					currentLevel = 2;
					currentRound = 1;
					gm.CurrentPart = 0;
					pi.ZeroScore();
				}

				NewPart();
				levelUI = LevelGUI.Instance;
				break;
		}
	}

	public void NewPart()
	{
		// Fetches the components again if the references are missing or point elsewhere, since
		// NewPart can run right after a scene load.
		if(gm == null || gm != Instance.GetComponent<GridManager>())
		{
			gm = Instance.GetComponent<GridManager>();
		}
		if(pi == null || pi != Instance.GetComponent<PlayerInformation>())
		{
			pi = Instance.GetComponent<PlayerInformation>();
		}

		gm.GridSetup();

		// Each round after the first takes off a fixed amount: with 300 total and 10 removed per
		// level, round 3 gets 300 - 10 × 2 = 280 seconds.
		Instance.totalGameTime = levels[Instance.currentLevel].totalTimeDuration - (levels[Instance.currentLevel].timeRemovedPerLevel * (Instance.currentRound - 1));
		Instance.currentGameTime = Instance.totalGameTime;
	}

	public void ExitLevel_OnClick()
	{
		// The best score is only overwritten when this run beat it.
		if (Instance.pi.ReturnScore() > Instance.pi.ReturnHighestScore())
		{
			Instance.pi.ReplaceScore();
		}
		
		MusicManager.Instance.songSource.Stop();
		SceneManager.LoadScene(0);
	}

	public void ContinueLevel_OnClick()
	{
		// Past round 20 the run returns to the menu; otherwise the next round reuses the current
		// scene and builds a fresh grid.
		if (Instance.currentRound > 20)
		{
			SceneManager.LoadScene(0);
		}
		else
		{
			Instance.currentRound++;
			Enumerations.gameState = Enumerations.e_GameState.START;
			NewPart();
		}
	}
}
