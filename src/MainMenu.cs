/*
 * Runs the main menu. Awake creates the game manager prefab when GameManager.Instance is null,
 * loads the three stored high scores into it, shows the lives and shields counts, and writes
 * default save entries for any mode that has none yet. FixedUpdate keeps the score labels in step
 * with the manager. The button handlers load scenes 1 to 3, quit, reset every high score, or set
 * the continue flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	
	public GameObject gameManager;
	public Text txtEasyScore;
	public Text txtMediumScore;
	public Text txtHardScore;

	public Text txtHearts;
	public Text txtShields; 

	private void Awake ()
	{
		// The lines after this dereference GameManager.Instance, so they rely on the instantiated
		// prefab having made Instance available.
		if (GameManager.Instance == null)
			Instantiate (gameManager);
		// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run each mode receives a
		// score of 0.
		GameManager.Instance.pi.ReplaceScore(PlayerPrefs.GetInt("HighEasyScore"), "Easy" );
		GameManager.Instance.pi.ReplaceScore (PlayerPrefs.GetInt ("HighMediumScore"), "Medium");
		GameManager.Instance.pi.ReplaceScore (PlayerPrefs.GetInt ("HighHardScore"), "Hard");

		txtHearts.text = GameManager.Instance.pi.NumberLives.ToString();
		txtShields.text = GameManager.Instance.pi.NumberShields.ToString();

		// The enum value's name becomes the prefix, so EASY gives keys such as "EASY_Points" and
		// "EASY_Round".
		string pointsKey = Enumerations.e_GameMode.EASY + "_Points";
		string roundKey = Enumerations.e_GameMode.EASY + "_Round";
		string partKey = Enumerations.e_GameMode.EASY + "_Part";
		string heartsKey = Enumerations.e_GameMode.EASY + "_Hearts";
		string shieldsKey = Enumerations.e_GameMode.EASY + "_Shields";
		// Only the points key is tested. If it exists, the other four keys are left as they are,
		// so saved progress is never reset. New modes start at round 1, part 0, 10 hearts and 0
		// shields.
		if(!PlayerPrefs.HasKey(pointsKey))
		{
			PlayerPrefs.SetInt(pointsKey, 0);
			PlayerPrefs.SetInt (roundKey, 1);
			PlayerPrefs.SetInt (partKey, 0);
			PlayerPrefs.SetInt (heartsKey, 10);
			PlayerPrefs.SetInt (shieldsKey, 0);
		}
		pointsKey = Enumerations.e_GameMode.MEDIUM + "_Points";
		roundKey = Enumerations.e_GameMode.MEDIUM + "_Round";
		partKey = Enumerations.e_GameMode.MEDIUM + "_Part";
		heartsKey = Enumerations.e_GameMode.MEDIUM + "_Hearts";
		shieldsKey = Enumerations.e_GameMode.MEDIUM + "_Shields";
		if(!PlayerPrefs.HasKey(pointsKey))
		{
			PlayerPrefs.SetInt(pointsKey, 0);
			PlayerPrefs.SetInt (roundKey, 1);
			PlayerPrefs.SetInt (partKey, 0);
			PlayerPrefs.SetInt (heartsKey, 10);
			PlayerPrefs.SetInt (shieldsKey, 0);
		}
		pointsKey = Enumerations.e_GameMode.HARD + "_Points";
		roundKey = Enumerations.e_GameMode.HARD + "_Round";
		partKey = Enumerations.e_GameMode.HARD + "_Part";
		heartsKey = Enumerations.e_GameMode.HARD + "_Hearts";
		shieldsKey = Enumerations.e_GameMode.HARD + "_Shields";
		if(!PlayerPrefs.HasKey(pointsKey))
		{
			PlayerPrefs.SetInt(pointsKey, 0);
			PlayerPrefs.SetInt (roundKey, 1);
			PlayerPrefs.SetInt (partKey, 0);
			PlayerPrefs.SetInt (heartsKey, 10);
			PlayerPrefs.SetInt (shieldsKey, 0);
		}
	}

	private void FixedUpdate()
	{
		// The labels are rebuilt every physics step, so a ClearScore click shows up at once
		// without reloading the menu.
		txtEasyScore.text = "Easy: " + GameManager.Instance.pi.ReturnHighestScore ("Easy").ToString();	
		txtMediumScore.text = "Medium: " + GameManager.Instance.pi.ReturnHighestScore ("Medium").ToString();
		txtHardScore.text = "Hard: " + GameManager.Instance.pi.ReturnHighestScore ("Hard").ToString();
	}
	public void LevelOne_OnClick()
	{
		// The build index chosen here also selects the music list in MusicManager: 1 is easy, 2 is
		// medium and 3 is hard.
		SceneManager.LoadScene(1);
	}
	public void LevelTwo_OnClick()
	{
		SceneManager.LoadScene (2);
	}
	public void LevelThree_OnClick()
	{
		SceneManager.LoadScene (3);
	}
	public void Exit_OnClick()
	{
		Application.Quit ();
	}

	public void ClearScore_OnClick()
	{
		// The in-memory scores and the stored keys are both zeroed, so the next Awake cannot load
		// the old values back.
		GameManager.Instance.pi.ZeroHighScore ();
		PlayerPrefs.SetInt ("HighEasyScore", 0);
		PlayerPrefs.SetInt ("HighMediumScore", 0);
		PlayerPrefs.SetInt ("HighHardScore", 0);

	}

	public void SetContinue()
	{
		// Only the flag is set here; no scene is loaded.
		GameManager.Instance.isContinued = true;
	}


}
