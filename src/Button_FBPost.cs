/*
 * Shares the player's result through Facebook and shares a screenshot through an Android send
 * intent. Start copies the post text from BaseManager into the feed fields and initializes the
 * Facebook SDK when no session exists. The post button starts a login if needed, then ShareFB
 * waits for it before calling ShareLink, whose outcome goes to ShareCallback. The screenshot
 * button runs ShareScreenshot, guarded by isProcessing, which writes a PNG to persistent storage
 * and hands it to another app with whatever caption ShareFB last built.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;

public class Button_FBPost : MonoBehaviour
{
	public Text scoreCurent;
	public Text levelCurent;
	public Button_FBLogin login;
	public popupError popupErr;
	/// <summary>
	/// True while ShareScreenshot runs, so repeated presses of the share button do not start
	/// overlapping captures.
	/// </summary>
	private bool isProcessing;
	public Image buttonShare;


	#region FACEBOOK POST VARIABLE
	private string feedLink = "https://play.google.com/store/apps/details?id=com.example.bubblegame";
	private string feedDescription = "Open CHPlay to download apps free.";
	private string feedTitle = "Bubble Bobble Game";
	private string feedCaption = "Bubble Bobble - Free Bubble Struggle, Shoot Game, Bubblez Update Free Forever";
	private string feedImage = "https://cdn.example/images/bubble_logo.png";
	#endregion
	// Use this for initialization
	void Start()
	{
			initFBInfo();
			if (!FB.IsLoggedIn) {
				
				if (login == null) login = new Button_FBLogin();

				if (!FB.IsInitialized) { 
					// Initialize the Facebook SDK
					FB.Init (onInitComplete, onHideUnity, null); 
				} else { 
					// Already initialized, signal an app activation App Event
					FB.ActivateApp(); 
				}
			}
	}

	void initFBInfo(){
		// These values replace the field initializers when Start runs, so the defaults above only
		// hold before then.
		feedLink = BaseManager.GetInstance ().linkAppAndroid;
		feedDescription = BaseManager.GetInstance().descriptionAndroid;
		feedTitle = BaseManager.GetInstance().title;
		feedCaption = BaseManager.GetInstance().caption;
		feedImage = BaseManager.GetInstance().logo;
	}

	/// <summary>
	/// Called by the SDK when its overlay hides or shows the game; a time scale of zero freezes
	/// anything driven by scaled time until focus returns.
	/// </summary>
	void onHideUnity(bool isUnityShown) { 
		if (isUnityShown) { 
			// Resume the game - we're getting focus again 
			Time.timeScale = 1; 
		} else {
			// Pause the game - we will need to hide 
			Time.timeScale = 0;
		} 
	}

	void onInitComplete(){ 
		if (FB.IsLoggedIn) {
			print ("fb is logged in");
		} else {
			print ("fb is not logged in");
		}
	}

	#region FB POST
	public void FBPostButtonPressed ()
	{
		if (InternetChecker.Instance.CheckInternetAvailable ()) {
			if (!FB.IsLoggedIn) {
				// Login is only started here; ShareFB is launched at once and waits for it to
				// finish, so the post is not sent before a session exists.
				login.FBLoginButtonPressed ();
				StartCoroutine (ShareFB ());
			} else {
				StartCoroutine (ShareFB ());
			}	
		}else
		{
			popupErr.showPopupError();
		}
	}

	/// <summary>
	/// Polls once per frame while the login dialog is open, so it can be started right after opening
	/// it; a login that ends without a session drops the post.
	/// </summary>
	IEnumerator ShareFB ()
	{
		while (!FB.IsLoggedIn && login.isLoggingIn) {
			yield return null;
		}
		if (!FB.IsLoggedIn) {
			yield break;
		}
		if (scoreCurent != null && levelCurent != null) {
			feedCaption = "I have achieved "+scoreCurent.text +" score at level "+levelCurent.text+". You download this game now and race with me.";
		}
			FB.ShareLink (
			new Uri(feedLink),
			feedCaption,
			feedDescription,
			new Uri (feedImage),
			ShareCallback);	
	}

	private void ShareCallback(IShareResult result)
	{
		// A cancelled share is logged with the error text, which may be empty.
		if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: "+result.Error);
		}
		else if (!String.IsNullOrEmpty(result.PostId))
		{
			// Print post identifier of the shared content
			Debug.Log(result.PostId);
		}
		else
		{
			// Share succeeded without postID
			Debug.Log("ShareLink success!");
		}
	}
	#endregion 



	#region SCREENSHOT SHARE SOCIAL NETWORK

	public void ButtonShareImage(){
		if (InternetChecker.Instance.CheckInternetAvailable ()) {
			if (!isProcessing) {
				StartCoroutine(ShareScreenshot());
			}	
		}else
		{
			popupErr.showPopupError();
		}

	}

	public IEnumerator ShareScreenshot(){
		isProcessing = true;
		// ReadPixels copies from the current render target, so the capture waits until the frame
		// has finished drawing.
		yield return new WaitForEndOfFrame ();
		Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels (new Rect (0f, 0f, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply ();
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);
		string destination = Path.Combine(Application.persistentDataPath,System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
		File.WriteAllBytes(destination,dataToSave);

		// The Android intent calls only run on a device; in the editor the file is written and
		// nothing is shared.
		if (!Application.isEditor) {
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

			intentObject.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));

			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

			// A content URI from the FileProvider in src/Plugins/Android.
			AndroidJavaClass providerClass = new AndroidJavaClass("androidx.core.content.FileProvider");
			// A content URI lets the receiving app open a file in this app's private storage; the
			// authority string must match the provider's declared authority.
			AndroidJavaObject uriObject = providerClass.CallStatic<AndroidJavaObject>("getUriForFile",currentActivity,Application.identifier + ".fileprovider",new AndroidJavaObject("java.io.File",destination));
			// Without this read grant the receiving app cannot open the URI.
			intentObject.Call<AndroidJavaObject>("addFlags",1); // FLAG_GRANT_READ_URI_PERMISSION

			intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_STREAM"),uriObject);
			intentObject.Call<AndroidJavaObject>("setType","text/plain");
			intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),string.Empty + feedCaption);
			intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_SUBJECT"),"SUBJECT");
			intentObject.Call<AndroidJavaObject>("setType","image/jpeg");

			currentActivity.Call("startActivity",intentObject);
		}
		isProcessing = false;
		buttonShare.enabled = true;
	}

	#endregion
}
