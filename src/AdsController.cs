/*
 * Wraps the ad service. ShowAd shows an ad with no callback. ShowRewardedAd routes the ad's
 * outcome to HandleShowResult, which grants a shield when rewardState is SHIELD and moves the game
 * from REWARD back to PLAY.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour
{
	static AdsController _instance = null;
	public static AdsController Instance
	{
		get
		{
			if( _instance == null )
			{
				// The instance is looked up lazily and cached. A destroyed instance compares equal
				// to null, so the lookup runs again after it is gone.
				_instance = FindObjectOfType<AdsController>();
			}
			return _instance;
		}
	}

	// Interstitial, shown when the menu is loaded again.
	public void ShowAd()
	{
		Advertisement.Show();
	}

	public void ShowRewardedAd()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show("rewardedVideo", options);
	}

	// Only a finished ad grants the reward that rewardState names.
	void HandleShowResult(ShowResult result)
	{
		if (result != ShowResult.Finished)
		{
			return;
		}
		switch (Enumerations.rewardState)
		{
			case Enumerations.e_RewardState.SHIELD:
				GameManager.Instance.pi.AddShields(1);
				break;
		}
		if (Enumerations.gameState == Enumerations.e_GameState.REWARD)
		{
			Enumerations.gameState = Enumerations.e_GameState.PLAY;
		}
	}
}
