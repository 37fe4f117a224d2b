/*
 * Runs the win screen. Awake plays the win music, builds the zone label from PlayerPrefs and hides
 * the Next button on the last level. Start shows either the Facebook login or the share button and
 * fetches the card UI references from the GameManager. StageFinish saves progress and the best
 * star count, shows points, reveals stars and logs analytics. The navigation buttons either load a
 * scene directly or, while gameManager.cardsMustAppear is set, record buttonSelected (1 next, 2
 * restart, 3 menu) and spawn the cards UI with that choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class WinManager : MonoBehaviour
{
    public int buttonSelected = 0;
    GameManager gameManager;
    [SerializeField]
    Text pointsUI;

    GameObject instantiateUI;
    GameObject cardsUI;

    [SerializeField]
    GameObject loginFB;

    [SerializeField]
    GameObject shareFB;

    [SerializeField]
    GameObject[] starsUI = new GameObject[3];

    public int GetCurrentLevel()
    {
        return currentLevel_int;
    }

    public int GetCurrentWorld()
    {
        return currentWorld_int;
    }
    [SerializeField]
    Text currentLevel;

    int currentLevel_int;
    int currentWorld_int;

    [SerializeField]
    GameObject next_btn;

    void Awake()
    {
        if (AudioManager.Instance.music != null)
        {
            AudioManager.Instance.music.PlayWinBSO();
        }

        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

        string Line = "Zone ";
        currentWorld_int = PlayerPrefs.GetInt("CurrentWorld");
        Line = Line + (currentWorld_int + 1) + " - ";

        if (PlayerPrefs.HasKey("CurrentLevelWorld" + (currentWorld_int + 1)))
        {
            currentLevel_int = PlayerPrefs.GetInt("CurrentLevelWorld" + (currentWorld_int + 1));
        }
        else {
            // A missing key leaves -100, which then appears in the label.
            currentLevel_int = -100;
        }

        Line = Line + currentLevel_int;
        currentLevel.text = Line;

        // This is the last level: zone 5 or later at level 10 or above. For example, world index 4
        // with level 10 hides Next.
        if (currentWorld_int + 1 >= 5 && currentLevel_int + 1 > 10)
        {
            next_btn.SetActive(false);
        }

    }
    #region FB
    void Start()
    {
		if (FacebookManager.instance.isLogged)
        {
            loginFB.SetActive(false);
            shareFB.SetActive(true);
        }
        else
        {
            loginFB.SetActive(true);
            shareFB.SetActive(false);
        }
        // CardsAppear instantiates from these references, so it depends on Start having run.
        instantiateUI = gameManager.instantiateUI;
        cardsUI = gameManager.cardsUI;
    }
    #endregion
    #region Visual

    public void StageFinish()
    {
        // The star key uses the one-based world, while the LastLevelWorld key uses the zero-based
        // index. For example, world 0 level 3 gives "Stars_Level3World1" and "LastLevelWorld0".
        string newNameKey = "Stars_Level" + currentLevel_int + "World" + (currentWorld_int + 1); //creamos a nueva key para guardar el número de estrellas que se han superado en el nivel actual;
        int currentLevel = PlayerPrefs.GetInt("LastLevelWorld" + currentWorld_int);

        //guardamos el último nivel superado en el PlayerPrefs
        if (currentLevel < currentLevel_int)
        {
            PlayerPrefs.SetInt("LastLevelWorld" + currentWorld_int, currentLevel_int);
        }

        //guardamos en el playerPrefs el número de estrellas que se han superado en el nivel actual
        if (PlayerPrefs.HasKey(newNameKey))
        {
            int currentStars = PlayerPrefs.GetInt(newNameKey);
            // Only a better star count replaces the stored one.
            if (currentStars < gameManager.totalStars)
            {
                PlayerPrefs.SetInt(newNameKey, gameManager.totalStars);
            }
        }
        else
        {
            PlayerPrefs.SetInt(newNameKey, gameManager.totalStars);
        }

        pointsUI.text = "" + gameManager.totalPoints;
        StartCoroutine(StarsOn());

        //Analytics
        string SECONDS_FINISH_LEVEL = "SECONDS_FINISH_LEVEL";
        Dictionary<string, object> SECONDS_FINISH_LEVEL_DICTIONARY = new Dictionary<string, object>();
        SECONDS_FINISH_LEVEL_DICTIONARY.Add("World", gameManager.world);
        SECONDS_FINISH_LEVEL_DICTIONARY.Add("Level", gameManager.stage);
        // This is elapsed whole seconds. For example, 120 initial seconds with 87.6 left gives 120
        // - 87 = 33, because the cast truncates.
        int seconds = gameManager.initialTime - ((int)gameManager.timeSecondsTotal);
        SECONDS_FINISH_LEVEL_DICTIONARY.Add("Secods", seconds);
        Analytics.CustomEvent(SECONDS_FINISH_LEVEL, SECONDS_FINISH_LEVEL_DICTIONARY);


        string STARS_LEVEL = "STARS_LEVEL";
        Dictionary<string, object> STARS_LEVEL_DICTIONARY = new Dictionary<string, object>();
        STARS_LEVEL_DICTIONARY.Add("World", gameManager.world);
        STARS_LEVEL_DICTIONARY.Add("Level", gameManager.stage);
        STARS_LEVEL_DICTIONARY.Add("Stars", gameManager.totalStars);
        Analytics.CustomEvent(STARS_LEVEL, STARS_LEVEL_DICTIONARY);

        int STARS_VALUE_WIN_LEVEL = PlayerPrefs.GetInt("Stars");
        string STARS_TOTAL_WIN_LEVEL = "STARS_TOTAL_WIN_LEVEL";
        Dictionary<string, object> STARS_TOTAL_WIN_LEVEL_DICTIONARY = new Dictionary<string, object>();
        STARS_TOTAL_WIN_LEVEL_DICTIONARY.Add("World", gameManager.world);
        STARS_TOTAL_WIN_LEVEL_DICTIONARY.Add("Level", gameManager.stage);
        STARS_TOTAL_WIN_LEVEL_DICTIONARY.Add("Stars", STARS_VALUE_WIN_LEVEL);
        Analytics.CustomEvent(STARS_TOTAL_WIN_LEVEL, STARS_TOTAL_WIN_LEVEL_DICTIONARY);

        // The FinishedWorld key makes WORLD_FINISHED log only once, after the last level is won.
        if (!PlayerPrefs.HasKey("FinishedWorld"))
        {
            int stars = PlayerPrefs.GetInt("Stars");
            int bones = PlayerPrefs.GetInt("bones");
            if (currentWorld_int + 1 >= 5 && currentLevel_int + 1 > 10)
            {
                string WORLD_FINISHED = "WORLD_FINISHED";
                Dictionary<string, object> WORLD_FINISHED_DICTIONARY = new Dictionary<string, object>();
                WORLD_FINISHED_DICTIONARY.Add("Stars", stars);
                WORLD_FINISHED_DICTIONARY.Add("Bones", bones);
                Analytics.CustomEvent(WORLD_FINISHED, WORLD_FINISHED_DICTIONARY);
                PlayerPrefs.SetInt("FinishedWorld", 1);

            }
        }
    }

    /// <summary>
    /// Shows one star every half second up to totalStars, which must not exceed the length of
    /// starsUI.
    /// </summary>
    IEnumerator StarsOn()
    {
        int i = 0;
        while (gameManager.totalStars > i)
        {
            yield return new WaitForSeconds(0.5f);
            AudioManager.Instance.PlaySound(AudioManager.ClipNames.estrella);
            starsUI[i].SetActive(true);
            i++;
        }
    }
    #endregion
    #region NavigationButtonFunctions
    public void NextLevel()
    {
        gameManager.PlaySoundButton();
        if (currentWorld_int + 1 >= 5 && currentLevel_int + 1 > 10)
        {
            buttonSelected = 3;
            CardsAppear(false);
        }
        else if (!gameManager.cardsMustAppear)
        {
            gameManager.gameState = GameManager.GameState.Game;

            // After level 10 the world advances. For example, world 1 level 10 becomes world 2
            // level 0, then stores CurrentLevelWorld3 = 1 and loads "Stage3-1". Without a wrap,
            // world 0 level 3 stores CurrentLevelWorld1 = 4 and loads "Stage1-4".
            if (currentLevel_int + 1 > 10)
            {
                currentWorld_int++;
                currentLevel_int = 0;
            }

            PlayerPrefs.SetInt("CurrentWorld", currentWorld_int);
            PlayerPrefs.SetInt("CurrentLevelWorld" + (currentWorld_int + 1), currentLevel_int + 1);

            StartCoroutine(DisplayLoadingScreen("Stage" + (currentWorld_int + 1) + "-" + (currentLevel_int + 1)));
        }
        else
        {
            buttonSelected = 1;
            CardsAppear(false);

        }
    }
	

    /// <summary>
    /// Both loads are requested back to back. The coroutine then yields one frame and ends without
    /// waiting on either operation.
    /// </summary>
    public IEnumerator DisplayLoadingScreen(string _level)
    {
        SceneManager.LoadSceneAsync("Loading");
        
        SceneManager.LoadSceneAsync(_level);
        yield return null;
 
    }

    public void RestartLevel()
    {
        gameManager.PlaySoundButton();

        //Analytics
        string eventName = "REPEAT_LEVEL_WIN";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("World", "World" + gameManager.world);
        parameters.Add("Level", "Level" + gameManager.stage);
        Analytics.CustomEvent(eventName, parameters);

        // When cards are due, the restart is deferred to the cards UI with option 2.
        if (!gameManager.cardsMustAppear)
        {
            gameManager.gameState = GameManager.GameState.Game;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            buttonSelected = 2;
            CardsAppear(false);
        }
    }

    public void MainMenu()
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.click);

        //Analytics
        string eventName = "LEVEL_EXIT";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("World", "World" + currentWorld_int);
        parameters.Add("Level", "Level" + currentLevel_int);
        parameters.Add("Screen", "WinScreen");
        Analytics.CustomEvent(eventName, parameters);

        if (!gameManager.cardsMustAppear)
        {
            gameManager.gameState = GameManager.GameState.Menu;
            SceneManager.LoadScene("MainMenu");
        }
        else
        {
            buttonSelected = 3;
            CardsAppear(false);
        }
    }

    void CardsAppear(bool _isTheEndOfTheGame = false)
    {
        // Clearing the flag first means a second button press goes straight to its scene.
        gameManager.cardsMustAppear = false;
        GameObject instance = Instantiate(cardsUI, instantiateUI.transform.position, instantiateUI.transform.rotation);
        // Centres the instance and stretches it to the full screen size.
        instance.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        instance.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        instance.transform.SetParent(instantiateUI.transform);
        instance.SetActive(true);
        Debug.Log(instance.name);
        if (_isTheEndOfTheGame)
        {
            // Every call here passes false, so the option comes from buttonSelected.
            instance.GetComponent<CardsManager>().optionSelected = 3;
        }
        else
        {
            instance.GetComponent<CardsManager>().optionSelected = buttonSelected;
        }
    }

    public void LoginFB()
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.click);
        FacebookManager.instance.FBLogin();
        // The buttons are swapped right after FBLogin is called.
        loginFB.SetActive(false);
        shareFB.SetActive(true);
    }

    public void ShareFB()
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.click);
        // The share text reports the stage, world, stars and points.
        FacebookManager.instance.FBShareWithFriends("Acabo de superar el nivel " + gameManager.stage + " del mundo " +
                                                                      gameManager.world + ", nada menos que con " + gameManager.totalStars + " estrellas y " +
                                                                      gameManager.totalPoints + " puntos");
    }


    #endregion
    #region GooglePlay
    public void ShowLeaderboards()
    {
        GPGDemo.instance.OnShowAllLeaderBoard();
    }
    #endregion
}
