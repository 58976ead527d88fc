// Stand-in for the ad SDK (Appodeal): after initialize every kind can show; show plays an ad that is shown and closed at once.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded(bool isPrecache);
		void onInterstitialFailedToLoad();
		void onInterstitialShown();
		void onInterstitialClosed();
		void onInterstitialClicked();
	}

	public interface IBannerAdListener
	{
		void onBannerLoaded(bool isPrecache);
		void onBannerFailedToLoad();
		void onBannerShown();
		void onBannerClicked();
	}

	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded();
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed(bool finished);
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int INTERSTITIAL = 1, BANNER = 2, BANNER_BOTTOM = 4, REWARDED_VIDEO = 8, NON_SKIPPABLE_VIDEO = 16;

		static int sKinds;
		static bool sBannerShown;
		static IInterstitialAdListener sInterstitial;
		static IBannerAdListener sBanner;
		static IRewardedVideoAdListener sRewarded;

		static void Log(string s) { Debug.Log("[Ads] " + s); }
		static int Kind(int type) { return type == BANNER_BOTTOM ? BANNER : type; }
		static string Name(int t) { return t == INTERSTITIAL ? "interstitial" : t == REWARDED_VIDEO ? "rewarded video" : t == BANNER_BOTTOM ? "banner bottom" : t == BANNER ? "banner" : t.ToString(); }

		public static void initialize(string appKey, int adTypes) { sKinds = adTypes; sBannerShown = false; Log("initialize " + adTypes); }
		public static void disableLocationPermissionCheck() { Log("disableLocationPermissionCheck"); }
		public static void muteVideosIfCallsMuted(bool value) { Log("muteVideosIfCallsMuted " + value); }
		public static void onResume() { Log("onResume"); }
		public static void showTestScreen() { Log("showTestScreen"); }
		public static void setInterstitialCallbacks(IInterstitialAdListener listener) { sInterstitial = listener; }
		public static void setBannerCallbacks(IBannerAdListener listener) { sBanner = listener; }
		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { sRewarded = listener; }
		/// <summary>
		/// Loaded only means the kind was in the initialize mask, with BANNER_BOTTOM counted as
		/// BANNER. The real SDK reports loaded only once an ad has downloaded, so here canShow is
		/// true right after initialize.
		/// </summary>
		public static bool isLoaded(int adType) { return (sKinds & Kind(adType)) != 0; }
		public static bool canShow(int adType) { return isLoaded(adType); }

		public static bool show(int adType, string placement)
		{
			Log("show " + Name(adType) + " " + placement + (isLoaded(adType) ? "" : " (not loaded)"));
			if (!isLoaded(adType))
				return false;
			switch (Kind(adType))
			{
				case INTERSTITIAL:
					if (sInterstitial != null)
					{
						sInterstitial.onInterstitialShown();
						sInterstitial.onInterstitialClosed();
					}
					break;
				case REWARDED_VIDEO:
					if (sRewarded != null)
					{
						sRewarded.onRewardedVideoShown();
						sRewarded.onRewardedVideoFinished(1, "reward");
						sRewarded.onRewardedVideoClosed(true);
					}
					break;
				case BANNER:
					sBannerShown = true;
					if (sBanner != null) sBanner.onBannerShown();
					break;
			}
			return true;
		}

		// Logs only when a banner was showing, as hiding a hidden banner changes nothing.
		public static void hide(int adType)
		{
			if (sBannerShown)
				Log("hide " + Name(adType));
			sBannerShown = false;
		}
	}
}
