/*
 * Each test builds a fresh scene with Scene.Start, drives it with direct calls and with command
 * lines like those Example.Run reads, then asserts on BannerView.onScreen, InterstitialAd.onScreen
 * and UnityAdsHelper.playing. Frames run at 30 a second, so loads answered on the next frame have
 * landed before any check that follows a wait.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using Xunit;

public class AdsTests
{
	static AdsController Ads()
	{
		AdsController ads = Scene.Get<AdsController>("AdsController");
		// With the chance at zero, these tests see an AdMob interstitial whenever one is loaded,
		// and Unity Ads only otherwise.
		ads.unityAdsChance = 0f;
		return ads;
	}

	[Fact]
	public void AderTriesMixedMixedVideoFromFifteenSecondsEachThirty()
	{
		Scene.Start();
		Ads();
		// 14.9 s is 447 frames, just short of 15 s; 0.2 s more crosses it.
		Scene.Run("wait 14.9");
		Assert.Null(InterstitialAd.onScreen);
		Scene.Run("wait 0.2");
		Assert.Equal("mixed-interstitial", InterstitialAd.onScreen.unitId);
		// Each close is followed 30 s later by the next try: mixed, mixed, then a rewarded video.
		Scene.Run("ad close", "wait 30");
		Assert.Equal("mixed-interstitial", InterstitialAd.onScreen.unitId);
		Scene.Run("ad close", "wait 30");
		Assert.Null(InterstitialAd.onScreen);
		Assert.Equal("rewardedVideoZone", UnityAdsHelper.playing);
	}

	[Fact]
	public void OneControllerLivesAndInstanceMakesOneWhereThereIsNone()
	{
		StringWriter log = Scene.Start();
		AdsController first = AdsController.Instance();
		GameObject other = new GameObject("other");
		log.GetStringBuilder().Clear();
		AdsController second = other.AddComponent<AdsController>();
		// The duplicate goes with its object, and both compare equal to null.
		Assert.True(second == null && other == null);
		Assert.DoesNotContain("Requesting", log.ToString());
		Assert.Same(first, AdsController.Instance());

		// Reset destroys the first controller; Instance then builds a new object named
		// AdsController.
		Engine.Reset();
		Assert.True(first == null);
		Assert.Equal("AdsController", AdsController.Instance().gameObject.name);
	}

	[Fact]
	public void BannerShowsAtTopOrBottomAndIsRebuiltAfterAFailedLoad()
	{
		Scene.Start();
		Assert.Equal(AdPosition.Top, BannerView.onScreen.position);
		AdsController ads = Ads();
		ads.atTop = false;
		// An empty unit id fails the next frame's load and takes the banner down; once the id is
		// back, a later load shows it at the bottom, as atTop is false.
		ads.topBannerUnitIdAndroid = "";
		ads.ShowTopBanner();
		Scene.Run("wait 0.1");
		Assert.Null(BannerView.onScreen);
		ads.topBannerUnitIdAndroid = "top-banner";
		Scene.Run("wait 0.1");
		Assert.Equal(AdPosition.Bottom, BannerView.onScreen.position);
	}

	[Fact]
	public void OneFullScreenAdAtATimeFromAdMobOrUnityAds()
	{
		Scene.Start();
		// Turning Ader off leaves only the calls made here to try ads.
		GameObject.Find("Ader").SetActive(false);
		AdsController ads = Ads();
		Scene.Run("AdsController OnLevelWasLoaded 1");
		Assert.Equal("large-interstitial", InterstitialAd.onScreen.unitId);
		ads.TryToShowMixedBanner();
		ads.TryToShowVideoBanner();
		// While an interstitial is up, neither try starts another ad.
		Assert.Equal("large-interstitial", InterstitialAd.onScreen.unitId);
		Assert.Null(UnityAdsHelper.playing);

		// Closed, it is requested anew.
		Scene.Run("ad close", "AdsController OnLevelWasLoaded 2");
		Assert.Equal("large-interstitial", InterstitialAd.onScreen.unitId);

		// With nothing loaded at AdMob, Unity Ads shows.
		InterstitialAd.onScreen.Close();
		ads.TryToShowLargeBanner();
		Assert.Equal("defaultZone", UnityAdsHelper.playing);
		Scene.Run("ad finish");
		// At 100 the mixed try goes to Unity Ads, in defaultZone.
		ads.unityAdsChance = 100f;
		ads.TryToShowMixedBanner();
		Assert.Equal("defaultZone", UnityAdsHelper.playing);
		Assert.Null(InterstitialAd.onScreen);
	}

	[Fact]
	public void OnlyAFinishedVideoRaisesOnVideoFinished()
	{
		Scene.Start();
		GameObject.Find("Ader").SetActive(false);
		AdsController ads = Ads();
		int finished = 0;
		ads.onVideoFinished = delegate { finished++; };
		ads.TryToShowVideoBanner();
		Scene.Run("ad skip");
		Assert.Equal(0, finished);
		ads.TryToShowVideoBanner();
		Scene.Run("ad finish");
		Assert.Equal(1, finished);
		ads.TryToShowVideoBanner();
		Assert.Equal("rewardedVideoZone", UnityAdsHelper.playing);
	}

	[Fact]
	public void StartWritesTheGameIdBeforeUnityAdsStarts()
	{
		Scene.Start();
		UnityAdsSettings settings = (UnityAdsSettings)Resources.Load("UnityAdsSettings");
		Assert.Equal("0", settings.androidGameId);
		Assert.Equal("0", settings.iosGameId);
		Assert.True(UnityAdsHelper.IsReady("rewardedVideoZone"));

		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "UnityAdsSettings.asset");
		// With the settings asset moved away, start-up logs that it is missing and no zone is
		// ready; the finally block puts it back.
		File.Move(file, file + ".away");
		try
		{
			StringWriter log = Scene.Start();
			Assert.Contains("Settings file not found", log.ToString());
			Assert.False(UnityAdsHelper.IsReady("rewardedVideoZone"));
		}
		finally
		{
			File.Move(file + ".away", file);
		}
	}

	[Fact]
	public void LogWritesToTheConsoleAndDisableStopsEveryAd()
	{
		Scene.Start();
		AdsController ads = Ads();
		ads.console = new GameObject("console").AddComponent<Text>();
		ads.Log("hello");
		// Log adds a leading space and a trailing newline.
		Assert.Equal(" hello\n", ads.console.text);

		ads.Disable();
		Assert.Null(BannerView.onScreen);
		Scene.Run("AdsController OnLevelWasLoaded 1", "wait 16");
		ads.TryToShowVideoBanner();
		Assert.Null(InterstitialAd.onScreen);
		Assert.Null(UnityAdsHelper.playing);
	}

	[Fact]
	public void SecretRhythmAtAnyTempoTurnsAdsOffForGood()
	{
		Scene.Start();
		// Equal gaps of 0.5 s do not match; after a 2 s pause, gaps of 0.2, 0.2 and 0.4 s switch
		// ads off.
		Scene.Run("tap secret", "wait 0.5", "tap secret", "wait 0.5", "tap secret", "wait 0.5", "tap secret");
		Assert.NotNull(BannerView.onScreen);

		Scene.Run("wait 2", "tap secret", "wait 0.2", "tap secret", "wait 0.2", "tap secret", "wait 0.4", "tap secret");
		Assert.Equal(1, PlayerPrefs.GetInt("adsdisabled", 0));
		Assert.Null(BannerView.onScreen);
		Scene.Run("pick 1 0 0");
		Assert.Equal(new Color(1f, 0f, 0f), Scene.Get<Controller>("saber").baseColor);

		Scene.Restart();
		Assert.Null(BannerView.onScreen);
		Scene.Run("AdsController OnLevelWasLoaded 1");
		Assert.Null(InterstitialAd.onScreen);
		Assert.False(Scene.Get<PickerController>("pickers").ads);
	}
}
