/*
 * Exercises the reward cards shown after a won stage, the dog shop and the bones shop. The Cards
 * helper wins a stage with a chosen time left and returns the card screen. The tests then pick
 * cards and check bones, unlock and replay keys in PlayerPrefs, and follow the continue button
 * into the next scene. The dog shop tests cover prices, skill levels kept per dog, the fallback to
 * the bones shop when bones run short, and the granting of pending dogs. Analytics events are
 * checked through the logged lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RewardTests
{
    /// <summary>
    /// Time left is set before the win because the number of picks follows from it. The default of
    /// 150 gives the four picks seen in RewardCards, and 60 gives one.
    /// </summary>
    static CardsManager Cards(int world, int level, float timeLeft = 150)
    {
        GameManager game = Play.Stage(world, level);
        game.timeSecondsTotal = timeLeft;
        Play.Win().NextLevel();
        return Play.Find<CardsManager>();
    }

    static ChooseCard[] CardsOf(CardsManager cards) => cards.GetComponentsInChildren<ChooseCard>();

    [Fact]
    public void RewardCards()
    {
        CardsManager cards = Cards(2, 1);
        // One frame lets the card screen fill in its counter before it is read.
        Host.Frame();
        Assert.Equal("4", cards.howManyCardsAreAvailable.text);
        foreach (ChooseCard card in CardsOf(cards))
        {
            card.ThisCard();
        }
        // After every available card is picked, the save and the menu manager both show 61, so a
        // pick updates both.
        Assert.Equal(61, PlayerPrefs.GetInt("bones"));
        Assert.Equal(61, MainMenuManager.instance.bones);
        Assert.Empty(cards.stageBonds);
        Assert.True(cards.continueButton.activeSelf);
        // Once the picks are used up, the buttons over the cards are disabled and only the
        // continue button remains.
        Assert.All(cards.buttonsOverCards, b => Assert.False(b.interactable));

        // A second later the first card has turned to one of the four bone faces and its scale is
        // back near 1.
        Play.Wait(1);
        Sprite shown = CardsOf(cards)[0].GetComponent<Image>().sprite;
        Assert.Contains(shown, new[] { cards.cardOneBone, cards.cardTenBones, cards.cardTwentyBones, cards.cardThirtyBones });
        Assert.Equal(1, CardsOf(cards)[0].transform.localScale.x, 0.2);

        cards.ContinueGame();
        Play.ThroughLoading();
        Assert.Equal("Stage2-2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PicksComeFromTheStars()
    {
        CardsManager cards = Cards(2, 1, 60);
        Host.Frame();
        // With 60 seconds left the player gets a single pick, and using it brings up the continue
        // button at once.
        Assert.Equal(1, cards.howManyButtons);
        CardsOf(cards)[0].ThisCard();
        Assert.True(cards.continueButton.activeSelf);

        // The last stage of a world also gives one pick, even with the default 150 seconds left.
        cards = Cards(2, 10);
        Host.Frame();
        Assert.Equal(1, cards.howManyButtons);

        GameManager game = Play.Stage(2, 3);
        Play.Win();
        // Zeroing the stars after the win makes NextLevel skip the cards and go straight through
        // loading to the next stage.
        game.totalStars = 0;
        Play.Find<WinManager>().NextLevel();
        // The log is cleared so that Logged only sees the load started by this NextLevel.
        Play.Log.Clear();
        Play.ThroughLoading();
        Assert.True(Play.Logged("[scene] Loading"));
        Assert.Equal("Stage2-4", SceneManager.GetActiveScene().name);
    }

    // Seeds the game's random numbers so that the world card drawn next is the given one.
    static void NextWorldCard(int option)
    {
        int seed = 0;
        do
        {
            // Each candidate seed is tried on a single draw. For example, if seeds 1 and 2 give
            // other values and seed 3 gives the option, the loop stops at 3.
            Random.seed = ++seed;
        }
        while (Random.Range(0, 4) != option);
        // The check in the loop used up the draw, so the seed is set again. The game's next
        // Random.Range(0, 4) then repeats that same value.
        Random.seed = seed;
    }

    [Fact]
    public void WorldCardsOfTheLastStage()
    {
        CardsManager cards = Cards(2, 10);
        Host.Frame();
        // The 40 extra bones give the first world card a known balance to start from.
        MainMenuManager.instance.AddBones(40);
        ChooseCard[] choices = CardsOf(cards);

        NextWorldCard(0);
        choices[0].ThisCard();
        // Option 0 leaves the balance at 41 and brings up the continue button.
        Assert.Equal(41, PlayerPrefs.GetInt("bones"));
        Assert.True(cards.continueButton.activeSelf);

        NextWorldCard(1);
        choices[1].ThisCard();
        // Option 1 adds 100 bones, taking the balance from 41 to 141.
        Assert.Equal(141, PlayerPrefs.GetInt("bones"));

        NextWorldCard(2);
        choices[2].ThisCard();
        // Option 2 marks every level from 1 to 10 of world 2 for replay by setting each
        // LevelAgain2-n key to 1.
        Assert.All(Enumerable.Range(1, 10), l => Assert.Equal(1, PlayerPrefs.GetInt("LevelAgain2-" + l)));

        // Option 3 unblocks the next dog not yet bought. With dog 2 marked as bought, dog 3 is
        // unblocked and dog 2 is not.
        PlayerPrefs.SetInt("DogBought2", 1);
        NextWorldCard(3);
        choices[3].ThisCard();
        Assert.Equal(1, PlayerPrefs.GetInt("DogUnblocked3"));
        Assert.False(PlayerPrefs.HasKey("DogUnblocked2"));
        Play.Wait(1);
        // After the flip, a world card shows the world-card face at index 1, not a bone face.
        Assert.Equal(cards.worldCardSkin[1], choices[3].GetComponent<Image>().sprite);

        // The replayed world's last stage gives its cards again, with a stage reward.
        Host.LoadNow("Stage2-10");
        Host.Frame();
        // Here RestartLevel goes through the cards first, and the pick logs which world and level
        // gave the reward.
        Play.Win().RestartLevel();
        Host.Frame();
        CardsOf(Play.Find<CardsManager>())[0].ThisCard();
        Assert.True(Play.Logged("CARD_REWARD_LEVEL World=World2, Level=Level10"));
    }

    [Fact]
    public void DogShop()
    {
        Play.Menu();
        GameObject shopPanel = Play.Named("DogShop");
        DogShop shop = shopPanel.GetComponent<DogShop>();
        shopPanel.SetActive(true);
        Assert.Equal("German Shepherd", Play.Text("DogName"));
        // On a first visit the German Shepherd is shown and dog 1 is the dog ready to play.
        Assert.Equal(1, PlayerPrefs.GetInt("DogReadyToPlay"));

        shop.SelectDog(2);
        Assert.Equal("599", Play.Text("DogCost"));
        Assert.True(shop.buyButton_go.activeSelf);
        // Dog 2 costs 599 and is not owned yet, so the buy button shows and its skill buttons stay
        // disabled.
        Assert.False(shop.addSkills_btn[0].interactable);

        MainMenuManager.instance.AddBones(700);
        shop.BuyDog();
        // Buying spends 599 of the 700 bones, leaving 101. It makes dog 2 the dog ready to play,
        // switches its background to the selected colour and hides the buy button.
        Assert.Equal(101, PlayerPrefs.GetInt("bones"));
        Assert.Equal(2, PlayerPrefs.GetInt("DogReadyToPlay"));
        Assert.Equal(shop.SelectedDog_color, shop.EKIBG_img.color);
        Assert.False(shop.buyButton_go.activeSelf);

        shop.AddSkill("speed");
        Assert.Equal(46, PlayerPrefs.GetInt("bones"));
        // Raising dog 2's speed to level 4 costs 55 (101 to 46), while dog 1 keeps level 2, so
        // skill levels are stored per dog. The next level is priced at 70.
        Assert.Equal(4, PlayerPrefs.GetInt("Dog2_Skill_Speed"));
        Assert.Equal(2, PlayerPrefs.GetInt("Dog1_Skill_Speed"));
        Assert.Equal("70", Play.Text("SpeedCost"));
        shop.SelectDog(1);
        // Switching away and back reloads speed_int from the saves, so the purchase survives
        // reselection.
        shop.SelectDog(2);
        Assert.Equal(4, shop.speed_int);
    }

    [Fact]
    public void TheFirstVisitSelectsDog1SoPurchasesAddUpAndApplyInTheStage()
    {
        // The shop is used inside the stage through the setup action, before the stage reads the
        // dog's skills.
        Play.Stage(1, 2, () =>
        {
            MainMenuManager.instance.AddBones(61);
            Play.Named("DogShop").SetActive(true);
            DogShop shop = Play.Find<DogShop>();
            shop.AddSkill("strength");
            shop.AddSkill("stealth");
            shop.AddSkill("strength");
        });
        Assert.Equal((2, 1), (PlayerPrefs.GetInt("Dog1_Skill_strength"), PlayerPrefs.GetInt("Dog1_Skill_Stealth")));
        // The box's mass of 2.5 is where the bought strength level takes effect inside the stage.
        Assert.Equal(2.5f, Play.Named("Box").GetComponent<Rigidbody>().mass);
    }

    [Fact]
    public void SkillsCostFifteenALevelLessFiveUpToFive()
    {
        Play.Menu();
        DogShop shop = Play.Named("DogShop").GetComponent<DogShop>();
        shop.gameObject.SetActive(true);
        shop.SelectDog(1);
        MainMenuManager.instance.AddBones(1000);
        // Speed starts at 2, so the first three clicks buy levels 3, 4 and 5 for 40, 55 and 70.
        // The fourth click at the top level spends nothing.
        for (int i = 0; i < 4; i++)
        {
            shop.AddSkill("speed");
        }
        Assert.Equal(5, PlayerPrefs.GetInt("Dog1_Skill_Speed"));
        Assert.Equal(1000 - 40 - 55 - 70, MainMenuManager.instance.bones);
        Assert.False(shop.addSkills_btn[0].interactable);
        Assert.False(shop.speedCost_txt.gameObject.activeSelf);
        // GetCostSkill(n) equals 15n - 5, for example 15 × 4 - 5 = 55.
        Assert.Equal(new[] { 10, 25, 40, 55, 70 }, Enumerable.Range(1, 5).Select(shop.GetCostSkill));
    }

    [Fact]
    public void TooFewBonesOpenTheBonesShop()
    {
        Play.Menu();
        DogShop shop = Play.Named("DogShop").GetComponent<DogShop>();
        shop.gameObject.SetActive(true);
        MainMenuManager.instance.AddBones(30);
        // Level 3 costs 40, more than the 30 owned, so nothing is spent and the level stays at 2.
        // Instead the shop prompts for bones and opens the bones shop.
        shop.AddSkill("speed");
        Assert.Equal(30, MainMenuManager.instance.bones);
        Assert.Equal(2, PlayerPrefs.GetInt("Dog1_Skill_Speed"));
        Assert.Equal("Do you need some bones?", Play.Text("MessageTitle"));
        Assert.True(Play.Named("ShopBones").activeSelf);
    }

    [Fact]
    public void PendingDogsAreGrantedOneAnOpening()
    {
        Play.Menu();
        PlayerPrefs.SetInt("DogUnblocked3", 1);
        PlayerPrefs.SetInt("DogUnblocked5", 1);
        GameObject shop = Play.Named("DogShop");
        shop.SetActive(true);
        // Only one pending dog is granted per opening, the lower-numbered one first. It is free,
        // since bones stay at 0, and a "New Dog" message is shown.
        Assert.True(PlayerPrefs.HasKey("DogBought3"));
        Assert.False(PlayerPrefs.HasKey("DogBought5"));
        Assert.Equal("New Dog", Play.Text("MessageTitle"));
        Assert.Equal(0, PlayerPrefs.GetInt("bones"));

        shop.SetActive(false);
        shop.SetActive(true);
        // Reopening grants dog 5, and both unblocked keys are gone once their dogs are granted.
        Assert.True(PlayerPrefs.HasKey("DogBought5"));
        Assert.False(PlayerPrefs.HasKey("DogUnblocked3") || PlayerPrefs.HasKey("DogUnblocked5"));
    }

    [Fact]
    public void BonesShop()
    {
        Play.Menu();
        ShopBonesManager bonesShop = Play.Named("ShopBones").GetComponent<ShopBonesManager>();
        bonesShop.SetActiveInventory();
        Assert.True(bonesShop.gameObject.activeSelf);
        // The logged LastScreen names the screen the bones shop was opened from: the menu, or the
        // dog shop when its panel is active.
        Assert.True(Play.Logged("SHOP_OPENED LastScreen=MainMenu"));

        bonesShop.DogShop.SetActive(true);
        bonesShop.SetActiveInventory();
        Assert.True(Play.Logged("SHOP_OPENED LastScreen=DogShop"));
    }
}
