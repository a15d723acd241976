/*
 * Offers a one-time power-up reward for connecting Facebook and grants it once a session appears.
 * Start shows the invitation popup at most once per run through the static isShowPopup flag.
 * Update polls every frame until login, then adds five of each power and stores the ConnectFB flag
 * so the reward is not granted again.
 */
using UnityEngine;
using Facebook.Unity;
using System;

public class CheckConectFb : MonoBehaviour {

	public popupError popupErr;
	public Power power;
	static bool isShowPopup = false;

	// Use this for initialization
	void Start () {
		if (!GetConnectFBRMS () && InternetChecker.Instance.CheckInternetAvailable() && !isShowPopup && !FB.IsLoggedIn) {
			SaveConnectFBRMS(false);
			popupErr.setTextError("Connect with facebook to get items 5 BUBBLE-BOM, 5 BUBBLE-ARROW and 5 BUBBLE-RAINBOW");
			popupErr.gameObject.SetActive(true);
			isShowPopup = true;
		}

	}

	public bool GetConnectFBRMS(){
		int getConnect = 0;
		try {
			// PlayerPrefs.GetInt returns 0 for a missing key, so an unsaved flag reads as not
			// connected.
			getConnect = PlayerPrefs.GetInt("ConnectFB");
		} catch(Exception) {
			getConnect = 0;
		}
		if (getConnect == 0) {
			return false;	
		}
		return true;
	}

	public void SaveConnectFBRMS(bool isConnect){
		PlayerPrefs.SetInt ("ConnectFB", isConnect ? 1 : 0);
		PlayerPrefs.Save ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!GetConnectFBRMS () && InternetChecker.Instance.CheckInternetAvailable() && FB.IsLoggedIn) {
			popupErr.setTextError("Thanks you for connected facebook, You give items 5 BUBBLE-BOMB, 5 BUBBLE-ARROW and 5 BUBBLE-RAINBOW");
			popupErr.gameObject.SetActive(true);
			SaveConnectFBRMS(true);
			power.SetPWArrow(power.GetPWArrow() + 5);
			power.SetPWBom(power.GetPWBom() + 5);
			power.SetPWColor(power.GetPWColor() + 5);
			power.SavePowerRMS();
		}
	
	}
}
