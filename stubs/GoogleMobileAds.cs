// Stand-in for the Google Mobile Ads plug-in. There is no ad network: a load is answered on the
// next frame, loaded for a non-empty unit id and failed for an empty one.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class AdSize
	{
		public static AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	// What a banner and an interstitial share: the load and its events. A destroyed ad raises
	// nothing.
	public class Ad
	{
		public string unitId;
		public bool loaded;
		public bool destroyed;
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public void LoadAd(AdRequest request)
		{
			Engine.nextFrame.Add(Answer);
		}

		private void Answer()
		{
			if (destroyed)
			{
				return;
			}
			loaded = !string.IsNullOrEmpty(unitId);
			if (loaded && AdLoaded != null)
			{
				AdLoaded(this, EventArgs.Empty);
			}
			if (!loaded && AdFailedToLoad != null)
			{
				AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs();
				args.Message = "No unit id";
				AdFailedToLoad(this, args);
			}
		}

		protected void Raise(bool opened)
		{
			EventHandler<EventArgs> handler = opened ? AdOpened : AdClosed;
			if (!destroyed && handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			destroyed = true;
			if (BannerView.onScreen == this)
			{
				BannerView.onScreen = null;
			}
			if (InterstitialAd.onScreen == this)
			{
				InterstitialAd.onScreen = null;
			}
		}
	}

	public class BannerView : Ad
	{
		public static BannerView onScreen;
		public AdPosition position;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			unitId = adUnitId;
			this.position = position;
		}

		public void Show()
		{
			onScreen = this;
		}

		public void Hide()
		{
			if (onScreen == this)
			{
				onScreen = null;
			}
		}
	}

	public class InterstitialAd : Ad
	{
		// Stays on screen until the player closes it.
		public static InterstitialAd onScreen;

		public InterstitialAd(string adUnitId)
		{
			unitId = adUnitId;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// A loaded interstitial shows once.
		public void Show()
		{
			if (loaded)
			{
				loaded = false;
				onScreen = this;
				Raise(true);
			}
		}

		// The player closes the ad.
		public void Close()
		{
			onScreen = null;
			Raise(false);
		}
	}
}
