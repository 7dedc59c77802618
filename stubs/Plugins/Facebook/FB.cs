// Stand-in for the Facebook Unity SDK (Facebook.Unity): signs in a stand-in user with a small list of friends at once (or, with FB.RefuseLogIn or FB_REFUSE=1, refuses as a cancelled dialog); requests, deletes and shares succeed.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public enum OGActionType
	{
		SEND,
		ASKFOR,
		TURN
	}

	public static class AppEventName
	{
		public const string CompletedRegistration = "fb_mobile_complete_registration";
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken
		{
			get { return FB.IsLoggedIn ? new AccessToken { UserId = FB.UserId } : null; }
		}

		public string UserId { get; private set; }
	}

	// A result: cancelled, or the answer's JSON (an app request's also its id and recipients).
	class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult
	{
		public Result(bool cancelled, string json = "{}", string requestId = null, IEnumerable<string> to = null)
		{
			Cancelled = cancelled;
			RawResult = cancelled ? string.Empty : json;
			RequestID = requestId;
			To = to;
		}

		/// <summary>
		/// Always null, so no call in this stub reports an error; a refused login shows only as
		/// Cancelled with an empty RawResult.
		/// </summary>
		public string Error
		{
			get { return null; }
		}

		public IDictionary<string, object> ResultDictionary
		{
			get { return (IDictionary<string, object>)MiniJSON.Json.Deserialize(Cancelled ? "{}" : RawResult); }
		}

		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }
	}

	public static class FB
	{
		// The stand-in user and the friends Graph knows.
		public const string UserId = "10000";
		const string Me = "{\"id\":\"10000\",\"first_name\":\"Sam\",\"last_name\":\"Walker\",\"email\":\"sam@example.com\",\"gender\":\"male\"}";
		const string Friends = "{\"data\":[{\"id\":\"10001\",\"name\":\"Anna Smith\",\"picture\":{\"data\":{\"is_silhouette\":true,\"url\":\"\"}}},{\"id\":\"10002\",\"name\":\"Ben Jones\",\"picture\":{\"data\":{\"is_silhouette\":true,\"url\":\"\"}}}]}";

		// Host setting: the login dialog is cancelled, as by a player who closes it.
		public static bool RefuseLogIn = Environment.GetEnvironmentVariable("FB_REFUSE") == "1";
		static int requests;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		static FB()
		{
			// Resetting also clears RefuseLogIn, so a refusal set through FB_REFUSE lasts only
			// until the first reset.
			UnityEngine.EngineLoop.Resetting += () => IsInitialized = IsLoggedIn = RefuseLogIn = false;
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			IsLoggedIn = !RefuseLogIn;
			Answer(callback, new Result(RefuseLogIn));
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogInWithReadPermissions(permissions, callback);
		}

		// Graph: "me" and "me/friends" or "me/invitable_friends" (the same small list); any other query, e.g. deleting a
		// request, succeeds.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string json = query.StartsWith("me?") ? Me : query.StartsWith("me/") ? Friends : "{\"success\":true}";
			Answer(callback, new Result(false, json));
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			AppRequest(message, to, null, null, null, data, title, callback);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// Ids run 90001, 90002 and on, since the counter is prefixed with "9000";
			// EngineLoop.Resetting does not clear it, so ids keep growing across resets.
			string id = "9000" + ++requests;
			Answer(callback, new Result(false, "{\"request\":\"" + id + "\"}", id, to));
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Answer(callback, new Result(false, "{\"posted\":true}"));
		}

		static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
		{
			if (callback != null)
			{
				callback((T)(IResult)result);
			}
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IResult> callback = null)
			{
				Answer(callback, new Result(false));
			}

			/// <summary>
			/// Gives a cancelled result when no one is logged in, otherwise an empty successful
			/// one; no token is refreshed.
			/// </summary>
			public static void RefreshCurrentAccessToken(FacebookDelegate<IResult> callback = null)
			{
				Answer(callback, new Result(!IsLoggedIn));
			}
		}
	}
}
