/*
 * Checks PlayerInformation's heart and shield limits and its per-difficulty score handling without
 * a scene, with each test building a new player whose PlayerPrefs file is a fresh temporary file;
 * tests run one at a time because they share the static game mode and that file.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules that need no scene.</summary>
public class RulesTests
{
	static PlayerInformation Player()
	{
		PlayerPrefs.file = System.IO.Path.GetTempFileName();
		return new GameObject("Player").AddComponent<PlayerInformation>();
	}

	[Fact]
	public void HeartsAndShieldsAreCappedAndLostOnlyAboveZero()
	{
		PlayerInformation pi = Player();
		pi.NumberLives = 12;
		pi.AddLives(5);
		Assert.Equal(PlayerInformation.maxHearts, pi.NumberLives);
		pi.NumberLives = 3;
		pi.AddLives(-5);
		// Adding -5 to 3 gives -2, so losses are not clamped at zero; they are only skipped when
		// the count is already zero.
		Assert.Equal(-2, pi.NumberLives);
		pi.NumberLives = 0;
		pi.AddLives(-1);
		Assert.Equal(0, pi.NumberLives);

		pi.NumberShields = 14;
		pi.AddShields(3);
		Assert.Equal(PlayerInformation.maxShields, pi.NumberShields);
		pi.NumberShields = 0;
		pi.AddShields(-1);
		Assert.Equal(0, pi.NumberShields);
		pi.AddShields(2);
		pi.AddShields(-1);
		Assert.Equal(1, pi.NumberShields);
	}

	[Fact]
	public void ScoreIsKeptPerDifficultyAndOnlyReplaceScoreStoresTheBest()
	{
		PlayerInformation pi = Player();
		Enumerations.gameMode = Enumerations.e_GameMode.HARD;
		pi.ZeroScore();
		Enumerations.gameMode = Enumerations.e_GameMode.EASY;
		pi.ZeroScore();
		pi.AddScore(40);
		Enumerations.gameMode = Enumerations.e_GameMode.HARD;
		// Hard was zeroed separately, so Easy's 40 does not show here.
		Assert.Equal(0, pi.ReturnScore());
		pi.AddScore(7);
		pi.ReplaceScore();
		Assert.Equal(7, PlayerPrefs.GetInt("HighHardScore"));
		Assert.Equal(7, pi.ReturnHighestScore("Hard"));

		Enumerations.gameMode = Enumerations.e_GameMode.EASY;
		Assert.Equal(40, pi.ReturnScore());
		// This overload sets the highest score to 99 without writing the HighEasyScore key.
		pi.ReplaceScore(99, "Easy");
		Assert.Equal(99, pi.ReturnHighestScore());
		Assert.False(PlayerPrefs.HasKey("HighEasyScore"));
		Enumerations.gameMode = Enumerations.e_GameMode.NONE;
		pi.AddScore(5);
		// Under NONE, added score is not kept and the score reads 0.
		Assert.Equal(0, pi.ReturnScore());
	}
}
