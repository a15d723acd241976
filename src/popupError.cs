using UnityEngine;
using UnityEngine.UI;

public class popupError : MonoBehaviour {

	public Text textError;

	public void setTextError(string error){
		textError.text = error;
	}

	// Its callers show it only when the internet check fails.
	public void showPopupError(){
		setTextError("No internet connection. Please check your connection and try again.");
		gameObject.SetActive(true);
	}
}
