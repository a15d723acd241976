/*
 * Initializes the Facebook SDK if needed, requests read permissions when the login button is
 * pressed with internet available, and hides the login button once a session exists. isLoggingIn
 * is set before the login request and cleared in the callback, so other code can tell a login is
 * in progress. Game time is paused while Unity is hidden by Facebook UI.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class Button_FBLogin : MonoBehaviour
{
    public GameObject bttLogin;
    public popupError popupErr;
    public bool isLoggingIn;
    void Start()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(onInitComplete, onHideUnity, null);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

        // Handles a session that already exists at startup; the button is also hidden after a
        // successful login in authCallback.
        if(FB.IsLoggedIn && bttLogin != null)
        {
            bttLogin.SetActive(false);
        }
    }

    void onHideUnity(bool isUnityShown)
    {
        if (isUnityShown)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;

        }
    }

    void onInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            print("fb is logged in");
        }
        else
        {
            print("fb is not logged in");
        }
    }

    public void FBLoginButtonPressed()
    {
        if (InternetChecker.Instance.CheckInternetAvailable())
        {
            var permissions = new List<string>(){"public_profile", "email", "user_friends"};
            isLoggingIn = true;
            FB.LogInWithReadPermissions(permissions, this.authCallback);
        }
        else 
        {
            popupErr.showPopupError();
        }
    }

    void authCallback(ILoginResult result)
    {
        // Cleared first so the flag resets on both the success and the cancel paths.
        isLoggingIn = false;
        if (FB.IsLoggedIn)
        {
            if (bttLogin != null)
            {
                bttLogin.SetActive(false);
            }
            // Logs the user ID, then each granted permission preceded by a divider line.
            var aToken = AccessToken.CurrentAccessToken;
            Debug.Log(aToken.UserId);
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log("=================================");
                Debug.Log(perm);
            }
        }
        else
        {
            Debug.Log("User cancelled login");
        }  
    }

    public void FBLogoutButtonPressed()
    {
        this.GetComponent<Button>().interactable = true;
    }
}
