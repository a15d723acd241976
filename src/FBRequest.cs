/*
 * Fetches the user's Facebook friend lists when the object starts and sends an app request to
 * them. GetAllFriends issues a Graph API call whose callback stores the response's data array in
 * listFriend and logs each entry's user name and id. Bt_Request passes that stored list as the
 * request's recipients, so it depends on the callback having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using System;

public class FBRequest : MonoBehaviour {

	List<object> listFriend;

	// Use this for initialization
	void Start () {
		GetAllFriends ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void GetInviteFriends(){
	}

	public void GetAllFriends(){
		FB.API ("/me/friendlists", HttpMethod.GET, GetAllFriendsDone);
	}
	
	void DealWithUserName(IGraphResult result){
		if (result.ResultDictionary != null ){
			foreach( string key in result.ResultDictionary.Keys ){
				Debug.Log( key + " : " + result.ResultDictionary[key].ToString() );
			}
		}
	}
	
	void GetAllFriendsDone(IGraphResult result){
		if (!string.IsNullOrEmpty (result.Error)) {
			Debug.Log(result.Error);
		}  else {
			Debug.Log("SSS: " + Facebook.Unity.Utilities.ToJson(result.ResultDictionary));

			listFriend = result.ResultDictionary["data"] as List<object>;
			Debug.Log("COUNT: "+listFriend.Count);

			for (var i = 0; i < listFriend.Count; i++) {
				// Each entry is expected to be a dictionary with a nested user dictionary holding
				// name and id strings.
				Dictionary<string, object> familyInfo = listFriend[i] as Dictionary<string, object>;
				Dictionary<string, object> user = familyInfo["user"] as Dictionary<string, object>;
				string name = user["name"] as string;
				string id = user["id"] as string;
                 Debug.Log("FRIend:"+name +" id:"+id);
			}
		}
	}

	public void Bt_Request(){
		FB.AppRequest(
			"Here is a free gift!",
			null,
			listFriend,
			null,
			null,
			null,
			null,
			delegate(IAppRequestResult result) {
			Debug.Log (result.RawResult);
		}
		);
	}

	void DealWithFriendName(IGraphResult result){
	}
}
