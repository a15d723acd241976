using UnityEngine;

// Imported by Button_FBInvite and Button_FBLogin, which use no type from it.
namespace Utilities { }

public class InternetChecker {

	public static readonly InternetChecker Instance = new InternetChecker();

	public bool CheckInternetAvailable(){
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
