/*
 * Wraps the ad SDK: Start calls Initialize, which starts the SDK for banner, interstitial and
 * video ads and registers this component as the listener for interstitial, banner and
 * rewarded-video events. The show methods store an optional end callback in an ActionCallback, the
 * SDK events fill in its result and mark it pending, and Update runs it on a later frame and drops
 * it. The shown/closed events set and clear a controls-blocked flag. In the editor, both loaded
 * checks report true and a rewarded video reports success at once without showing anything.
 */
using System;
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.Analytics.Experimental;

public class AdController : MonoBehaviour, IInterstitialAdListener, IBannerAdListener, IRewardedVideoAdListener
{
    const string AppKey = "YOUR_APPODEAL_APP_KEY";
	public enum Placement { Unspecified, Menu, Lose, Karma }

    public static AdController instance;
    static bool isDebugBuild = Debug.isDebugBuild, isEditor = Application.isEditor;

	/// <summary>
	/// Holds one end callback: pending means Update should run it, and parameter is the bool it
	/// receives, true after a click or a finished rewarded video.
	/// </summary>
	class ActionCallback
	{
		public System.Action<bool> callback;
		public bool pending;
		public bool parameter;

		public ActionCallback( System.Action<bool> iCallback )
		{
			callback = iCallback;
			pending = false;
			parameter = false;
		}
	};
	ActionCallback mInterstitialCallback, mRewardedVideoCallback;

	bool mControlsBlocked;
	private bool controlsBlock{ get { return mControlsBlocked; } set { mControlsBlocked = value; } }
	/// <summary>
	/// Kept only so the rewarded-video load-failure log can name the placement that was last
	/// requested.
	/// </summary>
	Placement mLastCallRVPlacement;

	public static AdController CreateAdController()
	{
		var iObj = new GameObject( "AdController" );
		// This local shadows the static field; the static instance is set only in Initialize, so
		// it stays null until this component's Start has run.
		AdController instance = iObj.AddComponent<AdController>();
		return instance;
	}

	public void Start()
	{
		Initialize();
	}

	public void Update()
	{
		// End callbacks are run here rather than inside the ad events; the reference is nulled
		// after the call, so each stored callback fires once.
		if ( mInterstitialCallback != null && mInterstitialCallback.pending )
		{
			mInterstitialCallback.callback( mInterstitialCallback.parameter );
			mInterstitialCallback = null;
		}

		if ( mRewardedVideoCallback != null && mRewardedVideoCallback.pending )
		{
			mRewardedVideoCallback.callback( mRewardedVideoCallback.parameter );
			mRewardedVideoCallback = null;
		}
	}

	public bool isInterstitialLoaded { get { return isEditor || Appodeal.canShow( Appodeal.INTERSTITIAL ); } }
	public bool isRewardedVideoLoaded { get { return isEditor || Appodeal.canShow( Appodeal.REWARDED_VIDEO ); } }

	public void Initialize()
	{
		Appodeal.disableLocationPermissionCheck();
		// Listeners are registered right after initialize, and the static instance is published
		// only once setup is done.
		Appodeal.initialize( AppKey, Appodeal.BANNER | Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO | Appodeal.REWARDED_VIDEO );
		Appodeal.setInterstitialCallbacks( this );
		Appodeal.setBannerCallbacks( this );
		Appodeal.setRewardedVideoCallbacks( this );
		Appodeal.muteVideosIfCallsMuted( true );

		instance = this;
	}

	public void ShowInterstitial( Placement iPlacement, System.Action<bool> OnEndCallback = null )
	{
		// When no interstitial is ready this returns without calling OnEndCallback, so callers get
		// no end notification in that case.
		if ( !isInterstitialLoaded )
			return;

		if ( OnEndCallback != null )
			mInterstitialCallback = new ActionCallback( OnEndCallback );
		// The enum name is the placement string for both the SDK and analytics; for example
		// Placement.Lose is sent as "Lose". AdStart gets false here and true for rewarded video.
		Appodeal.show( Appodeal.INTERSTITIAL, iPlacement.ToString() );
		AnalyticsEvent.AdStart( false, iPlacement.ToString() );
	}

	public void ShowRewardedVideo( Placement iPlacement, System.Action<bool> OnEndCallback = null )
	{
		// In the editor the callback is called synchronously with true, so reward flows can be
		// tested without a real ad.
		if ( Application.isEditor )
		{
			if ( OnEndCallback != null )
				OnEndCallback( true );
			return;
		}
		if ( !isRewardedVideoLoaded )
			return;

		if ( OnEndCallback != null )
			mRewardedVideoCallback = new ActionCallback( OnEndCallback );
		mLastCallRVPlacement = iPlacement;
		Appodeal.show( Appodeal.REWARDED_VIDEO, iPlacement.ToString() );
		AnalyticsEvent.AdStart( true, iPlacement.ToString() );
	}

	public void ShowBanner( Placement iPlacement )
	{
		Appodeal.show( Appodeal.BANNER_BOTTOM, iPlacement.ToString() );
	}

	public void HideBanner()
	{
		// Hides the banner only if the SDK reports one as loaded.
		if ( Appodeal.isLoaded( Appodeal.BANNER ) )
			Appodeal.hide( Appodeal.BANNER );
	}

	public void ShowTestScreen()
	{
		if ( !Debug.isDebugBuild )
			return;
		Appodeal.showTestScreen();
	}

	/// <summary>
	/// INTERSTITIAL
	/// </summary>
	/// <param name="isPrecache">If set to <c>true</c> is precache.</param>
	public void onInterstitialLoaded( bool isPrecache ) { }
	public void onInterstitialFailedToLoad() { }
	public void onInterstitialShown()
	{
		Debug.Log( "!!!! Interstitial Shown" );
		controlsBlock = true;
	}
	public void onInterstitialClosed()
	{
		if ( mInterstitialCallback != null )
			mInterstitialCallback.pending = true;
		controlsBlock = false;
	}
	public void onInterstitialClicked()
	{
		// A click marks the callback pending with true, so it can run on the next frame before the
		// close event arrives.
		if ( mInterstitialCallback != null )
		{
			mInterstitialCallback.parameter = true;
			mInterstitialCallback.pending = true;
		}
	}

	/// <summary>
	/// BANNER
	/// </summary>
	/// <param name="isPrecache">If set to <c>true</c> is precache.</param>
	public void onBannerLoaded( bool isPrecache )
	{
		Debug.Log( "Banner loaded " + isPrecache );
	}
	public void onBannerFailedToLoad()
	{
		Debug.Log( "Banner Failed To load" );
	}
	public void onBannerShown()
	{
		Debug.Log( "Banner Shown" );
	}
	public void onBannerClicked() { }

	/// <summary>
	/// VIDEO
	/// </summary>
	public void onRewardedVideoLoaded() { }
	public void onRewardedVideoFailedToLoad()
	{
		Debug.LogWarning( "RV Bug Hunt: onRewardedVideoFailedToLoad callback. Appodeal RV Loaded : " + Appodeal.isLoaded( Appodeal.REWARDED_VIDEO ) + " ExpectedPlacement : " + mLastCallRVPlacement.ToString() );
	}
	public void onRewardedVideoShown()
	{
		if ( isDebugBuild )
			Debug.Log( "onRewardedVideoShown" );
		controlsBlock = true;
	}
	public void onRewardedVideoFinished( int amount, string name )
	{
		if ( isDebugBuild )
			Debug.Log( "onRewardedVideoFinished" );
		// Sets true even if the later close event reports finished as false, because
		// onRewardedVideoClosed never resets parameter.
		if ( mRewardedVideoCallback != null )
		{
			mRewardedVideoCallback.parameter = true;
			mRewardedVideoCallback.pending = true;
		}
	}
	public void onRewardedVideoClosed( bool finished )
	{
		if ( mRewardedVideoCallback != null )
		{
			if ( finished )
				mRewardedVideoCallback.parameter = true;
			// The callback runs after close whether or not the video finished; parameter stays
			// false only if neither this nor onRewardedVideoFinished saw a completed view.
			mRewardedVideoCallback.pending = true;
		}

		if ( isDebugBuild )
			Debug.Log( "onRewardedVideoClosed" );
		controlsBlock = false;
	}

	void OnApplicationFocus( bool hasFocus )
	{
		// Tells the SDK to resume whenever the application regains focus.
		if ( hasFocus )
			Appodeal.onResume();
	}
}
