// Does the engine's part for the scripts in src/: creates the scene's objects, runs frames and
// presses the buttons as the UI would, on a fresh install each run.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

Application.persistentDataPath = Directory.CreateTempSubdirectory("game-").FullName;

var popupObject = new GameObject();
var popup = popupObject.AddComponent<popupError>();
popup.textError = popupObject.AddComponent<Text>();
popupObject.SetActive(false);

var loginObject = new GameObject();
loginObject.AddComponent<Button>().interactable = false;
var login = loginObject.AddComponent<Button_FBLogin>();
login.bttLogin = new GameObject();
login.popupErr = popup;

var invite = new GameObject().AddComponent<Button_FBInvite>();
invite.popupErr = popup;

var postObject = new GameObject();
var post = postObject.AddComponent<Button_FBPost>();
post.popupErr = popup;
post.scoreCurent = postObject.AddComponent<Text>();
post.scoreCurent.text = "1250";
post.levelCurent = postObject.AddComponent<Text>();
post.levelCurent.text = "7";
post.buttonShare = postObject.AddComponent<Image>();

var check = new GameObject().AddComponent<CheckConectFb>();
check.popupErr = popup;
check.power = check.gameObject.AddComponent<Power>();

var request = new GameObject().AddComponent<FBRequest>();

Frame();
Application.internetReachability = NetworkReachability.NotReachable;
login.FBLoginButtonPressed();
Frame();
Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
login.FBLoginButtonPressed();
Frame();
Console.WriteLine("Power-ups: bomb " + check.power.GetPWBom() + ", arrow " + check.power.GetPWArrow() + ", colour " + check.power.GetPWColor());
post.FBPostButtonPressed();
invite.FBInvitePressed();
post.ButtonShareImage();
Frame();
request.Bt_Request();
login.FBLogoutButtonPressed();
Console.WriteLine("Login button interactable: " + loginObject.GetComponent<Button>().interactable);

// One frame, then the player reads and closes the popup if it is shown.
void Frame()
{
	Engine.Frame();
	if (popupObject.activeSelf)
	{
		Console.WriteLine("Popup: " + popup.textError.text);
		popupObject.SetActive(false);
	}
}
