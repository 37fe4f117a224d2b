/*
 * Drives the pause overlay. Awake finds the GameManager by tag. Start shows an interstitial ad and
 * sets the sound icons from gameManager.sound. SoundGame toggles sound through the AudioManager
 * and the GameManager's AudioSource, swaps the icons and logs SOUND_GAMEPLAY with the new state.
 * The resume, restart and main-menu handlers then return control to the game or load another
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class PauseManager : MonoBehaviour
{
    public GameObject soundOff;
    public GameObject soundOn;
    GameManager gameManager;

    void Awake () {
        gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager>();
    }

    void Start () {
        Ads.manager.ShowInterstitial ();
        // soundOn is visible exactly when sound is enabled, and soundOff otherwise.
        soundOn.SetActive (gameManager.sound);
        soundOff.SetActive (!gameManager.sound);
    }

    public void SoundGame ()
    {
		// The branch tests the flag before it is flipped at the end, so each branch applies the
		// opposite of the current state.
		if (!gameManager.sound) {
            AudioManager.Instance.EnableSound (true);
            gameManager.GetComponent<AudioSource> ().mute = false;
            soundOn.SetActive (true);
            soundOff.SetActive (false);

            //Analytics
            string eventName = "SOUND_GAMEPLAY";
            Dictionary<string, object> parameters = new Dictionary<string, object> ();
            parameters.Add ("Enabled", true);
            Analytics.CustomEvent (eventName, parameters);
        } else {
            //Analytics
            string eventName = "SOUND_GAMEPLAY";
            Dictionary<string, object> parameters = new Dictionary<string, object> ();
            parameters.Add ("Enabled", false);
            Analytics.CustomEvent (eventName, parameters);

            AudioManager.Instance.EnableSound (false);
            gameManager.GetComponent<AudioSource> ().mute = true;
            soundOn.SetActive (false);
            soundOff.SetActive (true);
        }
        // Flipped once, after either branch has already applied the new state to audio and icons.
        gameManager.sound = !gameManager.sound;
    }

    public void ResumeGame ()
    {
        gameManager.PlaySoundButton ();
        // Destroy takes effect at the end of the frame, so the lines below still run.
        Destroy (this.gameObject);
        gameManager.gameState = GameManager.GameState.Game;
        gameManager.GameUIAlpha1();
    }

    public void RestartLevel ()
    {
        gameManager.PlaySoundButton ();

        //Analytics
        string eventName = "REPEAT_LEVEL_PAUSE";
        Dictionary<string, object> parameters = new Dictionary<string, object> ();
        // The values come from the GameManager, not PlayerPrefs.
        parameters.Add ("World","World" + gameManager.world);
        parameters.Add ("Level", "Level" + gameManager.stage);
        Analytics.CustomEvent (eventName, parameters);

        SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
        gameManager.gameState = GameManager.GameState.Game;
    }

    public void MainMenu() {
        gameManager.PlaySoundButton ();

        //Analytics
        string eventName = "LEVEL_EXIT";
        Dictionary<string, object> parameters = new Dictionary<string, object> ();
        parameters.Add ("World", "World" + gameManager.world);
        parameters.Add ("Level", "Level" + gameManager.stage);
        parameters.Add ("Screen", "PauseScreen");
        Analytics.CustomEvent (eventName, parameters);

        SceneManager.LoadScene ("MainMenu");
        gameManager.gameState = GameManager.GameState.Menu;
    }
}
