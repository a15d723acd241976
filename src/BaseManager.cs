/// <summary>
/// The game's Facebook settings, one instance for the whole game.
/// </summary>
public class BaseManager {

	/// <summary>
	/// Created by the first GetInstance call and then returned to every caller, so the link and
	/// text fields below are one shared set; the tests compare the dialogs' logged text with these
	/// fields.
	/// </summary>
	static BaseManager instance;

	public string linkAppAndroid = "https://play.google.com/store/apps/details?id=com.example.bubblegame";
	public string linkAppInvite = "https://applink.example/bubblegame";
	public string logo = "https://cdn.example/images/bubble_logo.png";
	public string descriptionAndroid = "Open CHPlay to download apps free.";
	public string title = "Bubble Bobble Game";
	public string caption = "Bubble Bobble - Free Bubble Struggle, Shoot Game, Bubblez Update Free Forever";

	public static BaseManager GetInstance(){
		if (instance == null) {
			instance = new BaseManager();
		}
		return instance;
	}
}
