// Stands in for the Facebook SDK for Unity (Facebook.Unity): log-in gives a local user whose friends and requests are those
// in FB.friends and FB.requests (none unless a test puts some there), dialogs answer cancelled (unless a test has called
// FB.SendNextRequestTo); answers come on a later frame.
using System.Collections.Generic;
using Amazon.Runtime.Internal;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { IEnumerable<string> To { get; } }
	public interface IAppLinkResult : IResult { string Url { get; } }

	class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppLinkResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public IEnumerable<string> To { get; set; } = new string[0];
		public string Url { get { return string.Empty; } }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; private set; }
		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		internal static void Set(bool loggedIn)
		{
			// The user id and token string are fixed here; the real SDK gets both from Facebook at
			// log-in.
			CurrentAccessToken = loggedIn ? new AccessToken { UserId = FB.localUserId, TokenString = "local-token" } : null;
		}
	}

	public static class FB
	{
		internal const string localUserId = "local_player";

		// the local user's friends and app requests on the graph, as graph objects
		public static readonly List<object> friends = new List<object>(), requests = new List<object>();

		static string[] _nextRequestTo;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete)
		{
			UnityMainThreadDispatcher.Post(() =>
			{
				IsInitialized = true;
				onInitComplete();
			});
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// Permissions are ignored and no dialog is shown here; the real SDK opens Facebook's
			// log-in dialog, which the player can cancel.
			Debug.Log("Facebook: log-in as the local user");
			AccessToken.Set(true);
			Answer(callback, new Result());
		}

		public static void LogOut()
		{
			AccessToken.Set(false);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			// The query string, such as a fields parameter, is dropped here; the real SDK sends
			// the whole query to the Graph API.
			string path = query.Split('?')[0];
			var r = new Result();
			if(!IsLoggedIn)
				r.Error = "Not logged in";
			else if(method == HttpMethod.DELETE)
				r.ResultDictionary = new Dictionary<string, object> { { "success", requests.RemoveAll(q => "/" + ((IDictionary<string, object>)q)["id"] == path) > 0 } };
			else if(path == "/me")
				r.ResultDictionary = new Dictionary<string, object> { { "id", localUserId }, { "first_name", "Local" }, { "last_name", "Player" }, { "name", "Local Player" } };
			else if(path == "/me/friends" || path == "/me/apprequests")
				r.ResultDictionary = new Dictionary<string, object> { { "data", new List<object>(path == "/me/friends" ? friends : requests) } };
			else
				r.Error = "Unknown graph path " + path;
			Answer(callback, r);
		}

		/// Test hook: the next request dialog is sent to these recipients. Nothing in the game calls it.
		public static void SendNextRequestTo(params string[] recipients)
		{
			_nextRequestTo = recipients;
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			string[] sent = _nextRequestTo;
			_nextRequestTo = null;
			Debug.Log("Facebook: request dialog \"" + title + "\"" + (to != null ? " to " + string.Join(", ", to) : "") + (sent != null ? " sent to " + string.Join(", ", sent) : " cancelled"));
			Answer(callback, sent != null ? new Result { To = sent } : new Result { Cancelled = true });
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			Answer(callback, new Result());
		}

		static void Answer<T>(FacebookDelegate<T> callback, Result r) where T : IResult
		{
			UnityMainThreadDispatcher.Post(() => callback((T)(IResult)r));
		}
	}
}
