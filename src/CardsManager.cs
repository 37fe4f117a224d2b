/*
 * Runs the reward-card screen shown after a stage. Start reads the saved world and level from
 * PlayerPrefs and sets how many cards may be picked, based on the GameManager's star count, or one
 * card on a stage "10". It shows that count and logs it to Unity Analytics. Each card click calls
 * ChooseCard, which counts picks down. Once none remain, or a world card was picked, every card
 * button is locked and the continue button appears. ContinueGame then uses optionSelected to pick
 * the scene to load, saving progress first when it moves forward. Card objects read stageBonds and
 * the sprite fields from here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;


public class CardsManager : MonoBehaviour {
    /// <summary>
    /// Selects the ContinueGame branch: 1 saves progress and loads the next stage, 2 loads the
    /// stage at the saved level number, 3 loads MainMenu, and any other value reloads the active
    /// scene.
    /// </summary>
    public int optionSelected;
    /// <summary>
    /// Bone amounts the cards draw from. ChooseCard removes each drawn entry, so one entry can't be
    /// drawn twice on one screen. Only 1, 10, 20 and 30 have a sprite.
    /// </summary>
    public List<int> stageBonds = new List<int>();
    public GameObject continueButton;
    public List<Button> buttonsUnderCards = new List<Button>();
    public List<Button> buttonsOverCards = new List<Button>();
    /// <summary>
    /// Picks left on this screen. It starts from the star count, with 3 stars raised to 4, and
    /// ChooseCard lowers it.
    /// </summary>
    public int howManyButtons;
    public Sprite cardOneBone;
    public Sprite cardTenBones;
    public Sprite cardTwentyBones;
    public Sprite cardThirtyBones;

    public Sprite worldCardOneBone;
    public Sprite worldCardHundrerBone;
    public Sprite[] worldCardSkin;
    public Sprite worldCardRepiteBones;

    public Text howManyCardsAreAvailable;
    public Text cardTitle_txt;

    private GameManager gameManager;

    private int currentWorld_int;
    private int currentLevel_int;

    [SerializeField]
    private Color fondoNormal;
    [SerializeField]
    private Color fondoMundo;

    private void Awake()
    {
        // Needs an object tagged GameManager in the scene, or GetComponent is called on null. A
        // stage "10" scene gets the world background colour.
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        
        if (gameManager.stage == "10")
        {
            GetComponent<Image>().color = fondoMundo;
        }
    }

    void Start ()
    {
        if (gameManager != null)
        {
            currentWorld_int = PlayerPrefs.GetInt("CurrentWorld");

            // CurrentWorld is stored zero-based and the level keys are one-based, so world 0 reads
            // CurrentLevelWorld1. A missing key leaves -100, which is sent to analytics as is.
            if (PlayerPrefs.HasKey("CurrentLevelWorld" + (currentWorld_int + 1)))
            {
                currentLevel_int = PlayerPrefs.GetInt("CurrentLevelWorld" + (currentWorld_int + 1));
            }
            else
            {
                currentLevel_int = -100;
            }

            // Stars map to picks as 1→1, 2→2, 3→4. A world-end stage always gives one pick. With
            // zero stars the screen skips straight to ContinueGame using the current
            // optionSelected.
            howManyButtons = gameManager.stage != "10" ? gameManager.totalStars : 1;

            if (howManyButtons == 3)
            {
                howManyButtons = 4;
            }
            else if(howManyButtons == 0)
            {
                ContinueGame();
            }

            if(howManyButtons>1)
            {
                cardTitle_txt.text = "cards";
            }
            else
            {
                cardTitle_txt.text = "card";
            }

            howManyCardsAreAvailable.text = "" + howManyButtons;

            Analytics.CustomEvent("CARDS", new Dictionary<string, object> { { "World", "World" + currentWorld_int }, { "Level", "Level" + currentLevel_int }, { "NCards", howManyButtons } });
        }
    }

    /// <summary>
    /// A world card ends the screen after one pick. Otherwise each pick takes one from
    /// howManyButtons, and the buttons lock when it reaches 0.
    /// </summary>
    public void ChooseCard(bool lastLevelOfWorld)
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.click);

        if (lastLevelOfWorld)
        {
            DisableButtons();
        }
        else
        {
            // Guard so extra clicks after the count reaches zero can't push it negative.
            if (howManyButtons > 0)
            {
                howManyButtons--;

                if(howManyButtons < 1)
                {
                    DisableButtons();
                }
            }
        }
    }

    void ShowOtherOptions()
    {

    }

    /// <summary>
    /// Locks every card in both lists so nothing more can be picked. The continue button is
    /// activated inside the loops, so it appears only if at least one list has buttons.
    /// </summary>
    void DisableButtons()
    {
        for (int i = 0; i < buttonsUnderCards.Count; i++)
        {
            buttonsUnderCards[i].interactable = false;
            continueButton.SetActive(true);
        }

        for (int i = 0; i < buttonsOverCards.Count; i++)
        {
            buttonsOverCards[i].interactable = false;
            continueButton.SetActive(true);
        }
    }

    public void ContinueGame()
    {
        AudioManager.Instance.PlaySound(AudioManager.ClipNames.click);

        switch (optionSelected)
        {
            case 1:
                gameManager.gameState = GameManager.GameState.Game;
                
                // Level 10 or higher rolls over to the next world. For example, world 0 level 10
                // saves CurrentWorld 1 and CurrentLevelWorld2 = 1, then loads "Stage2-1". World 0
                // level 3 saves CurrentLevelWorld1 = 4 and loads "Stage1-4".
                if (currentLevel_int >= 10)
                {
                    currentWorld_int++;
                    currentLevel_int = 0;
                 }

                PlayerPrefs.SetInt("CurrentWorld", currentWorld_int);
                PlayerPrefs.SetInt("CurrentLevelWorld" + (currentWorld_int + 1), currentLevel_int + 1);

                StartCoroutine(gameManager.winUI.GetComponent<WinManager>().DisplayLoadingScreen("Stage" + (currentWorld_int+1) + "-" + (currentLevel_int+1)));
                break;
            case 2:
                gameManager.gameState = GameManager.GameState.Game;
                // Uses the saved level without adding one, so world 0 level 3 loads "Stage1-3".
                StartCoroutine(gameManager.winUI.GetComponent<WinManager>().DisplayLoadingScreen("Stage" + (currentWorld_int+1) + "-"  + (currentLevel_int)));
                break;
            case 3:
                gameManager.gameState = GameManager.GameState.Menu;
                SceneManager.LoadScene("MainMenu");
                break;
            default:
                gameManager.gameState = GameManager.GameState.Game;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;
        }
    }
}
