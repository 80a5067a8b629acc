/*
 * Runs the card-matching round as a component on the GameManager's object. GridSetup loads the
 * current part's grid size, preview time and swap interval from the level data and has the Grid
 * build the cards. After that, Update drives a state machine on the shared Enumerations.gameState.
 * In that machine, SELECT waits for two picks in selectedIndexes, CHECK judges them through
 * CheckMatch, and the round clock, lives, shields and score in PlayerInformation decide whether
 * play goes on, the round is won, a reward is offered or the game is lost.
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{
	public Grid grid;
	public ParticleSystem matchPrefab;
	public ParticleSystem roundCompletePrefab;
	public int rows = 5;
	public int columns = 6;
	public int maxSwapTime = 10;
	public int maxSelectTime = 5;
	public float maxCheckTime = 0.5f;
	/// <summary>
	/// Seconds left before the next automatic card swap; it is reset to maxSwapTime each time the
	/// swap fires.
	/// </summary>
	public float currentSwapTime;
	public float currentSelectTime;
	public float currentCheckTime;
	public bool twoSelected;
	/// <summary>
	/// The pair under comparison; the two slots are compared by value, and both are cleared after
	/// each judged pair.
	/// </summary>
	public string[] cardsSelected = {string.Empty, string.Empty};
	/// <summary>
	/// Positions in grid.cards of the two picks; -1 means that slot is still empty.
	/// </summary>
	public int[] selectedIndexes = {-1, -1};

	int currentPart;
	int currentGrid;
	/// <summary>
	/// Index into GameManager.levels, chosen from the game mode in InitializeList and used again on
	/// a round win to look up the part's swapToNext.
	/// </summary>
	int currentLevel;

	public int CurrentPart
	{
		get { return currentPart; }
		set { currentPart = value; }
	}
	public int CurrentGrid
	{
		get { return currentGrid; }
		set { currentGrid = value; }
	}

	private void Awake()
	{
		// Sets the starting check delay; the CHECK state overwrites it on every frame it runs.
		GameManager.Instance.gm.maxCheckTime = 0.5f;
	}
	
	public void InitializeList()
	{
		// Grid lives on the GameManager's object, so the cached reference is fetched again if it
		// is missing or stale.
		if(grid == null || grid != GameManager.Instance.GetComponent<Grid>())
		{
			grid = GameManager.Instance.GetComponent<Grid>();
		}
		grid.Clear();
		
		switch (Enumerations.gameMode)
		{
			case Enumerations.e_GameMode.EASY:
				// An exhausted player is refilled with 10 lives before the grid is rebuilt.
				if (GameManager.Instance.pi.NumberLives <= 0)
				{
					GameManager.Instance.pi.AddLives(10);
				}
				GameManager.Instance.gm.currentSwapTime = GameManager.Instance.gm.maxSwapTime;
				GameManager.Instance.gm.currentSelectTime = 0;
				GameManager.Instance.gm.currentCheckTime = 0;

				currentLevel = 0;
				GameManager.Instance.gm.maxSwapTime =
					GameManager.Instance.levels[currentLevel].swapTime;
				// Grid shape and preview time come from the current part, so raising CurrentPart
				// after a round changes the next grid.
				grid.Row =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.rows;
				grid.Column =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.columns;
				grid.MaxViewTime =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.previewTime;
				break;
			case Enumerations.e_GameMode.MEDIUM:
				if (GameManager.Instance.pi.NumberLives <= 0)
				{
					GameManager.Instance.pi.AddLives(10);
				}
				GameManager.Instance.gm.currentSwapTime = GameManager.Instance.gm.maxSwapTime;
				GameManager.Instance.gm.currentSelectTime = 0;
				GameManager.Instance.gm.currentCheckTime = 0;
		
				currentLevel = 1;
				GameManager.Instance.gm.maxSwapTime =
					GameManager.Instance.levels[currentLevel].swapTime;
				grid.Row =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.rows;
				grid.Column =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.columns;
				grid.MaxViewTime =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.previewTime;
				break;
			case Enumerations.e_GameMode.HARD:
				if (GameManager.Instance.pi.NumberLives <= 0)
				{
					GameManager.Instance.pi.AddLives(10);
				}
				GameManager.Instance.gm.currentSwapTime = GameManager.Instance.gm.maxSwapTime;
				GameManager.Instance.gm.currentSelectTime = 0;
				GameManager.Instance.gm.currentCheckTime = 0;

				currentLevel = 2;
				GameManager.Instance.gm.maxSwapTime =
					GameManager.Instance.levels[currentLevel].swapTime;
				grid.Row =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.rows;
				grid.Column =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.columns;
				grid.MaxViewTime =
					GameManager.Instance.levels[currentLevel].parts[GameManager.Instance.gm.CurrentPart]
						.previewTime;
				break;
		}
	}
	
	public void GridSetup()
	{
		InitializeList();
		grid.CreateGrid();
	}

	void GameStates()
	{
		switch (Enumerations.gameState)
		{
			case Enumerations.e_GameState.START:
				
				break;
			case Enumerations.e_GameState.PLAY:
				Timer();
				// Counts down in seconds; at zero the state passes to SWAP and the grid's
				// isSwitching flag is raised, and play resumes only once that flag is cleared.
				GameManager.Instance.gm.currentSwapTime -= Time.deltaTime;
				GameManager.Instance.levelUI.txtSwapTime.text = "Swap in: " + GameManager.Instance.gm.currentSwapTime.ToString("n0");
				if (GameManager.Instance.gm.currentSwapTime <= 0)
				{
					Enumerations.gameState = Enumerations.e_GameState.SWAP;
					grid.isSwitching = true;
					GameManager.Instance.gm.currentSwapTime = GameManager.Instance.gm.maxSwapTime;
				}
				break;
			case Enumerations.e_GameState.SWAP:
				Timer();
				if (!grid.isSwitching)
				{
					Enumerations.gameState = Enumerations.e_GameState.PLAY;
				}
				break;
			case Enumerations.e_GameState.SELECT:
				Timer();
				// Holds the check delay at zero while picks are pending, so CHECK measures from
				// the moment both cards are chosen.
				GameManager.Instance.gm.currentCheckTime = 0;
				if (selectedIndexes[0] != -1 && selectedIndexes[1] != -1)
				{
					Enumerations.gameState = Enumerations.e_GameState.CHECK;
					GameManager.Instance.gm.twoSelected = true;
				}
				
				GameManager.Instance.gm.currentSelectTime += Time.deltaTime;
				// Choosing too slowly drops back to PLAY after maxSelectTime seconds, and the
				// select timer is reset.
				if (GameManager.Instance.gm.currentSelectTime > GameManager.Instance.gm.maxSelectTime)
				{
					Enumerations.gameState = Enumerations.e_GameState.PLAY;
					GameManager.Instance.gm.currentSelectTime = 0;
				}
				break;
			case Enumerations.e_GameState.CHECK:
				Timer();
				GameManager.Instance.gm.currentCheckTime += Time.deltaTime;
				// Sets the delay before the pair is judged: none for a match while more are still
				// needed, 0.1 s for the last match, and 2 s for a mismatch.
				if (cardsSelected[0] == cardsSelected[1] && grid.neededMatches > 1)
				{
					GameManager.Instance.gm.maxCheckTime = 0f;
				}
				else if (cardsSelected[0] == cardsSelected[1] && grid.neededMatches == 1)
				{
					GameManager.Instance.gm.maxCheckTime = 0.1f;
				}
				else
				{
					GameManager.Instance.gm.maxCheckTime = 2f;
				}
				
				// Returns on each frame until the delay has passed; currentCheckTime grows by the
				// frame time.
				if (GameManager.Instance.gm.currentCheckTime <= GameManager.Instance.gm.maxCheckTime)
				{
					return;
				}

				CheckMatch();
				// CheckMatch may already have ended the round or the run; only if it has not does
				// play continue.
				if (Enumerations.gameState != Enumerations.e_GameState.WINROUND && Enumerations.gameState != Enumerations.e_GameState.REWARD && Enumerations.gameState != Enumerations.e_GameState.LOSE)
				{
					Enumerations.gameState = Enumerations.e_GameState.PLAY;
					GameManager.Instance.gm.currentSelectTime = 0;
				}
				break;
			case Enumerations.e_GameState.MATCHED:
				Timer();
				break;
			case Enumerations.e_GameState.WINROUND:
				// Remaining time is paid out per minute: at 100 points per minute with 90 s left,
				// the player gets 100 × 1.5 = 150 points.
				int score = Mathf.RoundToInt(GameManager.Instance.levels[GameManager.Instance.CurrentLevel].pointsPerMinute * (GameManager.Instance.CurrentTime / 60));
				GameManager.Instance.pi.AddScore(score);
				Enumerations.rewardState = Enumerations.e_RewardState.SHIELD;
				
				// The round bonus becomes a shield once hearts are at their maximum.
				if (GameManager.Instance.pi.NumberLives == PlayerInformation.maxHearts)
				{
					GameManager.Instance.pi.AddShields(1);
				}
				else
				{
					GameManager.Instance.pi.AddLives(1);
				}
				// Round 20 is the last one, and winning it ends the game.
				if (GameManager.Instance.CurrentRound == 20)
				{
					Enumerations.gameState = Enumerations.e_GameState.WIN;
				}
				else
				{
					GameManager.Instance.levelUI.txtPoints.text = "Points: " + GameManager.Instance.pi.ReturnScore().ToString();
					GameManager.Instance.levelUI.txtScore.text = "Points: " + GameManager.Instance.pi.ReturnScore().ToString();
					GameManager.Instance.levelUI.txtRound.text = "Round: " + GameManager.Instance.CurrentRound.ToString();
					GameManager.Instance.levelUI.rewardBtn.gameObject.SetActive(true);
					grid.Clear();
					DoozyUI.UIManager.ShowUiElement("WinRound");
					GameManager.Instance.gm.currentSwapTime = GameManager.Instance.gm.maxSwapTime;
					// When the round number reaches the part's swapToNext, the next round uses the
					// following part's grid settings.
					if (GameManager.Instance.CurrentRound ==
					    GameManager.Instance.levels[currentLevel].parts[CurrentPart].swapToNext)
					{
						GameManager.Instance.gm.CurrentPart++;
					}
					// MENU has no case below, so the loop idles until ContinueLevel_OnClick sets
					// START for the next round.
					Enumerations.gameState = Enumerations.e_GameState.MENU;
				}
				break;
			case Enumerations.e_GameState.WIN:
				DoozyUI.UIManager.ShowUiElement("WonGame");
				GameManager.Instance.levelUI.txtFinalScore.text = "Score: " + GameManager.Instance.pi.ReturnScore().ToString();
				// The bonus is 1000 plus PointsLost, and the final score adds that bonus to the
				// current score.
				GameManager.Instance.levelUI.txtBonus.text = "Bonus: " + (1000 + GameManager.Instance.pi.PointsLost).ToString();
				GameManager.Instance.levelUI.txtBonusScore.text = "Final Score: " + (GameManager.Instance.pi.ReturnScore() + 1000 + GameManager.Instance.pi.PointsLost).ToString();
				break;
			case Enumerations.e_GameState.LOSE:
				// Runs on every frame while in LOSE; the best score is replaced only when it has
				// been beaten.
				if (GameManager.Instance.pi.ReturnScore() > GameManager.Instance.pi.ReturnHighestScore())
				{
					GameManager.Instance.pi.ReplaceScore();
				}
				DoozyUI.UIManager.ShowUiElement("LoseGame");
				break;
			case Enumerations.e_GameState.REWARD:
				DoozyUI.UIManager.ShowUiElement("AdsUI");
				break;
			default:
				break;
		}
	}

	void CheckMatch()
	{
		if (cardsSelected[0] == cardsSelected[1])
		{
			// A match marks both cards and clears the pair before it is counted.
			grid.cards[selectedIndexes[0]].GetComponent<TurnCard>().isMatched = true;
			grid.cards[selectedIndexes[1]].GetComponent<TurnCard>().isMatched = true;
			GameManager.Instance.gm.cardsSelected[0] = string.Empty;
			GameManager.Instance.gm.cardsSelected[1] = string.Empty;
			GameManager.Instance.gm.selectedIndexes[0] = -1;
			GameManager.Instance.gm.selectedIndexes[1] = -1;
			GameManager.Instance.gm.twoSelected = false;
			// The match effect plays at the last click position, except on the final match, which
			// shows the round-complete effect instead.
			if (grid.neededMatches > 1)
			{
				ParticleSystem match = Instantiate(matchPrefab, GameManager.Instance.currentClickPos, Quaternion.identity);
				match.Play();
			}
			grid.neededMatches--;
			if(grid.neededMatches == 0)
			{
				// The round-complete effect appears at the centre of the screen, flattened to z =
				// 0.
				Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1));
				Vector3 pos = ray.origin;
				pos.z = 0;
				ParticleSystem roundComp = Instantiate(roundCompletePrefab, pos, Quaternion.Euler(90,0,0));
				roundComp.Play();
				Enumerations.gameState = Enumerations.e_GameState.WINROUND;
			}
		}
		else if (cardsSelected[0] != cardsSelected[1] && GameManager.Instance.pi.NumberLives > 0)
		{
			// A mismatch costs 1% of the score, and PointsLost keeps about 90% of it: at 1420
			// points, diff is 14, the score drops to 1406 and PointsLost grows by 14 - 1 = 13.
			int diff = Mathf.RoundToInt(GameManager.Instance.pi.ReturnScore() * 0.01f);
			GameManager.Instance.pi.AddScore(-diff);
			GameManager.Instance.pi.PointsLost += diff - Mathf.RoundToInt(diff * 0.1f);
			GameManager.Instance.gm.maxCheckTime = 2f;
			grid.cards[selectedIndexes[0]].GetComponent<TurnCard>().isFlippedBack = true;
			grid.cards[selectedIndexes[1]].GetComponent<TurnCard>().isFlippedBack = true;
			GameManager.Instance.gm.cardsSelected[0] = string.Empty;
			GameManager.Instance.gm.cardsSelected[1] = string.Empty;
			GameManager.Instance.gm.selectedIndexes[0] = -1;
			GameManager.Instance.gm.selectedIndexes[1] = -1;
			GameManager.Instance.gm.twoSelected = false;
			// A shield absorbs the mistake before any life is taken; losing the last life moves to
			// REWARD rather than straight to LOSE.
			if (GameManager.Instance.pi.NumberShields > 0)
			{
				GameManager.Instance.pi.AddShields(-1);
			}
			else
			{
				if (GameManager.Instance.pi.NumberLives > 0)
				{
					GameManager.Instance.pi.AddLives(-1);
				}
				if (GameManager.Instance.pi.NumberLives <= 0)
				{
					Enumerations.gameState = Enumerations.e_GameState.REWARD;
				}
			}
		}
		else if (cardsSelected[0] != cardsSelected[1] && GameManager.Instance.pi.NumberLives <= 0)
		{
			// With no lives left to spend, a mismatch ends the game at once.
			Enumerations.gameState = Enumerations.e_GameState.LOSE;
		}
	}

	void Timer()
	{
		if (Enumerations.gameState == Enumerations.e_GameState.MAINMENU)
		{
			return;
		}

		GameManager.Instance.currentGameTime -= Time.deltaTime;
		GameManager.Instance.levelUI.txtGameTime.text = "Time: " + GameManager.Instance.currentGameTime.ToString("n0");
		GameManager.Instance.levelUI.txtScore.text = "Points: " + GameManager.Instance.pi.ReturnScore().ToString();
		// Running out of round time loses the game from any state that calls this.
		if (GameManager.Instance.currentGameTime <= 0)
		{
			Enumerations.gameState = Enumerations.e_GameState.LOSE;
		}
	}

	void Update()
	{
		GameStates();
	}
}
