/*
 * Keeps one persistent object that activates Google Play Games as the Social platform and offers
 * login, logout, leaderboard display and score reporting; login and score results are only logged.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class GPGDemo : MonoBehaviour
{
    public static GPGDemo instance;
    void Awake()
    {
        if (instance == null)
        {
            // Survives scene loads, and copies made when a scene reloads destroy themselves.
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        // Routes Social calls to Play Games, so it must run before LogIn or score reports.
        PlayGamesPlatform.Activate();

    }

    public void LogIn()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Login Sucess");
            }
            else
            {
                Debug.Log("Login failed");
            }
        });
    }

    public void OnShowAllLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }


    public void OnShowLeaderBoard(string _leaderboard)
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(_leaderboard);
    }

    public void OnAddScoreToLeaderBoard(int _score, string _leaderboard)
    {
        Social.ReportScore(_score, _leaderboard, (bool success) =>
        {
            Debug.Log(success ? "Score added" : "Score not added");
        });
    }


    public void OnLogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
}
