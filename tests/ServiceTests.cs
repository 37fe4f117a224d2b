/*
 * Checks the Facebook and leaderboard integrations through the game's managers. It covers the
 * login and invite rewards paid in bones, keeping the login across Play.Reopen, sharing from the
 * win screen, logging out, and posting and showing leaderboard scores. Results are read from
 * PlayerPrefs, from which panels are active and from logged lines.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void SocialNetwork()
    {
        Play.Menu();
        Assert.True(Play.Logged("Facebook Init done."));
        FacebookManager.instance.FBLogin();
        Assert.True(FB.IsLoggedIn);
        // The first login pays 50 bones and swaps the login panel for the logged-in settings.
        Assert.Equal(50, PlayerPrefs.GetInt("bones"));
        Assert.True(MainMenuManager.instance.loggedSettings_Pn.activeSelf);
        Assert.False(MainMenuManager.instance.login_Pn.activeSelf);

        Play.Reopen();
        Assert.True(FB.IsLoggedIn);
        Assert.True(FacebookManager.instance.isLogged);
        // After a reopen the session is still logged in and the balance is unchanged, so the login
        // reward is not paid a second time.
        Assert.Equal(50, PlayerPrefs.GetInt("bones"));

        FacebookManager.instance.FBInviteFriends();
        // The first invite adds 25 bones (50 to 75) and hides the invite reward prompt.
        Assert.Equal(75, PlayerPrefs.GetInt("bones"));
        Assert.False(MainMenuManager.instance.FBInviteReward_go.activeSelf);

        MainMenuManager.instance.Play();
        Play.ThroughLoading();
        Play.Win();
        Assert.True(Play.Named("ShareFB").activeSelf);
        Play.Find<WinManager>().ShareFB();
        Assert.True(Play.Logged("FACEBOOK_SHARE World=World1, Level=Level1, State=Complete"));

        FacebookManager.instance.FBLogOut();
        Assert.False(FB.IsLoggedIn);
        Play.Reopen();
        Assert.False(FacebookManager.instance.isLogged);
        Assert.True(MainMenuManager.instance.login_Pn.activeSelf);
    }

    [Fact]
    public void FirstLoginAndFirstInviteRewardsAreGivenOnce()
    {
        Play.Menu();
        FacebookManager facebook = FacebookManager.instance;
        facebook.FBLogin();
        facebook.FBLogOut();
        facebook.FBLogin();
        facebook.FBInviteFriends();
        facebook.FBInviteFriends();
        // Logging in twice and inviting twice still totals 75 (50 + 25). The repeats are logged
        // with Rewarded=False.
        Assert.Equal(75, MainMenuManager.instance.bones);
        Assert.True(Play.Logged("FACEBOOK_LOGIN State=Complete, Rewarded=False"));
        Assert.True(Play.Logged("FACEBOOK_INVITE State=Complete, Rewarded=False"));

        Play.Reopen();
        // After a reopen, neither reward prompt comes back once its reward has been paid.
        Assert.False(Play.Named("LoginReward").activeSelf);
        Assert.False(Play.Named("InviteReward").activeSelf);
    }

    [Fact]
    public void SharingBeforeLoginLogsInInstead()
    {
        Play.Stage(2, 1);
        // Sharing while logged out starts a login instead, which pays the login reward and logs no
        // share.
        Play.Win().ShareFB();
        Assert.False(Play.Logged("[social] shared"));
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(50, PlayerPrefs.GetInt("bones"));
    }

    [Fact]
    public void Leaderboards()
    {
        Play.Menu();
        GPGDemo games = GPGDemo.instance;
        games.LogIn();
        Assert.True(Play.Logged("Login Sucess"));
        games.OnAddScoreToLeaderBoard(80000, "Stage1-1");
        games.OnAddScoreToLeaderBoard(95000, "Stage1-1");
        games.OnShowLeaderBoard("Stage1-1");
        // The board lists the scores from highest to lowest.
        Assert.True(Play.Logged("[leaderboard Stage1-1] 95000, 80000"));
        games.OnShowAllLeaderBoard();
        Assert.True(Play.Logged("[leaderboards] 1 board(s)"));

        games.OnLogOut();
        games.OnAddScoreToLeaderBoard(99000, "Stage1-1");
        // After logging out, adding a score is refused and logged.
        Assert.True(Play.Logged("Score not added"));

        Host.LoadNow("MainMenu");
        Host.Frame();
        Assert.Same(games, GPGDemo.instance);
        // Reloading the menu keeps the same GPGDemo instance, and exactly one object carries one.
        Assert.Single(Host.Objects, o => o.GetComponent<GPGDemo>() != null);
    }
}
