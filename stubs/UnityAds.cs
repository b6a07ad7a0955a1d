// Stand-in for the Unity Ads helper and its settings. There is no ad network: with a game id
// every zone is ready, and a video plays until the player watches it to the end or skips it.
using System;

namespace UnityEngine.Advertisements
{
	public class UnityAdsSettings : ScriptableObject
	{
		public string androidGameId;
		public string iosGameId;
	}

	public static class UnityAdsHelper
	{
		public static Action onFinished;
		public static Action onSkipped;
		public static string gameId;
		// The zone of the video on screen, or null.
		public static string playing;

		public static void Initialize()
		{
			UnityAdsSettings settings = (UnityAdsSettings)Resources.Load("UnityAdsSettings");
			if (settings != null)
			{
				gameId = settings.androidGameId;
			}
		}

		public static bool IsReady(string zone)
		{
			return !string.IsNullOrEmpty(gameId) && playing == null;
		}

		public static void ShowAd(string zone)
		{
			if (IsReady(zone))
			{
				playing = zone;
			}
		}

		// The player ends the video: watched to the end, or skipped.
		public static void End(bool finished)
		{
			Action done = finished ? onFinished : onSkipped;
			if (playing != null)
			{
				playing = null;
				if (done != null)
				{
					done();
				}
			}
		}
	}
}
