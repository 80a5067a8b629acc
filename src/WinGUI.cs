/*
 * Keeps a single WinGUI alive across scene loads and handles its reward button. Pressing the
 * button marks the reward as a shield, asks AdsController to show a rewarded ad and hides the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinGUI : MonoBehaviour
{
    public AdsController ads;

    public static WinGUI _instance = null;

    public Button rewardBtn;

    public Text txtPoints;

    public Text txtRound;

    public static WinGUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WinGUI>();
            }
            return _instance;
        }
    }

    void Awake()
    {

        // The first WinGUI to wake becomes the instance; later copies destroy their own game
        // object.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void Reward_OnClick()
    {
        Enumerations.rewardState = Enumerations.e_RewardState.SHIELD;
        ads.ShowRewardedAd();

        rewardBtn.gameObject.SetActive(false);
    }
}
