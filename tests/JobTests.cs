/*
 * Plays the game end to end through Host.Command and engine frames, each test on its own temporary
 * PlayerPrefs file and a fresh Host.Start. The helpers drive play: Play advances frames until
 * every card is face down in PLAY, Pick finds two unmatched cards that share an image or differ,
 * Choose clicks them, and MatchAll clears the board. Tests then check game state, stored keys and
 * the text of Host.Screen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = Enumerations.e_GameState;

/// <summary>The jobs, played through the example's scenes and commands on the stand-in's frames.</summary>
public class JobTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test. The static states
	/// are reset because they outlive a test.
	/// </summary>
	public JobTests()
	{
		// A fresh file keeps stored scores from leaking between tests. Dispose deletes it.
		PlayerPrefs.file = Path.GetTempFileName();
		Enumerations.gameMode = Enumerations.e_GameMode.NONE;
		Enumerations.gameState = State.MAINMENU;
		Host.Start();
		// Set after Host.Start, which rebuilds the objects that hold these counters.
		Player.NumberLives = 10;
		Player.NumberShields = 0;
		Player.PointsLost = 0;
	}

	public void Dispose() { File.Delete(PlayerPrefs.file); }

	static PlayerInformation Player { get { return GameManager.Instance.pi; } }
	static GameManager Game { get { return GameManager.Instance; } }
	static int Cards { get { return Grid.Instance.cards.Count; } }
	static TurnCard Card(int i) { return Grid.Instance.cards[i].GetComponent<TurnCard>(); }

	static void Do(params string[] commands)
	{
		// Fails on the first command refused, naming that command.
		foreach (string command in commands) Assert.True(Host.Command(command), command);
	}

	// Lets the preview end and every card turn face down; no swap comes in between.
	static void Play()
	{
		// At most 1000 frames, which is 20 seconds at 0.02 each.
		for (int f = 0; f < 1000 && (Enumerations.gameState != State.PLAY || Enumerable.Range(0, Cards).Any(i => Card(i).isSelected)); f++) Engine.Frame();
		Game.gm.currentSwapTime = 99;
	}

	// Two unmatched cards with the same image, or with different ones.
	static int[] Pick(bool pair)
	{
		var open = Enumerable.Range(0, Cards).Where(i => !Card(i).isMatched).ToList();
		// Takes the first fitting pair by index, and throws when there is none.
		return open.SelectMany(a => open.Where(b => b > a && (Card(a).cardName == Card(b).cardName) == pair).Select(b => new[] { a, b })).First();
	}

	static void Choose(int[] cards) { Do("click " + cards[0], "click " + cards[1]); }

	static void MatchAll()
	{
		// At most 20 pairs, stopping once none are needed.
		for (int i = 0; i < 20 && Grid.Instance.neededMatches > 0; i++) Choose(Pick(true));
	}

	[Fact]
	public void MenuShowsStoredBestScoresSeedsProgressAndPlaysAMenuSong()
	{
		// Stored before Start, so the menu reads it as it loads.
		PlayerPrefs.SetInt("HighMediumScore", 45);
		Host.Start();
		string screen = Host.Screen();
		Assert.Contains("Medium: 45", screen);
		Assert.Contains("Hearts: 10", screen);
		Assert.Contains("song: Menu song", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("HARD_Round"));
		Assert.Equal(10, PlayerPrefs.GetInt("EASY_Hearts"));
		Assert.True(UnityEngine.Object.FindObjectOfType<AudioSource>().loop);
	}

	[Fact]
	public void NewGameDealsEachImageOnTwoCardsWithTheLevelsTimeAndSong()
	{
		Do("medium");
		Assert.Equal(1, Game.CurrentRound);
		Assert.Equal(0, Game.gm.CurrentPart);
		Assert.Equal(0, Player.ReturnScore());
		Assert.Equal(6, Cards);
		// Each texture is on exactly two cards.
		Assert.All(Grid.Instance.cards.GroupBy(c => c.GetComponent<Renderer>().material.mainTexture), g => Assert.Equal(2, g.Count()));
		Assert.Equal(100, Game.totalGameTime);
		Assert.Contains("song: Medium song", Host.Screen());
	}

	[Fact]
	public void PreviewShowsEveryCardThenTurnsThemDownForPlay()
	{
		Do("easy", "wait 1");
		// After one second the preview still shows every face.
		Assert.DoesNotContain(":#", Host.Screen());
		Do("wait 6");
		Assert.Equal(State.PLAY, Enumerations.gameState);
		// Splitting on ":#" gives one more piece than there are face-down cards.
		Assert.Equal(Cards, Host.Screen().Split(":#").Length - 1);
	}

	[Fact]
	public void APairStaysFoundAndAWrongPairTurnsBackCostingAShieldThenAHeartAndOnePercent()
	{
		Do("medium");
		Play();
		// With 500 points and one shield, the first wrong pair spends the shield rather than a
		// heart and costs 1 percent: 500 − 5 = 495.
		Player.AddScore(500);
		Player.NumberShields = 1;
		int[] pair = Pick(true);
		Choose(pair);
		Assert.True(Card(pair[0]).isMatched && Card(pair[1]).isMatched);
		Assert.Equal(2, Grid.Instance.neededMatches);

		int[] wrong = Pick(false);
		Choose(wrong);
		Do("wait 2.5");
		Assert.False(Card(wrong[0]).isSelected || Card(wrong[1]).isSelected);
		Assert.Contains(wrong[0] + ":#", Host.Screen());
		Assert.Equal(0, Player.NumberShields);
		Assert.Equal(10, Player.NumberLives);
		Assert.Equal(495, Player.ReturnScore());
		Assert.Equal(5, Player.PointsLost);

		Choose(Pick(false));
		Do("wait 2.5");
		// With no shield left, the next wrong pair costs a heart: 10 − 1 = 9.
		Assert.Equal(9, Player.NumberLives);
		Assert.Equal(State.PLAY, Enumerations.gameState);

		int lone = Pick(false)[0];
		// The same card clicked twice never matches itself.
		Do("click " + lone, "wait 11", "click " + lone);
		Assert.False(Card(lone).isMatched);
		Assert.Equal(2, Grid.Instance.neededMatches);
	}

	[Fact]
	public void AtSwapTimeTwoCardsTradePlaces()
	{
		Do("easy");
		Play();
		var before = Grid.Instance.cards.Select(c => c.transform.position).ToList();
		// A timer of 0.1 seconds makes a swap happen during the one-second wait.
		Game.gm.currentSwapTime = 0.1f;
		Do("wait 1");
		var after = Grid.Instance.cards.Select(c => c.transform.position).ToList();
		var moved = Enumerable.Range(0, Cards).Where(i => before[i] != after[i]).ToList();
		Assert.Equal(2, moved.Count);
		// Exactly two cards move, each to the other's old place.
		Assert.True(before[moved[0]] == after[moved[1]] && before[moved[1]] == after[moved[0]]);
		Assert.Equal(State.PLAY, Enumerations.gameState);
		Assert.Contains("Swap in: ", Host.Screen());
	}

	[Fact]
	public void TimeOutLosesAndSavesANewBest()
	{
		Do("easy");
		Play();
		Player.AddScore(70);
		Do("wait 1");
		Assert.Contains("GameTime: Time: ", Host.Screen());
		Assert.Contains("Score: Points: 70", Host.Screen());
		// With half a second left, one second of frames runs the clock out.
		Game.currentGameTime = 0.5f;
		Do("wait 1");
		Assert.Equal(State.LOSE, Enumerations.gameState);
		Assert.Contains("panels: LoseGame", Host.Screen());
		Assert.Equal(70, PlayerPrefs.GetInt("HighEasyScore"));
		Do("menu");
		Assert.Contains("Easy: 70", Host.Screen());
	}

	[Fact]
	public void LostHeartsAskForTheRewardAdWhichGrantsAShieldAndPlaysOnUntilAWrongPairLoses()
	{
		Do("medium");
		Play();
		// With one heart, a wrong pair reaches REWARD. The ad finishes, granting a shield and
		// going back to PLAY.
		Player.NumberLives = 1;
		Choose(Pick(false));
		Do("wait 2.5");
		Assert.Equal(State.REWARD, Enumerations.gameState);
		Assert.Contains("panels: AdsUI (Reward button)", Host.Screen());
		Do("reward");
		Assert.Equal(1, Player.NumberShields);
		Assert.Equal(State.PLAY, Enumerations.gameState);
		// "panels: " followed at once by a line break means no panel is shown.
		Assert.Contains("panels: " + Environment.NewLine, Host.Screen());

		Choose(Pick(false));
		Do("wait 2.5");
		Assert.Equal(State.LOSE, Enumerations.gameState);
		Assert.Contains("panels: LoseGame", Host.Screen());
	}

	[Fact]
	public void WinningARoundScoresTheTimeLeftAndTheNextRoundHasLessTime()
	{
		Do("easy");
		Play();
		MatchAll();
		// Easy scores 100 points a minute of time left, so 90 seconds left gives 150. A won round
		// also adds a heart.
		int points = Mathf.RoundToInt(100 * Game.CurrentTime / 60);
		Assert.Equal(points, Player.ReturnScore());
		Assert.Equal(11, Player.NumberLives);
		string screen = Host.Screen();
		Assert.Contains("panels: WinRound (Reward button)", screen);
		Assert.Contains("Points: Points: " + points, screen);
		Assert.Contains("Round: Round: 1", screen);

		Do("reward");
		Assert.Equal(1, Player.NumberShields);
		// Once used, the reward button is gone.
		Assert.False(Host.Command("reward"));
		Do("next");
		Assert.Equal(2, Game.CurrentRound);
		Assert.Equal(4, Cards);
		// Easy's 120 seconds minus 3 per round gives 117 in round two.
		Assert.Equal(117, Game.totalGameTime);
		Assert.Equal(State.START, Enumerations.gameState);
	}

	[Fact]
	public void RoundFiveMovesToTheNextPartAndFullHeartsGiveAShield()
	{
		Do("easy");
		Play();
		// Round five moves play to part 1, whose 2x3 board has 6 cards. Full hearts turn the
		// round's heart into a shield.
		Game.CurrentRound = 5;
		Player.NumberLives = PlayerInformation.maxHearts;
		MatchAll();
		Assert.Equal(1, Player.NumberShields);
		Assert.Equal(1, Game.gm.CurrentPart);
		Do("next");
		Assert.Equal(6, Cards);
	}

	[Fact]
	public void WinningRoundTwentyShowsTheBonusAndMainMenuSavesItAndResetsProgress()
	{
		Do("easy");
		Play();
		Game.CurrentRound = 20;
		Player.PointsLost = 15;
		PlayerPrefs.SetInt("EASY_Round", 7);
		MatchAll();
		int score = Player.ReturnScore();
		Assert.Equal(State.WIN, Enumerations.gameState);
		string screen = Host.Screen();
		Assert.Contains("panels: WonGame", screen);
		Assert.Contains("FinalScore: Score: " + score, screen);
		Assert.Contains("Bonus: Bonus: 1015", screen);
		Assert.Contains("Final Score: " + (score + 1015), screen);
		Do("menu");
		// The menu stores score plus bonus as the best and puts EASY_Round back to 1.
		Assert.Equal(score + 1015, PlayerPrefs.GetInt("HighEasyScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("EASY_Round"));
		Assert.Contains("Easy: " + (score + 1015), Host.Screen());
	}

	[Fact]
	public void SaveAndLeaveStoresTheNextRoundAndTheMenuShowsAnAd()
	{
		Do("easy");
		Play();
		MatchAll();
		int score = Player.ReturnScore();
		StringWriter output = new StringWriter();
		// Captures the line printed when the menu shows its ad.
		Console.SetOut(output);
		Do("menu");
		Assert.Contains("[ad: video]", output.ToString());
		Assert.Equal(2, PlayerPrefs.GetInt("EASY_Round"));
		Assert.Equal(score, PlayerPrefs.GetInt("EASY_Points"));
		Assert.Equal(11, PlayerPrefs.GetInt("EASY_Hearts"));
		Assert.Equal(score, PlayerPrefs.GetInt("HighEasyScore"));
		Assert.Contains("song: Menu song", Host.Screen());
		// Returning to the menu leaves a single GameManager.
		Assert.Single(Engine.objects, g => g.GetComponent<GameManager>() != null);
	}

	[Fact]
	public void AContinuedHardGameGetsHardsTimeAndTheSaveWhileANewGameStartsAnew()
	{
		Do("hard");
		Play();
		MatchAll();
		Player.NumberShields = 2;
		int score = Player.ReturnScore();
		Do("menu", "continue hard");
		Assert.Equal(2, Game.CurrentRound);
		Assert.Equal(score, Player.ReturnScore());
		Assert.Equal(11, Player.NumberLives);
		Assert.Equal(2, Player.NumberShields);
		// Continuing restores round 2 with hard's 90 − 2 = 88 seconds, while a new hard game
		// starts again from 90.
		Assert.Equal(88, Game.totalGameTime);
		Do("menu", "hard");
		Assert.Equal(1, Game.CurrentRound);
		Assert.Equal(0, Player.ReturnScore());
		Assert.Equal(90, Game.totalGameTime);
	}

	[Fact]
	public void ClearZeroesTheStoredAndShownBestScores()
	{
		PlayerPrefs.SetInt("HighHardScore", 80);
		Host.Start();
		Do("clear");
		Assert.Equal(0, PlayerPrefs.GetInt("HighHardScore"));
		Assert.Contains("Hard: 0", Host.Screen());
	}

	[Fact]
	public void QuitEndsTheProgramAndUnknownCommandsChangeNothing()
	{
		Assert.False(Host.Command("fly"));
		// Refused in the menu, where there are no cards.
		Assert.False(Host.Command("click 0"));
		Do("easy");
		// Easy's first round has 4 cards, so index 4 is out of range. "next" needs WinRound.
		Assert.False(Host.Command("click 4"));
		Assert.False(Host.Command("next"));
		Do("menu", "quit");
		Assert.True(Application.quitting);
	}
}
