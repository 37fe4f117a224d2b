/*
 * Plays stages to check the rules inside a stage. It covers the dog model and the world and stage
 * taken from the saves and the scene name, the tutorials and countdown, herding sheep through the
 * control zones, the keyboard controls of the dog, and stars and points from the time left. It
 * also checks when the reward cards are due, and the win, lose and pause screens with their
 * buttons. Play.Stage can take a setup action, whose saved values the stage reads as it starts.
 * Time only moves through Play.Wait and Host.Frame, so each assertion comes after the delay that
 * its behavior needs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests
{
    [Fact]
    public void StageStartAndTimer()
    {
        GameManager game = Play.Stage(1, 1);
        // Stage 1-1 starts with dog model 1, only the first control zone active, and world and
        // stage "1" and "1".
        Assert.Equal("DogModel1(Clone)", game.dogBody.transform.GetChild(0).name);
        Assert.True(game.controlZones[0].gameObject.activeSelf);
        Assert.False(game.controlZones[1].gameObject.activeSelf);
        Assert.Equal(("1", "1"), (game.world, game.stage));

        Play.Wait(1);
        // The move tutorial shows first and gives way to the bark tutorial. By 12 s the whole
        // tutorial group is hidden.
        Assert.True(Play.Named("TutorialMove").activeSelf);
        Play.Wait(5);
        Assert.False(Play.Named("TutorialMove").activeSelf);
        Assert.True(Play.Named("TutorialBark").activeSelf);
        Play.Wait(6);
        Assert.False(Play.Named("Tutorials").activeSelf);
        // The clock reads 02:30 (150 s) once the tutorials end, and 2.5 s later it reads 02:29.
        Assert.Equal("02:30", game.textTime.text);
        Play.Wait(2.5f);
        Assert.Equal("02:29", game.textTime.text);

        // With 1 second left, a 3-second wait runs the clock out, sets the Lose state and opens
        // the lose screen.
        game.timeSecondsTotal = 1;
        Play.Wait(3);
        Assert.Equal(GameManager.GameState.Lose, game.gameState);
        Assert.NotNull(Play.Find<LoseManager>());
    }

    [Fact]
    public void TheDogModelAndTheStageComeFromTheSavesAndTheSceneName()
    {
        // The setup action saves dog 4 before the stage spawns its model, and the world and stage
        // come from the scene name Stage3-10.
        GameManager game = Play.Stage(3, 10, () => PlayerPrefs.SetInt("DogReadyToPlay", 4));
        Assert.Equal("DogModel4(Clone)", game.dogBody.transform.GetChild(0).name);
        Assert.Equal(("3", "10"), (game.world, game.stage));
        game.timeSecondsTotal = 725;
        Play.Wait(4);
        // The clock shows minutes and seconds: 12:04 is 724 seconds.
        Assert.Equal("12:04", game.textTime.text);
    }

    static void MoveSheep(GameManager game, Vector3 zone)
    {
        for (int i = 0; i < game.sheeps.Count; i++)
        {
            // The sheep are lined up one unit apart around the zone, at offsets of i - 1: -1, 0
            // and +1 for the first three.
            game.sheeps[i].transform.position = zone + new Vector3(i - 1, 0, 0);
        }
        // A short wait lets the zone register the moved sheep.
        Play.Wait(0.1f);
    }

    [Fact]
    public void HerdingIntoZones()
    {
        GameManager game = Play.Stage(2, 1);
        MoveSheep(game, game.controlZones[0].transform.position);
        Assert.Equal("Keep the sheeps in the area for 5 seconds", game.sheepsInZoneSeconds_txt.text);
        // Holding every sheep in the zone for 5 s moves on to the second zone and hides the hint.
        Play.Wait(5);
        Assert.False(game.controlZones[0].gameObject.activeSelf);
        Assert.True(game.controlZones[1].gameObject.activeSelf);
        Assert.False(game.sheepsInZoneSeconds_txt.gameObject.activeSelf);

        MoveSheep(game, game.controlZones[1].transform.position);
        Play.Wait(5);
        // Clearing the last zone wins the stage, and the win title names the stage "Zone 2 - 1".
        Assert.Equal(GameManager.GameState.Win, game.gameState);
        Assert.Equal("Zone 2 - 1", Play.Text("Title"));
    }

    [Fact]
    public void SheepCountOnceByNameAndLeavingResetsTheHold()
    {
        GameManager game = Play.Stage(2, 1);
        game.SheepArrivesZone("Sheep1");
        game.SheepArrivesZone("Sheep1");
        game.SheepArrivesZone("Sheep2");
        // Arrivals are counted by name, so Sheep1 arriving twice counts once, and two names are
        // not all the sheep.
        Assert.False(game.allSheepsInZone);

        MoveSheep(game, game.controlZones[0].transform.position);
        Play.Wait(3);
        // Moving one sheep 20 units away for 0.1 s clears allSheepsInZone and resets the hold.
        game.sheeps[0].transform.position += new Vector3(20, 0, 0);
        Play.Wait(0.1f);
        Assert.False(game.allSheepsInZone);
        game.sheeps[0].transform.position -= new Vector3(20, 0, 0);
        Play.Wait(4.5f);
        // After the sheep returns, 4.5 s is not yet enough to clear the zone. A further 0.6 s,
        // past 5 s in all, is enough.
        Assert.True(game.controlZones[0].gameObject.activeSelf);
        Play.Wait(0.6f);
        Assert.True(game.controlZones[1].gameObject.activeSelf);
    }

    [Fact]
    public void DogControl()
    {
        GameManager game = Play.Stage(2, 1, () =>
        {
            // These saves make dog 2 the selected dog with speed at level 3. Holding right for 1
            // second then moves the dog about 8 units.
            PlayerPrefs.SetInt("DogSelected", 2);
            PlayerPrefs.SetInt("Dog2_Skill_Speed", 3);
        });
        Rigidbody dog = game.dogBody.GetComponent<Rigidbody>();
        Vector3 start = dog.position;
        Input.SetKey(KeyCode.RightArrow, true);
        Play.Wait(1);
        Assert.True(game.dogMoving);
        Assert.Equal(8, dog.position.x - start.x, 0);

        Play.Hold(KeyCode.S, 0.1f);
        Input.SetKey(KeyCode.RightArrow, false);
        // Right after S the dog is still sliding to the right, with a speed between 1 and 8.
        Assert.InRange(dog.velocity.x, 1, 8);
        Play.Wait(1);
        // A second later it is at rest and sitting. DogStopUp clears the sit.
        Assert.Equal(Vector3.zero, dog.velocity);
        Assert.True(game.DogMovement.inertiaYet);
        Animator animator = game.DogMovement.myAnimator;
        Assert.True(animator.GetBool("Sit"));
        game.DogStopUp();
        Assert.False(animator.GetBool("Sit"));

        Play.Hold(KeyCode.A, 0.1f);
        // A brief A starts a bark: the flag, the Bark animation and the "ladrido" clip. All of
        // them clear within 0.2 s.
        Assert.True(game.barking);
        Assert.True(animator.GetBool("Bark"));
        Assert.Equal("ladrido", AudioManager.Instance.currentClip.name);
        Play.Wait(0.2f);
        Assert.False(game.barking);
        Assert.False(animator.GetBool("Bark"));

        Play.Win();
        Assert.Equal(GameManager.GameState.Win, game.gameState);
    }

    [Fact]
    public void AStopBySAfterAFullStopAndDBrakesToAHaltToo()
    {
        GameManager game = Play.Stage(2, 1);
        Rigidbody dog = game.dogBody.GetComponent<Rigidbody>();
        Input.SetKey(KeyCode.RightArrow, true);
        Play.Wait(0.5f);
        Play.Hold(KeyCode.S, 0.1f);
        Play.Wait(1);
        Assert.True(game.DogMovement.inertiaYet);
        // After a full stop, D sets the dog moving again, and a second S brings it back to zero
        // velocity.
        Play.Hold(KeyCode.D, 0.1f);
        Play.Wait(0.3f);
        Assert.True(game.dogMoving);
        Play.Hold(KeyCode.S, 0.1f);
        Input.SetKey(KeyCode.RightArrow, false);
        Play.Wait(1);
        Assert.Equal(Vector3.zero, dog.velocity);
        Assert.True(game.DogMovement.inertiaYet);
    }

    [Fact]
    public void Scoring()
    {
        GameManager game = Play.Stage(2, 1);
        game.timeSecondsTotal = 100;
        Play.Win();
        // Winning with 100 s left gives 2 stars and 100000 points. These are saved for the stage
        // and counted in the Stars total, and a first win makes the cards due.
        Assert.Equal((2, 100000), (game.totalStars, game.totalPoints));
        Assert.Equal("100000", Play.Text("Points"));
        Assert.Equal(100000, PlayerPrefs.GetInt("PlayerScoreStage2-1"));
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerStarsStage2-1"));
        Assert.Equal(2, PlayerPrefs.GetInt("Stars"));
        Assert.True(game.cardsMustAppear);
    }

    [Fact]
    public void StarsAndPointsFromTheTimeLeftKeepOnlyTheBest()
    {
        GameManager game = Play.Stage(2, 1);
        game.timeSecondsTotal = 10;
        game.FinalPoints();
        // 10 s left gives 1 star and 10000 points, and 150 s gives 3 stars.
        Assert.Equal((1, 10000), (game.totalStars, game.totalPoints));

        game.timeSecondsTotal = 150;
        game.FinalPoints();
        Assert.Equal(3, game.totalStars);
        Assert.Equal(3, PlayerPrefs.GetInt("Stars"));

        game.timeSecondsTotal = 80;
        game.FinalPoints();
        // A worse run with 80 s left keeps the saved best of 3 stars and 150000 points. The Stars
        // total stays at 3, so it follows each stage's best.
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerStarsStage2-1"));
        Assert.Equal(150000, PlayerPrefs.GetInt("PlayerScoreStage2-1"));
        Assert.Equal(3, PlayerPrefs.GetInt("Stars"));
    }

    [Fact]
    public void CardsAreDueOnAFirstWinOrAReplayFlag()
    {
        GameManager game = Play.Stage(2, 1, () => PlayerPrefs.SetInt("LevelAgain2-1", 1));
        game.FinalPoints();
        // A set replay flag makes the cards due and is reset to 0 in the same call.
        Assert.True(game.cardsMustAppear);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelAgain2-1"));

        game.cardsMustAppear = false;
        game.FinalPoints();
        // With the stage already won and no flag set, cards are not due.
        Assert.False(game.cardsMustAppear);

        PlayerPrefs.SetInt("LevelAgain2-1", 1);
        game.FinalPoints();
        Assert.True(game.cardsMustAppear);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelAgain2-1"));
    }

    [Fact]
    public void WinScreen()
    {
        GameManager game = Play.Stage(2, 4);
        WinManager win = Play.Win();
        Assert.Equal("Zone 2 - 4", Play.Text("Title"));
        Play.Wait(0.5f);
        // The stars appear one by one: the first at 0.5 s, not yet the second, and the third by
        // 1.5 s.
        Assert.True(Play.Named("Star1").activeSelf);
        Assert.False(Play.Named("Star2").activeSelf);
        Play.Wait(1);
        Assert.True(Play.Named("Star3").activeSelf);
        // The last level is kept under LastLevelWorld1, and the stage's stars under
        // Stars_Level4World2.
        Assert.Equal(4, PlayerPrefs.GetInt("LastLevelWorld1"));
        Assert.Equal(3, PlayerPrefs.GetInt("Stars_Level4World2"));
        // While not logged in, the Facebook login button shows in place of share.
        Assert.True(Play.Named("LoginFB").activeSelf);
        Assert.False(Play.Named("ShareFB").activeSelf);

        win.ShowLeaderboards();
        Assert.True(Play.Logged("[leaderboards]"));

        win.NextLevel();
        Assert.NotNull(Play.Find<CardsManager>());
        // The first NextLevel opens the cards with option 1. A second NextLevel then loads
        // Stage2-5 and saves 5 as the current level of world 2.
        Assert.Equal(1, Play.Find<CardsManager>().optionSelected);
        win.NextLevel();
        Play.ThroughLoading();
        Assert.Equal("Stage2-5", SceneManager.GetActiveScene().name);
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevelWorld2"));
    }

    [Fact]
    public void WinButtonsGoThroughTheCardsWhenDue()
    {
        Play.Stage(2, 4);
        Play.Win().RestartLevel();
        Host.Frame();
        // RestartLevel opens the cards with option 2, and continuing reloads the same stage.
        Assert.Equal(2, Play.Find<CardsManager>().optionSelected);
        Play.Find<CardsManager>().ContinueGame();
        Play.ThroughLoading();
        Assert.Equal("Stage2-4", SceneManager.GetActiveScene().name);

        PlayerPrefs.SetInt("LevelAgain2-4", 1);
        Play.Win().MainMenu();
        Host.Frame();
        // With the replay flag set, MainMenu goes through the cards with option 3, and continuing
        // lands on the main menu.
        Assert.Equal(3, Play.Find<CardsManager>().optionSelected);
        Play.Find<CardsManager>().ContinueGame();
        Host.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AfterLevelTenTheNextWorldAndAfterTheLastWorldNoNext()
    {
        GameManager game = Play.Stage(2, 10);
        WinManager win = Play.Win();
        game.cardsMustAppear = false;
        // Without cards, NextLevel from level 10 goes to Stage3-1. It saves world index 2 and
        // level 1 of world 3.
        win.NextLevel();
        Play.ThroughLoading();
        Assert.Equal("Stage3-1", SceneManager.GetActiveScene().name);
        Assert.Equal((2, 1), (PlayerPrefs.GetInt("CurrentWorld"), PlayerPrefs.GetInt("CurrentLevelWorld3")));

        Play.Stage(2, 10);
        Play.Win().NextLevel();
        Host.Frame();
        // When the cards are due, continuing from them reaches the same next world.
        Play.Find<CardsManager>().ContinueGame();
        Play.ThroughLoading();
        Assert.Equal("Stage3-1", SceneManager.GetActiveScene().name);

        Play.Stage(5, 10);
        win = Play.Win();
        // In world 5 the Next button is hidden, and NextLevel falls back to option 3.
        Assert.False(Play.Named("Next").activeSelf);
        win.NextLevel();
        Assert.Equal(3, Play.Find<CardsManager>().optionSelected);
    }

    [Fact]
    public void TheLastLevelReportsTheFinishedGameOnce()
    {
        Play.Stage(5, 10, () => PlayerPrefs.SetInt("bones", 70));
        Play.Win();
        Play.Find<WinManager>().StageFinish();
        // Even with StageFinish called again after the win, WORLD_FINISHED is logged exactly once,
        // with the stars and the 70 saved bones.
        Assert.Single(Play.Log, l => l.Contains("WORLD_FINISHED Stars=3, Bones=70"));
    }

    [Fact]
    public void LoseScreen()
    {
        GameManager game = Play.Stage(2, 3);
        game.timeSecondsTotal = 0;
        Play.Wait(5);
        LoseManager lose = Play.Find<LoseManager>();
        // The lose title says "Level" where the win title says "Zone". The lose music loops, and
        // an ad is logged.
        Assert.Equal("Level 2 - 3", Play.Text("Title"));
        AudioSource music = AudioManager.Instance.music.GetComponent<AudioSource>();
        Assert.Equal(("Lose", true, true), (music.clip.name, music.loop, music.isPlaying));
        Assert.True(Play.Logged("[ads]"));

        lose.RestartLevel();
        Host.Frame();
        // Restarting reloads the stage and removes the lose screen.
        Assert.Equal("Stage2-3", SceneManager.GetActiveScene().name);
        Assert.Null(Play.Find<LoseManager>());

        GameManager.Instance.timeSecondsTotal = 0;
        Play.Wait(5);
        Play.Find<LoseManager>().MainMenu();
        Host.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Pause()
    {
        GameManager game = Play.Stage(2, 1);
        Play.Wait(5);
        game.PauseGame();
        Host.Frame();
        PauseManager pause = Play.Find<PauseManager>();
        Assert.Equal(GameManager.GameState.Pause, game.gameState);
        float timeLeft = game.timeSecondsTotal;
        Play.Wait(3);
        // The clock stays frozen for as long as the pause screen is up.
        Assert.Equal(timeLeft, game.timeSecondsTotal);

        pause.SoundGame();
        Assert.False(AudioManager.Instance.IsEnabledSound());
        Assert.True(game.GetComponent<AudioSource>().mute);
        // SoundGame turns sound off: the manager reports it disabled, the stage's audio source is
        // muted and the off icon shows.
        Assert.True(pause.soundOff.activeSelf);
        pause.ResumeGame();
        Host.Frame();
        Assert.Null(Play.Find<PauseManager>());
        Assert.Equal(GameManager.GameState.Game, game.gameState);
        Play.Wait(2);
        // Resuming closes the pause screen, returns to the Game state and starts the clock again.
        Assert.True(game.timeSecondsTotal < timeLeft);

        game.PauseGame();
        Play.Find<PauseManager>().RestartLevel();
        Host.Frame();
        Host.Frame();
        // The sound setting survives a restart from the pause screen.
        Assert.False(GameManager.Instance.sound);
        GameManager.Instance.PauseGame();
        Play.Find<PauseManager>().MainMenu();
        Host.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseOpensOnlyWhilePlaying()
    {
        GameManager game = Play.Stage(2, 1);
        Play.Win();
        game.PauseGame();
        Host.Frame();
        // Pausing after a win opens no pause screen and leaves the Win state in place.
        Assert.Null(Play.Find<PauseManager>());
        Assert.Equal(GameManager.GameState.Win, game.gameState);
    }
}
