// Stands in for the Facebook SDK (sign-in service, not rebuilt): nobody is signed in unless a test sets a token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
	}

	public class AccessToken
	{
		// Only a test sets it: that is the one way anybody is signed in here.
		public static AccessToken CurrentAccessToken;

		public string UserId;
	}

	public static class FB
	{
		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInit = null)
		{
			onInit?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> cb)
		{
			cb(new Result { Error = IsLoggedIn ? null : "login refused" });
		}

		// The token knows only the user's id; nobody has friends here.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> cb)
		{
			Result r = new Result();
			if (!IsLoggedIn)
			{
				r.Error = "not logged in";
			}
			else if (query == "/me")
			{
				r.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
			}
			else if (query == "/me/friends")
			{
				r.ResultDictionary["data"] = new List<object>();
			}
			else
			{
				r.Error = "unsupported query";
			}
			cb(r);
		}
	}
}
