// Stands in for Unity Ads (ad service, not rebuilt): no ad is ever ready and a show ends as failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId = null)
		{
			return false;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			options?.resultCallback?.Invoke(ShowResult.Failed);
		}
	}
}
