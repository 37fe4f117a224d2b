using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu: the saved bones, the message panel, the social network panels and the play button.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    public static MainMenuManager instance;

    public int bones;
    public Text bones_txt;

    public GameObject message_pn;
    public Text messageTitle_txt;
    public Text messageText_txt;

    public GameObject login_Pn;
    public GameObject loginSettings_Pn;
    public GameObject loggedSettings_Pn;
    public GameObject invite_pn;
    public GameObject FBLoginReward_go;
    public GameObject FBInviteReward_go;
    public Text FBLoginReward_txt;
    public Text FBInviteReward_txt;

    void Awake()
    {
        instance = this;
        bones = PlayerPrefs.GetInt("bones");
        bones_txt.text = "" + bones;
    }

    /// <summary>
    /// A negative amount spends bones.
    /// </summary>
    public void AddBones(int amount)
    {
        bones += amount;
        PlayerPrefs.SetInt("bones", bones);
        bones_txt.text = "" + bones;
    }

    public void ShowMessage(string title, string text)
    {
        messageTitle_txt.text = title;
        messageText_txt.text = text;
        message_pn.SetActive(true);
    }

    /// <summary>
    /// Continues at the saved world and level, level 1 of the first world on a new game. The world
    /// is saved zero-based and the level one-based, as the win and lose screens read them.
    /// </summary>
    public void Play()
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.click);

        int world = PlayerPrefs.GetInt("CurrentWorld");
        int level = PlayerPrefs.GetInt("CurrentLevelWorld" + (world + 1), 1);

        PlayerPrefs.SetInt("CurrentWorld", world);
        PlayerPrefs.SetInt("CurrentLevelWorld" + (world + 1), level);

        SceneManager.LoadSceneAsync("Loading");
        SceneManager.LoadSceneAsync("Stage" + (world + 1) + "-" + level);
    }
}
