/*
 * Runs the lose screen. Awake plays the lose music when one is set, finds the GameManager by tag,
 * builds the level label from PlayerPrefs and logs a LOST_LEVEL event. Start shows an interstitial
 * ad. The two button handlers play click sounds, log analytics, load a scene and set the
 * GameManager state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class LoseManager : MonoBehaviour {
    GameManager gameManager;

    [SerializeField]
    Text currentLevel;

    int currentWorld_int;
    int currentLevel_int;

    void Awake () {
        if (AudioManager.Instance.music != null) {
            AudioManager.Instance.music.PlayLoseBSO ();
        }
        gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager > ();

        string Line = "Level ";
        currentWorld_int = PlayerPrefs.GetInt ("CurrentWorld");
        // The world is stored zero-based and shown one-based: CurrentWorld 0 gives "Level 1 - ",
        // and the level is read from key "CurrentLevelWorld1".
        Line = Line + (currentWorld_int + 1) + " - ";
        currentLevel_int = PlayerPrefs.GetInt ("CurrentLevelWorld" + (currentWorld_int + 1));
        Line = Line + currentLevel_int;
        currentLevel.text = Line;


        //Analytics
        string eventName = "LOST_LEVEL";
        Dictionary<string, object> parameters = new Dictionary<string, object> ();
        // The analytics world value stays zero-based, unlike the label.
        parameters.Add ("World", "World" + currentWorld_int);
        parameters.Add ("Level", "Level" + currentLevel_int);
        Analytics.CustomEvent (eventName, parameters);
    }

    void Start () {
        Ads.manager.ShowInterstitial ();
    }

    public void RestartLevel () {
        AudioManager.Instance.PlaySound (AudioManager.ClipNames.click);

        string eventName = "REPEAT_LEVEL_LOSE";
        Dictionary<string, object> parameters = new Dictionary<string, object> ();
        // Reads world and stage from the GameManager, not the PlayerPrefs values read in Awake.
        parameters.Add ("World", "World" + gameManager.world);
        parameters.Add ("Level", "Level" + gameManager.stage);
        Analytics.CustomEvent (eventName, parameters);

        gameManager.PlaySoundButton ();
        SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
        // LoadScene finishes on the next frame, so this state change still runs first.
        gameManager.gameState = GameManager.GameState.Game;
        return;
    }

    public void MainMenu () {
        AudioManager.Instance.PlaySound (AudioManager.ClipNames.click);
        gameManager.PlaySoundButton ();
        SceneManager.LoadScene ("MainMenu");
        gameManager.gameState = GameManager.GameState.Menu;

        //Analytics
        string eventName = "LEVEL_EXIT";
        Dictionary<string, object> parameters = new Dictionary<string, object> ();
        parameters.Add ("World", "World" + currentWorld_int);
        parameters.Add ("Level", "Level" + currentLevel_int);
        parameters.Add ("Screen", "LostScreen");
        Analytics.CustomEvent (eventName, parameters);
    }
}
