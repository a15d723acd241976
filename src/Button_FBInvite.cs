/*
 * Sets up the Facebook SDK when the player is not yet logged in, and on a button press with
 * internet available sends an app invite, or starts a login flow if there is no session yet.
 * Initialization stores any deep link URL in a static field and pauses game time while Unity is
 * hidden.
 */
using UnityEngine;
using Facebook.Unity;
using Utilities;

public class Button_FBInvite : MonoBehaviour {
    /// <summary>
    /// Shared by all instances; it is only overwritten when the deep link result carries a
    /// non-empty URL.
    /// </summary>
    private static string appLink = string.Empty;
    public popupError popupErr;

    void Start()
    {
        if (!FB.IsLoggedIn)
        {
            if (!FB.IsInitialized)
            {
                FB.Init(this.onInitComplete, this.onHideUnity);
            }
            else
            {
                FB.ActivateApp();
            }
        }

    }

    public void FBInvitePressed()
    {
        if (InternetChecker.Instance.CheckInternetAvailable())
        {
            var login = new Button_FBLogin();

            if (!FB.IsLoggedIn)
            {
                login.FBLoginButtonPressed();
            }
            else
            {
                // Both URIs come from BaseManager settings; the invite is sent only once a session
                // exists.
                FB.Mobile.AppInvite(new System.Uri(BaseManager.GetInstance().linkAppInvite), new System.Uri(BaseManager.GetInstance().logo));
            }
        }
        else 
        {
            popupErr.showPopupError();
        }
    }

    void DeepLinkCallback(IAppLinkResult result)
    {
         if (!string.IsNullOrEmpty(result.Url))
        {
            appLink = result.Url;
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
        FB.ActivateApp();
        FB.GetAppLink(DeepLinkCallback);

        if (FB.IsLoggedIn)
        {
            print("fb is logged in");
        }
        else
        {
            print("fb is not logged in");
        }
    }

}
