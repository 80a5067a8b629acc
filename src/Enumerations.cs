/// <summary>
/// Game-wide states. Saved-progress keys are built from the e_GameMode names (EASY_Points ...).
/// </summary>
public static class Enumerations
{
	public enum e_GameMode
	{
		NONE,
		EASY,
		MEDIUM,
		HARD
	}

	public enum e_GameState
	{
		MAINMENU,
		START,
		PLAY,
		SELECT,
		CHECK,
		SWAP,
		MATCHED,
		WINROUND,
		WIN,
		LOSE,
		REWARD,
		MENU
	}

	public enum e_RewardState
	{
		NONE,
		SHIELD
	}

	public static e_GameMode gameMode = e_GameMode.NONE;
	public static e_GameState gameState = e_GameState.MAINMENU;
	public static e_RewardState rewardState = e_RewardState.NONE;
}
