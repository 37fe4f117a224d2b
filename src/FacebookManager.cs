/*
 * Wraps the Facebook SDK for the main menu: it initializes the SDK, logs in with read permissions,
 * shares a link, sends app invites and logs out, switching MainMenuManager panels to match.
 * One-time bone rewards for the first login and the first completed invite are remembered through
 * PlayerPrefs keys. Outcomes of logins, logouts, invites and shares are sent as Analytics custom
 * events. A stored IsLoggedFacebook flag makes SetInit log a returning player back in after
 * initialization.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;


public class FacebookManager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static FacebookManager instance;
    /// <summary>
    /// Bones granted once each, also shown on the menu reward labels.
    /// </summary>
    public int FbLoginReward_int;
    public int FbInviteReward_int;

    /// <summary>
    /// Filled in Start from whether the PlayerPrefs keys of the same names exist; only a key's
    /// presence matters, not its value.
    /// </summary>
    public bool FBLoginRewarded = false;
    public bool FBInviteRewarded = false;

    private string meID;
    public bool isLogged = false;
    private List<object> scoresList = null;

    /// <summary>
    /// Replaces every space with %20, e.g. "a b" becomes "a%20b"; other characters are left
    /// unchanged.
    /// </summary>
    private string SpaceHere(string val) {
		return val.Replace(" ","%20");
	}

	void Awake() {
		if (instance == null) {
			instance = this;
			Debug.Log ("FacebookManager >> Awake");

			if (!FB.IsInitialized) {
				Debug.Log ("FacebookManager >> Awake >> !FB.IsInitialized");
				// SetInit runs when the SDK is ready; OnHideUnity runs when SDK screens hide or
				// show the game.
				FB.Init (SetInit, OnHideUnity);
			}
			else {
				Debug.Log ("FacebookManager >> Awake >> FB.IsInitialized");
				FB.ActivateApp ();
			}
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

    void Start()
    {
        FBLoginRewarded = PlayerPrefs.HasKey("FBLoginRewarded");
        FBInviteRewarded = PlayerPrefs.HasKey("FBInviteRewarded");

        // Reward badges stay visible until their reward is granted. MainMenuManager.instance must
        // exist before this Start runs.
        MainMenuManager.instance.FBLoginReward_go.SetActive(!FBLoginRewarded);
        MainMenuManager.instance.FBInviteReward_go.SetActive(!FBInviteRewarded);

        MainMenuManager.instance.FBLoginReward_txt.text = FbLoginReward_int.ToString();
        MainMenuManager.instance.FBInviteReward_txt.text = FbInviteReward_int.ToString();
    }

    public void SetInit() {
		Debug.Log ("Facebook Init done.");

		if (FB.IsLoggedIn) {
			Debug.Log ("Facebook Logged In");

			// Shows the logged-in and invite panels and hides the login prompts; AuthCallback and
			// FBLogOut set the same four panels.
			MainMenuManager.instance.login_Pn.SetActive(false);
            MainMenuManager.instance.loginSettings_Pn.SetActive(false);
            MainMenuManager.instance.loggedSettings_Pn.SetActive(true);

            MainMenuManager.instance.invite_pn.SetActive(true);

            isLogged = true;
		}
		else {
            isLogged = false;
			Debug.Log ("Facebook Logged Out");

            // A login stores 1 and a logout 0, so a player who left logged in is logged in again.
            if (PlayerPrefs.HasKey("IsLoggedFacebook") && PlayerPrefs.GetInt("IsLoggedFacebook") == 1)
            {
                FBLogin();
            }
		}
	}

	private void OnHideUnity(bool _isGameShown) {
		if (!_isGameShown) {
			// Stops scaled time while SDK screens cover the game and restores normal speed when it
			// shows again.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	public void FBLogin() {
		Debug.Log ("FacebookManager >> FBLogin");
		// The result arrives in AuthCallback.
		var permissions = new List<string> (){"user_about_me", "user_birthday", "user_friends"};

		FB.LogInWithReadPermissions (permissions, AuthCallback);
	}

	public void FBShareWithFriends(string _shareText) {
		Debug.Log ("FacebookManager >> FBShareWithFriends");

		// Without a session, a login starts instead and the text is not shared, so the caller must
		// share again afterwards.
		if (isLogged)
        {
            var uriImage = new System.Uri("https://images.example/app-icon.png");

            FB.ShareLink(new Uri("https://fb.me/APP_LINK_ID"),
               "Dogs of TURA", _shareText, uriImage, FeedCallback);
        }
        else
        {
            FBLogin();
        }
    }

    public void FBInviteFriends()
    {
        Debug.Log("FacebookManager >> FBInviteFriends");
        // The reward is granted only when the result holds didComplete set to true and was not
        // granted before. A null result, a missing key or false each log the same Error event.
        FB.Mobile.AppInvite(new System.Uri("https://fb.me/APP_LINK_ID"),
        new System.Uri("https://images.example/app-icon.png"),
         delegate (IAppInviteResult _result)
         {
             if (_result != null) {
                 Debug.Log("Friends Invited: " + _result.RawResult);
                 
                 if (_result.ResultDictionary.ContainsKey("didComplete"))
                 {
                     object _data = _result.ResultDictionary["didComplete"];
                     if ((bool)_data)
                     {
                         bool RewardedInvite = false;
                         if (!FBInviteRewarded)
                         {
                             FBInviteRewarded = true;
                             MainMenuManager.instance.FBInviteReward_go.SetActive(false);
                             MainMenuManager.instance.AddBones(FbInviteReward_int);
                             // Stored so the next Start hides the invite badge.
                             PlayerPrefs.SetInt("FBInviteRewarded", 1);
                             RewardedInvite = true;
                         }

                         Analytics.CustomEvent("FACEBOOK_INVITE", new Dictionary<string, object>
                         {
                             { "State", "Complete" },
                             { "Rewarded", RewardedInvite }
                         });
                     }
                     else
                     {
                         Analytics.CustomEvent("FACEBOOK_INVITE", new Dictionary<string, object>
                         {
                             { "State", "Error" },
                             { "Rewarded", false }
                         });
                     }
                 }
                 else
                 {
                     Analytics.CustomEvent("FACEBOOK_INVITE", new Dictionary<string, object>
                     {
                         { "State", "Error" },
                         { "Rewarded", false }
                     });
                 }
             }
             else
             {
                 Analytics.CustomEvent("FACEBOOK_INVITE", new Dictionary<string, object>
                 {
                     { "State", "Error" },
                     { "Rewarded", false }
                 });
             }
        });
    }

    public void FBLogOut()
    {
        Analytics.CustomEvent("FACEBOOK_LOGOUT");
        FB.LogOut();

		MainMenuManager.instance.login_Pn.SetActive(true);
        MainMenuManager.instance.loginSettings_Pn.SetActive(true);
        MainMenuManager.instance.loggedSettings_Pn.SetActive(false);

        MainMenuManager.instance.invite_pn.SetActive(false);

        // Clearing the flag keeps SetInit from logging in again on the next launch.
        PlayerPrefs.SetInt("IsLoggedFacebook", 0);
    }

	void FeedCallback (IShareResult _result) {
		if (_result != null) {
			Debug.Log ("FeedCallback >> IShareResult _result: " + _result);
			Debug.Log ("FeedCallback >> IShareResult _result: " + _result.ResultDictionary);
            // Any non-null result is logged as Complete. World and Level both carry the stage,
            // e.g. stage 3 gives World3 and Level3.
            Analytics.CustomEvent("FACEBOOK_SHARE", new Dictionary<string, object>
            {
                { "World", "World" + GameManager.Instance.stage },
                { "Level", "Level" + GameManager.Instance.stage },
                { "State", "Complete" }
            });
            Debug.Log("Se ha posteado");
		}
        else
        {
            Analytics.CustomEvent("FACEBOOK_SHARE", new Dictionary<string, object>
            {
                { "World", "World" + GameManager.Instance.stage },
                { "Level", "Level" + GameManager.Instance.stage },
                { "State", "Error" }
            });

        }
    }

    /// <summary>
    /// Only logs; the login state and panels were already updated before the publish request was
    /// made.
    /// </summary>
    private void PublishAuthCallback(ILoginResult _result)
    {
        Debug.Log("PUBLISH PERMISSIONS ACCEPTED");
    }
    private void AuthCallback(ILoginResult _result) {
        if (FB.IsLoggedIn) {
            Debug.Log("User login complete");
            bool FirstTimeLogin = false;
            // The key is set before the bones are added, so only the first login on this device is
            // rewarded.
            if (!PlayerPrefs.HasKey("FBLoginRewarded"))
            {
                FirstTimeLogin = true;
                PlayerPrefs.SetInt("FBLoginRewarded", 1);
                MainMenuManager.instance.AddBones(FbLoginReward_int);
            }

            Analytics.CustomEvent("FACEBOOK_LOGIN", new Dictionary<string, object>
            {
                { "State", "Complete" },
                { "Rewarded", FirstTimeLogin },
                { "Screen", SceneManager.GetActiveScene().name }
            });

            isLogged = true;
            PlayerPrefs.SetInt("IsLoggedFacebook", 1);

            AccessToken aToken = AccessToken.CurrentAccessToken;
            Debug.Log (aToken.UserId);
            meID = aToken.UserId;

            foreach (string perm in aToken.Permissions) {
                Debug.Log (perm);
            }
            MainMenuManager.instance.login_Pn.SetActive(false);
            MainMenuManager.instance.loginSettings_Pn.SetActive(false);
            MainMenuManager.instance.FBLoginReward_go.SetActive(false);
            MainMenuManager.instance.loggedSettings_Pn.SetActive(true);
            MainMenuManager.instance.invite_pn.SetActive(true);

            // The publish permission request comes right after the read login, and its result only
            // reaches PublishAuthCallback's log.
            FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, PublishAuthCallback);

        }
        else {
            // Any attempt that leaves FB.IsLoggedIn false, cancelled or failed, is reported as
            // Cancelled.
            Debug.Log("User cancelled login");
            Analytics.CustomEvent("FACEBOOK_LOGIN", new Dictionary<string, object>
            {
                { "State", "Cancelled" },
                { "Rewarded", false },
                { "Screen", SceneManager.GetActiveScene().name }
            });
        }   


	}


}
