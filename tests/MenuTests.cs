/*
 * Drives the splash screen and the main menu, checking the timed splash sequence, the bones
 * counter and the message panel. It also checks that Play resumes from the saved world and level.
 * Values written to PlayerPrefs before a scene loads are what that scene reads, so each test sets
 * its saves first and then loads or plays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Splash()
    {
        Play.Restart("Splash");
        // At 0.6 s the publisher logo is fully white and the developer logo is still hidden. By
        // 3.6 s the developer logo shows and the scene is still Splash. By 7.1 s the main menu has
        // loaded.
        Play.Wait(0.6f);
        Assert.Equal(Color.white, Play.Named("Publisher").GetComponent<UnityEngine.UI.Image>().color);
        Assert.False(Play.Named("Developer").activeSelf);
        Play.Wait(3);
        Assert.True(Play.Named("Developer").activeSelf);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        Play.Wait(3.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MainMenu()
    {
        Play.Menu();
        // The menu reads the saved 40 when it loads. AddBones(-15) then moves both the save and
        // the label to 25, so the two must stay in step.
        PlayerPrefs.SetInt("bones", 40);
        Host.LoadNow("MainMenu");
        Assert.Equal("40", Play.Text("Bones"));
        MainMenuManager.instance.AddBones(-15);
        Assert.Equal(25, PlayerPrefs.GetInt("bones"));
        Assert.Equal("25", Play.Text("Bones"));
        MainMenuManager.instance.ShowMessage("Title", "Text");
        Assert.True(Play.Named("Message").activeSelf);
        Assert.Equal("Text", Play.Text("MessageText"));

        // CurrentWorld counts from zero here: a value of 1 together with CurrentLevelWorld2 = 4
        // resumes at Stage2-4.
        PlayerPrefs.SetInt("CurrentWorld", 1);
        PlayerPrefs.SetInt("CurrentLevelWorld2", 4);
        MainMenuManager.instance.Play();
        Play.ThroughLoading();
        Assert.Equal("Stage2-4", SceneManager.GetActiveScene().name);
        Assert.True(Play.Logged("[scene] Loading"));
    }

    [Fact]
    public void PlayStartsANewGameAtTheFirstLevel()
    {
        // With no saved progress, Play starts Stage1-1 and records level 1 as the current level of
        // world 1.
        Play.Menu();
        MainMenuManager.instance.Play();
        Play.ThroughLoading();
        Assert.Equal("Stage1-1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevelWorld1"));
    }
}
