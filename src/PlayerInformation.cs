/*
 * Holds the player's lives, shields, stars, points lost and per-difficulty current and best scores
 * in static fields, so every PlayerInformation instance and the Instance accessor read and write
 * the same values. Score methods choose which of the three score slots to use from the shared
 * Enumerations.gameMode. The string overloads choose it from the names Easy, Medium or Hard. Lives
 * and shields are capped when increased, and ReplaceScore saves the current mode's best score to
 * PlayerPrefs.
 */
using UnityEngine;

public class PlayerInformation : MonoBehaviour
{
    private static PlayerInformation _instance;

    private PlayerInformation()
    {
    }

    /// <summary>
    /// Finds the first PlayerInformation in the loaded scenes on first access and caches it. If
    /// that object is later destroyed, Unity's null comparison treats the reference as null and the
    /// next access searches again.
    /// </summary>
    public static PlayerInformation Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerInformation>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Upper limits used by AddLives and AddShields; being public static, a change here affects
    /// every later add.
    /// </summary>
    public static int maxHearts = 15;
    public static int maxShields = 15;

    /// <summary>
    /// Statics, so these values belong to the running program rather than to any one instance.
    /// </summary>
    private static int pNumberLives = 10;
    private static int pNumberShields = 0;
    private static int pScoreEasy = 0;
    private static int pScoreMedium = 0;
    private static int pScoreHard = 0;
    private static int pHighestScoreEasy = 0;
    private static int pHighestScoreMedium = 0;
    private static int pHighestScoreHard = 0;
    private static int pNumberStars = 0;
    private static int pPointsLost = 0;
    // Use this for initialization
    private void Start()
    {
        // Keeps whatever _instance holds alive across scene loads; that is the object cached by
        // Instance if it was accessed before Start ran.
        DontDestroyOnLoad(_instance);
    }
    public int NumberLives { get { return pNumberLives; } set { pNumberLives = value; } }
    public int NumberShields { get { return pNumberShields; } set { pNumberShields = value; } }
    public int PointsLost { get { return pPointsLost; } set { pPointsLost = value; } }
    /// <summary>
    /// Read-only from outside; stars change only through AddStars.
    /// </summary>
    public int NumberStars { get { return pNumberStars; } }

    /// <summary>
    /// A negative l is subtracted directly, with no cap check, unless lives are already zero, in
    /// which case it is ignored. A positive l is added and clamped to maxHearts: with 14 lives and
    /// l = 3 the sum 17 is stored as 15, and at 15 lives any positive add leaves the value
    /// unchanged.
    /// </summary>
    public void AddLives(int l)
    {
        // Works on a copy so the sum can be checked against the cap before it is stored.
        int lives = pNumberLives;

        if (l < 0 && pNumberLives == 0)
        {
            return;
        }
        else if (l < 0 && pNumberLives > 0)
        {
            pNumberLives += l;
            return;
        }

        lives += l;

        if (pNumberLives == maxHearts)
        {
            return;
        }

        if (lives <= maxHearts)
        {
            pNumberLives = lives;
        }
        else if (lives > maxHearts)
        {
            pNumberLives = maxHearts;
        }


    }

    /// <summary>
    /// Follows the same rules as AddLives using maxShields: with 0 shields, s = -1 is ignored; with
    /// 13 shields, s = 5 gives 18, which is stored as 15.
    /// </summary>
    public void AddShields(int s)
    {
        int shields = pNumberShields;

        if (s < 0 && pNumberShields == 0)
        {
            return;
        }
        else if (s < 0 && pNumberShields > 0)
        {
            pNumberShields += s;
            return;
        }

        shields += s;

        if (pNumberShields == maxShields)
        {
            return;
        }

        if (shields <= maxShields)
        {
            pNumberShields = shields;
        }
        else if (shields > maxShields)
        {
            pNumberShields = maxShields;
        }
    }

    public void AddScore(int s)
    {
        // Only the slot for the current mode grows; a mode outside these three cases adds nothing.
        switch (Enumerations.gameMode)
        {
            case Enumerations.e_GameMode.EASY:
                pScoreEasy += s;
                break;
            case Enumerations.e_GameMode.MEDIUM:
                pScoreMedium += s;
                break;
            case Enumerations.e_GameMode.HARD:
                pScoreHard += s;
                break;
        }
    }

    public int ReturnScore()
    {
        // Any mode other than EASY, MEDIUM or HARD reports 0.
        switch (Enumerations.gameMode)
        {
            case Enumerations.e_GameMode.EASY:
                return pScoreEasy;
            case Enumerations.e_GameMode.MEDIUM:
                return pScoreMedium;
            case Enumerations.e_GameMode.HARD:
                return pScoreHard;
            default:
                return 0;
        }
    }

    public int ReturnHighestScore()
    {
        switch (Enumerations.gameMode)
        {
            case Enumerations.e_GameMode.EASY:
                return pHighestScoreEasy;
            case Enumerations.e_GameMode.MEDIUM:
                return pHighestScoreMedium;
            case Enumerations.e_GameMode.HARD:
                return pHighestScoreHard;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Matches exact, case-sensitive names, so "easy" or any other string returns 0.
    /// </summary>
    public int ReturnHighestScore(string dif)
    {
        switch (dif)
        {
            case "Easy":
                return pHighestScoreEasy;
            case "Medium":
                return pHighestScoreMedium;
            case "Hard":
                return pHighestScoreHard;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Copies the current mode's score into its best score without comparing the two, so any
    /// comparison has to happen before this is called. The value is then saved under that mode's
    /// PlayerPrefs key.
    /// </summary>
    public void ReplaceScore()
    {
        switch (Enumerations.gameMode)
        {
            case Enumerations.e_GameMode.EASY:
                pHighestScoreEasy = pScoreEasy;
                PlayerPrefs.SetInt("HighEasyScore", pHighestScoreEasy);
                break;
            case Enumerations.e_GameMode.MEDIUM:
                pHighestScoreMedium = pScoreMedium;
                PlayerPrefs.SetInt("HighMediumScore", pHighestScoreMedium);
                break;
            case Enumerations.e_GameMode.HARD:
                pHighestScoreHard = pScoreHard;
                PlayerPrefs.SetInt("HighHardScore", pHighestScoreHard);
                break;
        }
    }

    /// <summary>
    /// Sets a best score in memory only; unlike the parameterless overload it writes nothing to
    /// PlayerPrefs, and an unknown dif changes nothing.
    /// </summary>
    public void ReplaceScore(int score, string dif)
    {
        switch (dif)
        {
            case "Easy":
                pHighestScoreEasy = score;
                break;
            case "Medium":
                pHighestScoreMedium = score;
                break;
            case "Hard":
                pHighestScoreHard = score;
                break;
        }
    }

    /// <summary>
    /// Resets only the current mode's running score; best scores are untouched.
    /// </summary>
    public void ZeroScore()
    {
        switch (Enumerations.gameMode)
        {
            case Enumerations.e_GameMode.EASY:
                pScoreEasy = 0;
                break;
            case Enumerations.e_GameMode.MEDIUM:
                pScoreMedium = 0;
                break;
            case Enumerations.e_GameMode.HARD:
                pScoreHard = 0;
                break;
        }
    }

    /// <summary>
    /// Clears all three best scores in memory; values already saved in PlayerPrefs are not touched
    /// here.
    /// </summary>
    public void ZeroHighScore()
    {
        pHighestScoreEasy = 0;
        pHighestScoreMedium = 0;
        pHighestScoreHard = 0;
    }

    /// <summary>
    /// No cap applies, and a negative s lowers the count.
    /// </summary>
    public void AddStars(int s)
    {
        pNumberStars += s;
    }
}
