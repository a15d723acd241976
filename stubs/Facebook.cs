// Stand-in for the Facebook SDK for Unity and its service (a sign-in service, not rebuilt): only the
// calls that the scripts in src/ make. Its dialogs answer as the stand-in user set in FB's settings,
// and its Graph API answers from a JSON data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result);

	/// <summary>
	/// The SDK's HttpMethod also has POST and DELETE; this stub has GET only.
	/// </summary>
	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { string PostId { get; } }
	public interface IAppLinkResult : IResult { string Url { get; } }

	class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppLinkResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string PostId { get; set; }
		public string Url { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken;
		public string UserId;
		public List<string> Permissions;
	}

	public static class Utilities
	{
		public static string ToJson(IDictionary<string, object> dictionary) { return JsonSerializer.Serialize(dictionary); }
	}

	public static class FB
	{
		// Settings: the stand-in user's answer to the dialogs, its id, the app link and the Graph data.
		public static bool UserAccepts = true;
		public static string UserId = "10000001";
		public static string AppLink = "";
		static readonly string graphFile = Path.Combine(AppContext.BaseDirectory, "graph.json");
		public static string GraphPath = graphFile;

		public static HideUnityDelegate OnHideUnity;
		static int posts;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Reset()
		{
			IsInitialized = false;
			OnHideUnity = null;
			AccessToken.CurrentAccessToken = null;
			UserAccepts = true;
			AppLink = "";
			GraphPath = graphFile;
		}

		/// <summary>
		/// authResponse is ignored here.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			OnHideUnity = onHideUnity;
			onInitComplete();
		}

		public static void ActivateApp() { Debug.Log("FB: app activated"); }

		// A dialog hides the game while it is open; its answer comes once it has closed.
		static void Dialog<T>(string shown, T result, FacebookDelegate<T> callback)
		{
			OnHideUnity?.Invoke(false);
			Debug.Log("FB dialog: " + shown);
			OnHideUnity?.Invoke(true);
			callback?.Invoke(result);
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (UserAccepts) AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId, Permissions = permissions.ToList() };
			Dialog("login asking " + string.Join(", ", permissions), (ILoginResult)new Result { Cancelled = !UserAccepts }, callback);
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			var result = new Result { Cancelled = !UserAccepts, PostId = UserAccepts ? UserId + "_" + ++posts : null };
			Dialog("post " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL, (IShareResult)result, callback);
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl)
			{
				Dialog("app invite " + appLinkUrl + " " + previewImageUrl, (IResult)null, null);
			}
		}

		/// <summary>
		/// Unlike the SDK, which sends the query to Facebook's Graph API, this reads the answer
		/// from the JSON file at GraphPath and ignores method; a query missing from that file gives
		/// a result with Error set.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			var data = JsonDocument.Parse(File.ReadAllText(GraphPath)).RootElement;
			callback(data.TryGetProperty(query, out var answer)
				? new Result { ResultDictionary = (IDictionary<string, object>)Value(answer) }
				: new Result { Error = "Graph API: no data for " + query });
		}

		// JSON objects become Dictionary<string, object> and arrays List<object>.
		static object Value(JsonElement json)
		{
			switch (json.ValueKind)
			{
				case JsonValueKind.Object: return json.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
				case JsonValueKind.Array: return json.EnumerateArray().Select(Value).ToList();
				case JsonValueKind.String: return json.GetString();
				case JsonValueKind.Number: return json.GetDouble();
				case JsonValueKind.Null: return null;
				default: return json.GetBoolean();
			}
		}

		/// <summary>
		/// Only message and recipients reach the result here; to, excludeIds, maxRecipients, data
		/// and title are ignored, while the SDK passes them to the request dialog.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> recipients, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			var raw = Utilities.ToJson(new Dictionary<string, object> { { "message", message }, { "to", recipients } });
			Dialog("request " + message, (IAppRequestResult)new Result { RawResult = raw }, callback);
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			callback(new Result { Url = AppLink });
		}
	}
}
