using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-ins keep static state: each case starts clean, and none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	/// <summary>
	/// xUnit builds a new JobTests for each case, so every case gets its own install folder and
	/// PlayerPrefs file.
	/// </summary>
	readonly string data = Directory.CreateTempSubdirectory().FullName;
	/// <summary>
	/// NewRun points the console at this same writer again, so log and every count taken from it
	/// span all runs within a case.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	popupError popup;

	public JobTests() { NewRun(); }

	// A new start of the game on the same install.
	void NewRun()
	{
		Engine.Reset(data);
		FB.Reset();
		// isShowPopup is static on CheckConectFb and Engine.Reset leaves it alone, so it is set
		// back to false here by reflection.
		Static<CheckConectFb>("isShowPopup").SetValue(null, false);
		System.Console.SetOut(log);
		popup = Add<popupError>();
		popup.textError = popup.gameObject.AddComponent<Text>();
		popup.gameObject.SetActive(false);
	}

	static FieldInfo Static<T>(string name) { return typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Static); }
	static T Add<T>() where T : Component, new() { return new GameObject().AddComponent<T>(); }
	static void Online(bool online) { Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
	static int[] Powers(Power power) { return new[] { power.GetPWBom(), power.GetPWArrow(), power.GetPWColor() }; }
	/// <summary>
	/// Counts literal matches: Regex.Escape keeps dots, brackets or plus signs in the text from
	/// acting as pattern syntax.
	/// </summary>
	int Count(string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

	// Shows the no-connection popup when offline, then closes it.
	void AssertOfflinePopup(System.Action press)
	{
		Online(false);
		press();
		Assert.True(popup.gameObject.activeSelf);
		Assert.StartsWith("No internet", popup.textError.text);
		popup.gameObject.SetActive(false);
		Online(true);
	}

	Button_FBLogin Login()
	{
		var login = Add<Button_FBLogin>();
		login.popupErr = popup;
		login.bttLogin = new GameObject();
		return login;
	}

	Button_FBPost Post()
	{
		var post = Add<Button_FBPost>();
		post.popupErr = popup;
		post.scoreCurent = post.gameObject.AddComponent<Text>();
		post.scoreCurent.text = "1250";
		post.levelCurent = post.gameObject.AddComponent<Text>();
		post.levelCurent.text = "7";
		post.buttonShare = post.gameObject.AddComponent<Image>();
		return post;
	}

	CheckConectFb Check()
	{
		var check = Add<CheckConectFb>();
		check.popupErr = popup;
		check.power = check.gameObject.AddComponent<Power>();
		return check;
	}

	[Fact]
	public void LoginAsksThreeReadPermissionsAndHidesTheButton()
	{
		var login = Login();
		Engine.Frame();
		Assert.True(FB.IsInitialized);
		AssertOfflinePopup(login.FBLoginButtonPressed);
		login.FBLoginButtonPressed();
		Assert.Equal(new[] { "public_profile", "email", "user_friends" }, AccessToken.CurrentAccessToken.Permissions);
		Assert.False(login.bttLogin.activeSelf);
		// The login is expected to log the user id, a line of equals signs, then the granted
		// permissions.
		Assert.Contains(FB.UserId + "\n=================================\npublic_profile", log.ToString());
		var later = Login();
		Engine.Frame();
		Assert.False(later.bttLogin.activeSelf);
	}

	[Fact]
	public void LogoutMakesTheButtonInteractable()
	{
		var button = Login().gameObject.AddComponent<Button>();
		button.interactable = false;
		button.GetComponent<Button_FBLogin>().FBLogoutButtonPressed();
		Assert.True(button.interactable);
	}

	[Fact]
	public void InviteOpensLoginThenSendsBaseManagerLinksAndKeepsTheAppLink()
	{
		FB.AppLink = "https://applink.example/deep";
		var invite = Add<Button_FBInvite>();
		invite.popupErr = popup;
		Engine.Frame();
		AssertOfflinePopup(invite.FBInvitePressed);
		// While logged out the press only opens login; the invite dialog comes with the next
		// press, as the counts of zero and then one show.
		invite.FBInvitePressed();
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(0, Count("app invite"));
		invite.FBInvitePressed();
		Assert.Equal(1, Count("app invite " + BaseManager.GetInstance().linkAppInvite + " " + BaseManager.GetInstance().logo));
		Assert.Equal(FB.AppLink, Static<Button_FBInvite>("appLink").GetValue(null));
		NewRun();
		Add<Button_FBInvite>();
		Engine.Frame();
		// FB.Reset in NewRun sets AppLink back to empty, yet the private static appLink is
		// expected to keep the earlier deep link after the new run's Start.
		Assert.Equal("https://applink.example/deep", Static<Button_FBInvite>("appLink").GetValue(null));
	}

	[Fact]
	public void PostTellsScoreAndLevelAndLogsTheShareResult()
	{
		var post = Post();
		Engine.Frame();
		AssertOfflinePopup(post.FBPostButtonPressed);
		post.FBPostButtonPressed();
		Assert.Contains("FB dialog: post " + BaseManager.GetInstance().linkAppAndroid + " \"I have achieved 1250 score at level 7.", log.ToString());
		// The dialog line ends with the description and logo; the callback then logs the post id,
		// which starts with the user id and an underscore.
		Assert.Contains(BaseManager.GetInstance().descriptionAndroid + "\" " + BaseManager.GetInstance().logo + "\n" + FB.UserId + "_", log.ToString());
		FB.UserAccepts = false;
		post.FBPostButtonPressed();
		// A cancelled share carries no Error in the stub, so the callback is expected to log the
		// label followed by an empty error.
		Assert.Equal(1, Count("ShareLink Error: \n"));
	}

	[Fact]
	public void DeclinedLoginIsLoggedAndDropsTheWaitingPost()
	{
		var login = Login();
		var post = Post();
		Engine.Frame();
		FB.UserAccepts = false;
		login.FBLoginButtonPressed();
		Assert.Equal(1, Count("User cancelled login"));
		Assert.True(login.bttLogin.activeSelf);
		// Pressed while logged out after a declined login; the later accepted login and frame must
		// not send this post.
		post.FBPostButtonPressed();
		FB.UserAccepts = true;
		login.FBLoginButtonPressed();
		Engine.Frame();
		Assert.Equal(0, Count("FB dialog: post"));
	}

	[Fact]
	public void ShareScreenshotSavesThePngAndStartsTheShareIntent()
	{
		var post = Post();
		Engine.Frame();
		AssertOfflinePopup(post.ButtonShareImage);
		post.buttonShare.enabled = false;
		post.ButtonShareImage();
		Engine.Frame();
		var file = Directory.GetFiles(data, "*.png").Single();
		// The stub logs the intent handed to startActivity as its name followed by the calls made
		// on it, which is what this text matches.
		Assert.Contains("addFlags(1), putExtra(android.content.Intent.EXTRA_STREAM, androidx.core.content.FileProvider.getUriForFile(com.unity3d.player.UnityPlayer.currentActivity, com.example.bubblegame.fileprovider, java.io.File(" + file + "))", log.ToString());
		Assert.Contains("EXTRA_TEXT, " + BaseManager.GetInstance().caption, log.ToString());
		Assert.True(post.buttonShare.enabled);
	}

	[Fact]
	public void ScreenshotStartsNoSecondCaptureAndSharesNothingInTheEditor()
	{
		var post = Post();
		post.ButtonShareImage();
		post.ButtonShareImage();
		Engine.Frame();
		Assert.Equal(1, Count("startActivity"));
		NewRun();
		// NewRun keeps the log, so the earlier startActivity still counts; the first run's PNG is
		// deleted so that Single checks only the editor run's file.
		File.Delete(Directory.GetFiles(data, "*.png").Single());
		Application.isEditor = true;
		Post().ButtonShareImage();
		Engine.Frame();
		Assert.Single(Directory.GetFiles(data, "*.png"));
		// In the editor the screenshot is still saved, but the count stays at one, so no share
		// intent is started.
		Assert.Equal(1, Count("startActivity"));
	}

	[Fact]
	public void ConnectingIsOfferedThenRewardedWithFiveOfEachPowerUp()
	{
		var check = Check();
		Engine.Frame();
		Assert.True(popup.gameObject.activeSelf);
		Assert.StartsWith("Connect with facebook", popup.textError.text);
		// Logs in through the SDK directly, with no button; the next frame is expected to thank
		// the player and set each power-up count to 5.
		FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
		Engine.Frame();
		Assert.StartsWith("Thanks", popup.textError.text);
		Assert.Equal(new[] { 5, 5, 5 }, Powers(check.power));
	}

	[Fact]
	public void RewardOfferShowsOnceARunAndTheRewardIsGivenOnce()
	{
		Check();
		Engine.Frame();
		popup.gameObject.SetActive(false);
		Check();
		Engine.Frame();
		Assert.False(popup.gameObject.activeSelf);
		FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
		Engine.Frame();
		Engine.Frame();
		NewRun();
		var check = Check();
		Engine.Frame();
		// On the same install the offer is not shown again, and a new login gives no second
		// reward, so the counts stay at 5 each.
		Assert.False(popup.gameObject.activeSelf);
		FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
		Engine.Frame();
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(new[] { 5, 5, 5 }, Powers(check.power));
		// A fresh install, while FB, which Engine.Reset does not touch, still holds the login
		// token.
		Engine.Reset(Directory.CreateTempSubdirectory().FullName);
		Check();
		Engine.Frame();
		Assert.False((bool)Static<CheckConectFb>("isShowPopup").GetValue(null));
	}

	[Fact]
	public void PowerUpsAreKeptUnderTheirConstantsAPIds()
	{
		var power = Add<Power>();
		power.SetPWBom(1);
		power.SetPWColor(2);
		power.SetPWArrow(3);
		power.SavePowerRMS();
		NewRun();
		var ids = new ConstantsAP();
		Assert.Equal(new[] { 1, 2, 3 }, new[] { ids.PW_BOM, ids.PW_COLOR, ids.PW_ARROW }.Select(id => PlayerPrefs.GetInt("PW" + id)));
	}

	[Fact]
	public void FriendsListIsLoggedFromTheGraphApi()
	{
		Add<FBRequest>();
		Engine.Frame();
		Assert.Contains("SSS: {\"data\":[{\"user\":{\"name\":\"Anna Tran\"", log.ToString());
		Assert.Contains("COUNT: 2\nFRIend:Anna Tran id:10000002\nFRIend:Binh Le id:10000003", log.ToString());
	}

	[Fact]
	public void GiftRequestGoesToTheFriendsFound()
	{
		var request = Add<FBRequest>();
		Engine.Frame();
		request.Bt_Request();
		Assert.Contains("{\"message\":\"Here is a free gift!\",\"to\":[{\"user\":{\"name\":\"Anna Tran\",\"id\":\"10000002\"}},", log.ToString());
	}

	[Fact]
	public void GraphErrorIsLoggedAndKeepsNoFriends()
	{
		// A Graph file with no entries, so the friend-list query gets an Error result.
		FB.GraphPath = Path.Combine(data, "empty.json");
		File.WriteAllText(FB.GraphPath, "{}");
		var request = Add<FBRequest>();
		Engine.Frame();
		Assert.Equal(1, Count("Graph API: no data for /me/friendlists"));
		request.Bt_Request();
		Assert.Equal(1, Count("\"to\":null"));
	}

	[Fact]
	public void GameTimeStopsWhileAFacebookDialogCoversTheGame()
	{
		foreach (var create in new System.Func<MonoBehaviour>[] { Login, Add<Button_FBInvite>, Post })
		{
			NewRun();
			create();
			Engine.Frame();
			// The script's own OnHideUnity, handed to FB.Init in Start, is wrapped so the time
			// scale after each call can be recorded.
			var handed = FB.OnHideUnity;
			var seen = new System.Collections.Generic.List<float>();
			FB.OnHideUnity = shown => { handed(shown); seen.Add(Time.timeScale); };
			FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
			// The stub's dialog calls OnHideUnity with false and then true, so time must be 0
			// while the dialog is open and back at 1 after it closes.
			Assert.Equal(new[] { 0f, 1f }, seen);
		}
	}
}
