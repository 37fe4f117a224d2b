/*
 * Handles a click on one reward card: it picks the reward, applies it and flips the card to show
 * it. On a normal stage, or a world-end stage flagged as a replay, it draws a random entry from
 * the parent CardsManager's stageBonds. That amount is added to the saved bones and to
 * MainMenuManager, and the entry is removed. Otherwise it draws one of four world rewards: 1 bone,
 * 100 bones, replay flags for levels 1–10 of the world, or unlocking the first dog skin not yet
 * bought. Each branch sets auxiliarSprite, which CardAnimation then shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class ChooseCard : MonoBehaviour {
    public GameObject thisCard;
    CardsManager cardsManager;
    Sprite auxiliarSprite;

    public GameObject explosion_ps;
    private bool levelReward = true;
    private string theLevel = string.Empty;

    /// <summary>
    /// Highest skin number the unlock loop checks. worldCardSkin is indexed from skin 2, so it
    /// needs numberOfSkins − 1 entries.
    /// </summary>
    private int numberOfSkins = 6;
    private GameManager gameManager;

    private void Awake()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    private void Start()
    {
        // The card must be a direct child of the object that holds the CardsManager.
        cardsManager = transform.parent.GetComponent<CardsManager>();
        // Holds the last two characters of the scene name.
        theLevel = SceneManager.GetActiveScene().name[SceneManager.GetActiveScene().name.Length-2] + "" + SceneManager.GetActiveScene().name[SceneManager.GetActiveScene().name.Length-1];
    }

    public void ThisCard()
    {
        // GameManager.FinalPoints stores this flag under the scene name when a replayed level is
        // completed.
        int levelAgain = PlayerPrefs.GetInt("LevelAgain"+SceneManager.GetActiveScene().name);

        // GameManager sets stage to "10" for scenes whose name ends in 0. World rewards apply only
        // there, and only when the replay flag is not set. stage must parse as an integer.
        if (int.Parse(gameManager.stage) != 10 || levelAgain == 1)
        {
            // Cleared so the next time this world-end stage is finished it gives world rewards
            // again.
            PlayerPrefs.SetInt("LevelAgain" + SceneManager.GetActiveScene().name, 0);

            // CARDS REWARD 1-9 STAGES
            cardsManager.ChooseCard(false);
            // Random.Range with ints excludes the upper bound, so box is 0..Count−1. With an empty
            // stageBonds it returns 0 and the index access throws.
            int box = Random.Range(0, cardsManager.stageBonds.Count);
            int bones = PlayerPrefs.GetInt("bones");

            // Adds the drawn value to the saved bones whatever it is. A value outside the cases
            // below still changes bones but calls no AddBones and leaves auxiliarSprite unchanged.
            PlayerPrefs.SetInt("bones", cardsManager.stageBonds[box] + bones);

            switch (cardsManager.stageBonds[box])
            {
                case 1:
                    auxiliarSprite = cardsManager.cardOneBone;
                    MainMenuManager.instance.AddBones(1);
                    Analytics.CustomEvent("CARD_REWARD_LEVEL", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Level", "Level" + gameManager.stage }, { "Reward", "Bones1" } });
                    break;
                case 10:
                    auxiliarSprite = cardsManager.cardTenBones;
                    MainMenuManager.instance.AddBones(10);
                    Analytics.CustomEvent("CARD_REWARD_LEVEL", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Level", "Level" + gameManager.stage }, { "Reward", "Bones10" } });
                    break;
                case 20:
                    auxiliarSprite = cardsManager.cardTwentyBones;
                    MainMenuManager.instance.AddBones(20);
                    Analytics.CustomEvent("CARD_REWARD_LEVEL", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Level", "Level" + gameManager.stage }, { "Reward", "Bones20" } });
                    break;
                case 30:
                    auxiliarSprite = cardsManager.cardThirtyBones;
                    MainMenuManager.instance.AddBones(30);
                    Analytics.CustomEvent("CARD_REWARD_LEVEL", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Level", "Level" + gameManager.stage }, { "Reward", "Bones30" } });
                    break;
            }

            // Removed so later picks on this screen draw only from what is left.
            cardsManager.stageBonds.RemoveAt(box);

            // Stops this card from being clicked again.
            gameObject.GetComponent<Button>().interactable = false;
            
            // END
        }
        else
        {
            // CARDS REWARD 10 STAGES
            cardsManager.ChooseCard(true);

            // Gives 0..3 with equal odds, one value for each world reward below.
            int option = Random.Range(0, 4);

            switch (option)
            {
                case 0:
                    auxiliarSprite = cardsManager.worldCardOneBone;
                    MainMenuManager.instance.AddBones(1);
                    Analytics.CustomEvent("CARD_REWARD_WORLD", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Reward", "Bones1" } });
                    break;
                case 1:
                    auxiliarSprite = cardsManager.worldCardHundrerBone;
                    MainMenuManager.instance.AddBones(100);
                    Analytics.CustomEvent("CARD_REWARD_WORLD", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Reward", "Bones100" } });
                    break;
                case 2:
                    auxiliarSprite = cardsManager.worldCardRepiteBones;
                    for(int i = 1; i <= 10; i++)
                    {
                        // Writes keys in the same "LevelAgain{world}-{stage}" form that
                        // FinalPoints checks, so each level of this world shows cards again the
                        // next time it is completed.
                        PlayerPrefs.SetInt("LevelAgain" + gameManager.world + "-" + i, 1);
                    }
                    Analytics.CustomEvent("CARD_REWARD_WORLD", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Reward", "RePlayWorld" } });
                    break;
                case 3:
                    string key;
                    int skin = 2;

                    // Goes through skins 2 to numberOfSkins and unlocks the first one without a
                    // DogBought key; the loop stops at that skin, so analytics reports it, or
                    // numberOfSkins+1 when nothing was found.
                    for (; skin <= numberOfSkins; skin++)
                    {
                        key = "DogBought" + skin;

                        if (!PlayerPrefs.HasKey(key))
                        {
                            key = "DogUnblocked" + skin;
                            PlayerPrefs.SetInt(key, 1);
                            // Skin 2 uses index 0. If every skin already has a DogBought key, no
                            // sprite is set and nothing is unlocked.
                            auxiliarSprite = cardsManager.worldCardSkin[skin-2];
                            break;
                        }
                    }
                    Analytics.CustomEvent("CARD_REWARD_WORLD", new Dictionary<string, object> { { "World", "World" + gameManager.world }, { "Reward", "SkinDog"+skin } });
                    break;
            }
        }

        // Started by name, so the coroutine's name must stay CardAnimation.
        StartCoroutine("CardAnimation");
    }

    /// <summary>
    /// Flips the card three times. Each flip shrinks X scale by 0.4 per frame until it reaches 0 or
    /// below, swaps the sprite, then grows it until it reaches 0.99 or above. From 1 it goes 0.6,
    /// 0.2, −0.2, then −0.2, 0.2, 0.6, 1.0. Odd flips show the reward and even flips restore the
    /// old sprite, so after flips 1, 2 and 3 the reward stays shown.
    /// </summary>
    IEnumerator CardAnimation()
    {
        Sprite oldSprite = thisCard.GetComponent<Image>().sprite;
        int i = 1;
        // The explosion is parented to the card without keeping world position, so it sits at the
        // card.
        Instantiate(explosion_ps, thisCard.transform, false);

        while(i <= 3)
        {
            while(thisCard.transform.localScale.x > 0f)
            {
                thisCard.transform.localScale -= new Vector3(0.4f, 0, 0);
                // A zero-second wait lets roughly one frame pass between scale steps.
                yield return new WaitForSeconds(0);
            }

            if(i%2==0)
            {
                thisCard.GetComponent<Image>().sprite = oldSprite;
            }
            else
            {
                thisCard.GetComponent<Image>().sprite = auxiliarSprite;
            }

            while (thisCard.transform.localScale.x < 0.99)
            {
                thisCard.transform.localScale += new Vector3(0.4f, 0, 0);
                yield return new WaitForSeconds(0);
            }

            yield return new WaitForSeconds(0.01f);
            i++;
        }
    }
}
