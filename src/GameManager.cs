/*
 * Runs one herding stage. Start reads the sound setting and spawns the chosen dog model under
 * dogBody. It then enables only the first control zone, works out world and stage from the scene
 * name, and starts either the tutorials or the countdown. TimeToStart leads into TimeToEnd, which
 * counts the clock down while the state is Game and shows the lose screen when time runs out.
 * Sheep report entering and leaving a zone by name; once all are in, Update times five seconds and
 * CompleteZone moves on to the next zone or ends the stage. At the end, FinalPoints saves best
 * score and stars and sets the flags the card screen reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager>
{
    public enum GameState
    {
        Win,
        Lose,
        Pause,
        Game,
        Menu,
    }

    /// <summary>
    /// Only Game lets the clock run and allows a win or loss. Pause, Win and Lose freeze the clock.
    /// </summary>
    public GameState gameState;

    public List<GameObject> dogsModels = new List<GameObject>();

    /// <summary>
    /// Only its Count is read here, as the number of sheep names that must be inside a zone.
    /// </summary>
    public List<GameObject> sheeps = new List<GameObject>();
    public GameObject dogBody;
    public bool barking;
    public bool sound = true;
    public float timeBarking = 0.2f;
    /// <summary>
    /// Remaining seconds. TimeToEnd counts it down, and FinalPoints turns it into stars and points.
    /// </summary>
    public float timeSecondsTotal = 150f;
    /// <summary>
    /// Seconds of delay before the clock starts.
    /// </summary>
    public float timeToStart = 3f;
    public Text textTime;

    public int totalPoints;
    public int totalStars;

    public GameObject winUI;
    public GameObject cardsUI;
    public GameObject loseUI;
    public GameObject gameUI;
    public GameObject pauseUI;

    public GameObject instantiateUI;
    public List<ControlZone> controlZones = new List<ControlZone>();
    public List<Image> gameUIImages = new List<Image>();

    public bool cardsMustAppear;
    public string world;
    public string stage;

    public bool dogMoving;
    public int initialTime;
    public bool allSheepsInZone;
    public Text sheepsInZoneSeconds_txt;
    /// <summary>
    /// Seconds that all sheep have stayed in the current zone. It resets to 0 whenever one leaves.
    /// </summary>
    float sheepsZoneSecs_f;
    const float sheepsZoneTotalSecs_f = 5;
    public Image[] tutorials_img;

    private float timeSeconds;
    private float timeMinutes;
    private DogMovement dogMovement;
    /// <summary>
    /// Index into controlZones of the one active zone.
    /// </summary>
    private int actualZone;

    /// <summary>
    /// Names of sheep currently in the active zone, with no duplicates.
    /// </summary>
    private List<string> sheepsName = new List<string>();

    #region GETTERS / SETTERS
    public DogMovement DogMovement { get => dogMovement; set => dogMovement = value; }
    #endregion
    
    void Start()
    {
        // AUDIO SETTINGS
        sound = AudioManager.Instance.IsEnabledSound();

        if (AudioManager.Instance.music != null)
        {
            AudioManager.Instance.music.PlayGamePlayBSO();
        }

        gameObject.GetComponent<AudioSource>().mute = !sound;

        // CHOOSE THE DOG
        int dog = PlayerPrefs.GetInt("DogReadyToPlay");

        // 0 means no dog was saved, so dog 1 is used. dogsModels is indexed from dog − 1.
        if (dog == 0)
        {
            dog = 1;
        }

        // Takes dogBody's X and Z but the model's own height and yaw.
        GameObject auxiliarDog = Instantiate(dogsModels[dog-1], new Vector3(dogBody.transform.position.x, dogsModels[dog-1].transform.position.y, dogBody.transform.position.z), Quaternion.Euler(new Vector3(0, dogsModels[dog-1].transform.eulerAngles.y, 0)));
        auxiliarDog.transform.SetParent(dogBody.transform);

        //change script
        dogBody.GetComponentInParent<DogMovement>().myAnimator = auxiliarDog.GetComponent<Animator>();

        // GAME STATE
        gameState = GameState.Game;

        // FADE IN UI
        GameUIAlpha1();

        // SET TIME GAME
        initialTime = (int)timeSecondsTotal;

        // Every zone starts off and only the first is enabled, so controlZones must not be empty.
        for (int i = 0; i < controlZones.Count; i++)
        {
            controlZones[i].gameObject.SetActive(false);
        }

        controlZones[0].gameObject.SetActive(true);

        // DOG MOVEMENT
        dogMovement = dogBody.GetComponentInParent<DogMovement>();

        // GET WORLD AND LEVEL
        stage = "" + SceneManager.GetActiveScene().name[SceneManager.GetActiveScene().name.Length - 1];

        // A scene name ending in 0 is treated as stage 10, with the world four characters from the
        // end. For example, "Stage2-10" gives world "2" and stage "10", while "Stage2-3" gives
        // world "2" and stage "3". Only one-digit worlds are read.
        if (stage == "0")
        {
            world = "" + SceneManager.GetActiveScene().name[SceneManager.GetActiveScene().name.Length - 4];
            stage = "10";
        }
        else
        { 
            world = "" + SceneManager.GetActiveScene().name[SceneManager.GetActiveScene().name.Length - 3];
        }

        // TIME
        TimerText();

        //BOTONES
        if (tutorials_img.Length>0)
        {
            // When the array has entries but the first is null, neither the tutorials nor the
            // countdown is started here.
            if (tutorials_img[0] != null)
            {
                StartCoroutine(ShowTutorials());
            }
        }
        else
        { 
            StopCoroutine(TimeToStart());
            StartCoroutine(TimeToStart());
        }
    }

    /// <summary>
    /// Counts in whole seconds, so timeToStart 3 waits 3 s and 2.5 also waits 3 s (i = 0, 1, 2).
    /// </summary>
    IEnumerator TimeToStart()
    {
        int i=0;

        while(timeToStart>i)
        {
            yield return new WaitForSeconds(1);
            i++;
        }

        StopCoroutine(TimeToEnd());
        StartCoroutine(TimeToEnd());
    }

    void TimerText()
    {
        // For example, 150 s gives 2 and 30, shown as "02:30", and 65 s gives "01:05".
        timeMinutes = Mathf.Floor(timeSecondsTotal / 60);
        timeSeconds = Mathf.Floor(timeSecondsTotal % 60);

        if (timeMinutes < 10)
        {
            textTime.text = "0" + timeMinutes;
        }
        else
        {
            textTime.text = "" + timeMinutes;
        }

        if (timeSeconds < 10)
        {
            textTime.text += ":0" + timeSeconds;
        }
        else
        {
            textTime.text += ":" + timeSeconds;
        }
    }

    IEnumerator TimeToEnd()
    {
        // Runs while the clock is at 0 or more, so from 150 it shows 00:00 and stops after
        // reaching −1. While not in Game the loop keeps ticking without counting down.
        while(timeSecondsTotal >= 0)
        {
            TimerText();

            if (gameState == GameState.Game)
            {
                timeSecondsTotal--;
            }
            yield return new WaitForSeconds(1);
        }

        // A lose screen appears only if the state is still Game when time runs out.
        if(gameState==GameState.Game)
        {
            GameObject lose = Instantiate(loseUI, instantiateUI.transform.position, instantiateUI.transform.rotation);
            // Centres the overlay on screen and sizes it to cover the whole screen.
            lose.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width / 2,  Screen.height / 2, 0);
            lose.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            lose.transform.SetParent(instantiateUI.transform);
            lose.SetActive(true);
            gameState = GameState.Lose;
            GameUIAlpha0();
        }
    }

    /// <summary>
    /// Shows each tutorial for 5 s, then hides the parent of the first one and starts the
    /// countdown.
    /// </summary>
    IEnumerator ShowTutorials()
    {
        int i=0;

        while (i < tutorials_img.Length)
        {
            tutorials_img[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(5);
            tutorials_img[i].gameObject.SetActive(false);
            i++;
        }

        tutorials_img[0].transform.parent.gameObject.SetActive(false);

        StopCoroutine(TimeToStart());
        StartCoroutine(TimeToStart());
    }

    void Update()
    {
        // CHEATS

        if (Input.GetKeyDown(KeyCode.A))
        {
            ToBark();
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            ToStop();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            NoStop();
        }

        // Scores the stage and shows the win screen like the last zone does, without checking the
        // state.
        if (Input.GetKeyDown(KeyCode.K))
        {
            FinalPoints();

            GameObject win = Instantiate(winUI, instantiateUI.transform.position, instantiateUI.transform.rotation);
            win.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            win.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            win.transform.SetParent(instantiateUI.transform);
            win.SetActive(true);
            Debug.Log(win.name);
            win.GetComponent<WinManager>().StageFinish();
            gameState = GameState.Win;
            GameUIAlpha0();
        }

        // END CHEATS
        if (allSheepsInZone)
        {
            // Shows whole seconds left, plus one. For example, after 2.3 s it shows (int)3.7 = 3.
            sheepsInZoneSeconds_txt.text = "Keep the sheeps in the area for " + ((int)(sheepsZoneTotalSecs_f - sheepsZoneSecs_f + 1)) + " seconds";
            sheepsZoneSecs_f += Time.deltaTime;
            sheepsInZoneSeconds_txt.gameObject.SetActive(true);

            // After five seconds in the zone, CompleteZone moves to the next zone or ends the
            // stage.
            if (sheepsZoneSecs_f >= sheepsZoneTotalSecs_f)
            {
                CompleteZone();
            }
        }
        else
        {
            sheepsInZoneSeconds_txt.gameObject.SetActive(false);
            sheepsZoneSecs_f = 0;
        }
    }

    public void ToStop()
    {
        dogMovement.dogStops = true;
    }

    public void NoStop()
    {
        dogMovement.dogStops = false;
    }

    public void ToBark()
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.ladrido);

        // Restarting by name resets the bark timer if the dog barks again before timeBarking runs
        // out.
        StopCoroutine("Barking");
        StartCoroutine("Barking");
    }

    IEnumerator Barking()
    {
        barking = true;
        yield return new WaitForSeconds(timeBarking);
        barking = false;

        dogMovement.myAnimator.SetBool("Bark", false);

    }

    public void SheepArrivesZone(string sheepName)
    {
        // A name already present is ignored, so CheckZone runs only on a new arrival.
        if (!sheepsName.Contains(sheepName))
        {
            sheepsName.Add(sheepName);
            CheckZone();
        }
    }

    public void SheepExitsZone(string sheepName)
    {
        if (sheepsName.Contains(sheepName))
        {
            // Any exit clears the flag, and Update then resets the zone timer.
            allSheepsInZone = false;
            sheepsName.Remove(sheepName);
        }
    }

    public void CheckZone()
    {
        // Compares unique names against the sheep count, so sheep that share a name count once.
        if (sheepsName.Count >= sheeps.Count)
        {
            allSheepsInZone = true;
        }
    }

    public void CompleteZone()
    {
        // Cleared so every sheep must enter the next zone again.
        sheepsName.Clear();
        // DESTROY THE FIRST ONE AND ACTIVATE THE NEXT ONE
        controlZones[actualZone].gameObject.SetActive(false);

        // With 3 zones, actualZone goes 0→1→2, and finishing zone 2 ends the stage.
        if (controlZones.Count - 1 > actualZone)
        {
            actualZone++;
            controlZones[actualZone].gameObject.SetActive(true);
        }
        else
        {
            // Only a stage still in Game can be won, not one that is paused or lost.
            if (gameState == GameState.Game)
            {
                FinalPoints();

                GameObject win = Instantiate(winUI, instantiateUI.transform.position, instantiateUI.transform.rotation);
                win.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                win.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
                win.transform.SetParent(instantiateUI.transform);
                win.SetActive(true);
                win.GetComponent<WinManager>().StageFinish();
                gameState = GameState.Win;
                GameUIAlpha0();
            }
        }

        allSheepsInZone = false;
    }

    public void FinalPoints()
    {
        //Calculo de estrellas
        float calculateStars = Mathf.Round(timeSecondsTotal / (initialTime / 3));
        
        totalStars = (int)calculateStars == 0 ? 1 : (int)calculateStars;
        // Works out to remaining seconds × 1000, so 120 s left gives 120000.
        totalPoints = (initialTime -(initialTime - (int)timeSecondsTotal)) * 1000;

        // GUARDAR DATOS
        if (PlayerPrefs.HasKey("PlayerScore"+SceneManager.GetActiveScene().name))
        {
            // HAY MARCAS
            // COMPROBAR SI HAY MAS PUNTUACION PARA GUARDARLO
            int auxiliarPoints = PlayerPrefs.GetInt("PlayerScore" + SceneManager.GetActiveScene().name);

            if (auxiliarPoints < totalPoints)
            {
                //GUARDAR PUNTOS
                PlayerPrefs.SetInt("PlayerScore" + SceneManager.GetActiveScene().name, totalPoints);
            }

            // The saved stars for the level only go up, and the global Stars total gains only the
            // difference. For example, a level at 1 star now earning 3 adds 2.
            int auxiliarStars = PlayerPrefs.GetInt("PlayerStars" + SceneManager.GetActiveScene().name);

            if (auxiliarStars < totalStars)
            {
                //GUARDAR ESTRELLAS
                PlayerPrefs.SetInt("PlayerStars" + SceneManager.GetActiveScene().name, totalStars);
                int auxiliarStarsTotal = PlayerPrefs.GetInt("Stars");

                PlayerPrefs.SetInt("Stars", auxiliarStarsTotal + (totalStars - auxiliarStars));
            }

            // Looks for the replay flag set by the world-card reward, such as "LevelAgain2-3".
            // When found, it clears the flag, makes cards appear and passes the flag on under the
            // scene name.
            string levelAgain = "LevelAgain" + world + "-" + stage;
            int newStarts = PlayerPrefs.GetInt(levelAgain);

            if (newStarts == 1)
            {
                cardsMustAppear = true;
                PlayerPrefs.SetInt(levelAgain, 0);
                // Handed on under the scene's name, which the card screen reads.
                PlayerPrefs.SetInt("LevelAgain" + SceneManager.GetActiveScene().name, 1);
            }
        }
        else
        { 
            // NO HAY MARCAS
            //GUARDAR PUNTOS Y ESTRELLAS

            PlayerPrefs.SetInt("PlayerScore" + SceneManager.GetActiveScene().name, totalPoints);

            PlayerPrefs.SetInt("PlayerStars" + SceneManager.GetActiveScene().name, totalStars);
            int auxiliarStars = PlayerPrefs.GetInt("Stars");

            PlayerPrefs.SetInt("Stars", auxiliarStars + totalStars);

            // CARTAS
            PlayerPrefs.SetInt("LevelAgain" + world + "-" + stage, 0);
            // A first completion of a level always shows cards.
            cardsMustAppear = true;
        }
    }

    public void DogStopDown()
    {
        // The whistle plays only if it is not already the current clip. currentClip is cleared
        // after the clip's length, so a later press can play it again.
        if (AudioManager.Instance.enabledSound)
        {
            if(AudioManager.Instance.currentClip != AudioManager.Instance.clips[(int)AudioManager.ClipNames.silbido])
            {
                AudioManager.Instance.PlaySound(AudioManager.ClipNames.silbido);
                Invoke("removeStopSound", AudioManager.Instance.currentClip.length);
            }            
        }

        // Holding stop makes the dog stop and clears its inertia flag on DogMovement.
        dogMovement.inertiaYet = false;
        dogMovement.dogStops = true;
    }

    void removeStopSound()
    {
        AudioManager.Instance.currentClip = null;
    }

    /// <summary>
    /// Releasing stop lets the dog move again and ends the Sit animation.
    /// </summary>
    public void DogStopUp()
    {
        dogMovement.dogStops = false;
        dogMovement.myAnimator.SetBool("Sit", false);
    }

    public void PauseGame()
    {
        // A pause overlay appears only during play, so pausing can't stack on a win, loss or
        // another pause.
        if (gameState == GameState.Game)
        {
            PlaySoundButton();

            GameObject pause = Instantiate(pauseUI, instantiateUI.transform.position, instantiateUI.transform.rotation);
            pause.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            pause.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            pause.transform.SetParent(instantiateUI.transform);
            pause.SetActive(true);
            gameState = GameState.Pause;
            GameUIAlpha0();
        }
    }

    /// <summary>
    /// Hides the HUD by setting image alpha to 0, with the images left active. The timer text is
    /// deactivated instead.
    /// </summary>
    public void GameUIAlpha0()
    {
        for (int i = 0; i < gameUIImages.Count; i++)
        {
            Color tempColor = gameUIImages[i].color;
            tempColor.a = 0;
            gameUIImages[i].color = tempColor;
        }

        textTime.gameObject.SetActive(false);
    }

    public void GameUIAlpha1()
    {
        for (int i = 0; i < gameUIImages.Count; i++)
        {
            Color tempColor = gameUIImages[i].color;
            tempColor.a = 1;
            gameUIImages[i].color = tempColor;
        }

        textTime.gameObject.SetActive(true);
    }

    public void PlaySoundButton()
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.click);
    }
}
