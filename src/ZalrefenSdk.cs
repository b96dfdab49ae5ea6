/*
 * Persistent singleton that picks store-specific ad and analytics settings, starts the ad networks
 * its sequences name, and shows full-screen ads by rotating through numbered sequences with up to
 * two fallbacks. Awake or the first Instance read installs it, and both run initialize, whose main
 * work is guarded by the initialized flag. ShowSequence picks the current network of a sequence
 * and advances its counter. When that network reports no ad, ShowFailover tries failOver and then
 * failOver2. Banners go through one AdMob wrapper whose banner is requested once, then hidden or
 * shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ZalrefenSdk : MonoBehaviour {

	public BannerSize admobBannerSize = BannerSize.SmartBanner;

	[Header("ZalrefenSDK Version 1.2 beta")]
	public AdSequence[] adSequences;

	public bool admobBanner;
	public GoogleMobileAds.Api.AdPosition admobBannerPosition;

	/// <summary>
	/// Set at the end of initialize's guarded block; until then, each Instance read would repeat
	/// that setup.
	/// </summary>
	bool initialized;

	[Tooltip("The application identifier. Example value: com.company.app.")]
	public string bundleIdentifier;

	[Tooltip("Support Email Address")]
	public string supportEmail;

	[Tooltip("Android Store")]
	public AndroidStore androidStore;

	[Header("Google Play")]
	[Tooltip("Google Play: More Fun URL")]
	public string gpMoreFunURL;

	[Tooltip("Google Play: Rate Us URL")]
	private string gpRateUsURL = "https://play.google.com/store/apps/details?id=";
	[Tooltip("Google Play: Admob Banner ID")]
	public string gpAdmobBannerID;

	[Tooltip("Google Play: Admob Interstitial ID")]
	public string gpAdmobInterstitialID;

	[Tooltip("Google Play: AdColony App ID")]
	public string gpAdColonyAppID;
	[Tooltip("Google Play: AdColony Zone ID")]
	public string gpAdColonyZoneID;

	[HideInInspector]
	[Header("Amazon Store")]
	public string amAdmobBannerID;
	[HideInInspector]
	[Tooltip("Amazon Store: Admob Interstitial ID")]
	public string amAdmobInterstitialID;

	[HideInInspector]
	[Tooltip("Amazon Store: AdColony App ID")]
	public string amAdColonyAppID;
	[HideInInspector]
	[Tooltip("Amazon Store: AdColony Zone ID")]
	public string amAdColonyZoneID;
	private string amRateUsURL = "http://www.amazon.com/gp/mas/dl/android?p=";

	[Header("Apple Store")]
	public string aSMoreFunURL;
	[Tooltip("Apple Store: Rate Us URL")]
	public string aSRateUsURL;

	[Tooltip("Apple IOS: Admob Banner ID")]
	public string aSAdmobBannerID;
	[Tooltip("Apple IOS: Admob Interstitial ID")]
	public string aSAdmobInterstitialID;

	[Tooltip("Apple IOS: AdColony App ID")]
	public string aSAdColonyAppID;
	[Tooltip("Apple IOS: AdColony Zone ID")]
	public string aSAdColonyZoneID;

	[Header("Google Analytics")]
	public string gPAnalyticsTrackingCode;
	[Tooltip("Apple Store: Analyitcs tracking code.")]
	public string aSAnalyticsTrackingCode;

	/// <summary>
	/// Store-specific values that initialize fills in; they stay null until it runs.
	/// </summary>
	string moreFunURL;
	string rateUsURL;
	string admobBannerID;

	string admobInterstitialID;

	string adColonyAppID;
	string adColonyZoneID;
	bool initAdmobBanner;
	bool initAdmobInterstitial;

	/// <summary>
	/// One wrapper serves both banner and interstitial requests.
	/// </summary>
	AdMob adMob = new AdMob ();
	public Dictionary<string, string> revmobIds;
	/// <summary>
	/// Set to amazon or google by initialize and passed to AdColony in its configure string.
	/// </summary>
	string store;
	private static ZalrefenSdk _instance;

	public GoogleAnalyticsV4 googleAnalytics;

	// the crosspromo
	public GameObject ZalrefenCrossPromo;
	private CrossPromo crossPromo;

	// Start this class
	public void Start()
	{
		
	}
		
	private void Awake(){
		// The first instance claims the singleton, initializes, and survives scene loads. Any
		// other copy destroys its whole GameObject, so only the first one's settings are used.
		if(_instance == null){
			_instance = this;
			initialize ();
			DontDestroyOnLoad(this);
		} else {
			// When Instance was read before this Awake, _instance already points here, so the
			// object neither destroys itself nor initializes again here.
			if (this!=_instance)
				Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Calls initialize on every read, and returns null when no instance exists in the loaded
	/// scenes.
	/// </summary>
	public static ZalrefenSdk Instance{
		get {
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<ZalrefenSdk>();
				// Unity object truthiness, so a destroyed instance counts as absent.
				if(_instance && _instance.gameObject){
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			if (_instance != null) {
				_instance.initialize ();
			}
			return _instance;
		}
	}

	// Screen Log for Google analytics
	public void LogScreen(string title){
		if (googleAnalytics) {
			googleAnalytics.LogScreen (title);
		}
	}

	// Event Log for Google Analytics
	public void LogEvent(string category, string label, string action, long value){
		if (googleAnalytics) {
			googleAnalytics.LogEvent (category, label, action, value);
		}
	}

	public string MoreFunURL(){
		return moreFunURL;
	}

	public string SupportEmail(){
		return supportEmail;
	}

	public string RateUsURL(){
		return rateUsURL;
	}

	/*	initialize
	 * 	load per store ids and activte the right adnetworks
	 */ 
	void initialize ()
	{
		// This assignment sits outside the guard, so it repeats on every Instance read.
		googleAnalytics.otherTrackingCode = gPAnalyticsTrackingCode;
		if (!initialized) {
			googleAnalytics.androidTrackingCode = gPAnalyticsTrackingCode;
			googleAnalytics.IOSTrackingCode = aSAnalyticsTrackingCode;
			googleAnalytics.productName = Application.productName;
			googleAnalytics.bundleVersion = Application.version;
			googleAnalytics.bundleIdentifier = bundleIdentifier;
			// The Amazon branch builds the more-fun link by adding a show-all parameter to its
			// rate link. The Google branch takes the more-fun link straight from the inspector.
			if (androidStore == AndroidStore.Amazon) {
				store = "amazon";
				rateUsURL = amRateUsURL + bundleIdentifier;
				moreFunURL = rateUsURL + "&showAll=1";

				admobBannerID = amAdmobBannerID;
				admobInterstitialID = amAdmobInterstitialID;

				adColonyAppID = amAdColonyAppID;
				adColonyZoneID = amAdColonyZoneID;

			} else {
				store = "google";
				moreFunURL = gpMoreFunURL;
				rateUsURL = gpRateUsURL + bundleIdentifier;

				admobBannerID = gpAdmobBannerID;
				admobInterstitialID = gpAdmobInterstitialID;

				adColonyAppID = gpAdColonyAppID;
				adColonyZoneID = gpAdColonyZoneID;

			}
			// instanitiate the crosspromo
			GameObject tmp = Instantiate (ZalrefenCrossPromo,Vector3.zero,Quaternion.identity) as GameObject;
			// Parented under this object, so it is kept with it across scene loads.
			tmp.transform.SetParent (this.transform);
			crossPromo = tmp.GetComponentInChildren<CrossPromo> ();
		
			if (admobBanner) {
				initializeAdmobBanner ();
			}
			// Every network named in any sequence or fallback is initialized. The AdMob
			// interstitial guards against repeats, while AdColony is configured again for each
			// mention.
			foreach (AdSequence item in adSequences) {
				foreach (AdNetwork adNetwork in item.adSequence) {
					initAdNetwork (adNetwork);
				}
				initAdNetwork (item.failOver);
				initAdNetwork (item.failOver2);
			}
			initialized = true;
		}
	}

	private void initAdNetwork(AdNetwork adNetwork){
		switch (adNetwork) {
		// EMPTY, UNITYREWARDEDADS and SABLOINTERSTITIAL need no setup here, and UNITYADS calls an
		// empty method.
		case AdNetwork.EMPTY:
			
			break;
		case AdNetwork.ADMOBINTERSTITIAL:
			initializeAdmobInterstitial ();

			break;
		case AdNetwork.UNITYADS:

			initializeUnityAds ();
			break;
		case AdNetwork.UNITYREWARDEDADS:

			break;
		case AdNetwork.ADCOLONY:
			initializeAdColony ();

			break;
		case AdNetwork.SABLOINTERSTITIAL:

			break;
		}
	}

	/* ShowSequence
	 *  simple wrapper to call upon fullscreen ad, loop the ad network sequence
	 *  also if first ad show won't show until second ad
	 */
	public void ShowSequence(int sequenceId){
		// Ids past the end are ignored; with three sequences, id 3 does nothing.
		if (adSequences.Length-1 >= sequenceId) {
			AdSequence selectedSequence = adSequences [sequenceId];
			// The network is read at the current Count, before the counter advances.
			AdNetwork currNetwork = selectedSequence.adSequence [selectedSequence.Count];
			// With skipFirst set and IsFirst true, nothing shows and Count does not advance.
			if (!selectedSequence.skipFirst || !selectedSequence.IsFirst) {
				// Count wraps around, so with three networks it runs 0, 1, 2, 0 across successive
				// calls.
				selectedSequence.Count = (selectedSequence.Count + 1) % selectedSequence.adSequence.Length;
				Debug.Log (selectedSequence.Count);
				Debug.Log (currNetwork);
					if (!showAdNetwork (currNetwork)) {
						ShowFailover (currNetwork, selectedSequence.failOver, selectedSequence.failOver2);
					}
			}
		}
	}

	/// <summary>
	/// EMPTY and any unlisted value leave success true, so they never trigger a fallback.
	/// </summary>
	public bool showAdNetwork(AdNetwork currNetwork){
		bool success = true;
		switch (currNetwork) {
		case AdNetwork.EMPTY:
			
			break;
		case AdNetwork.ADMOBINTERSTITIAL:
			success = ShowAdmobInterstitial ();

			break;
		case AdNetwork.UNITYADS:

			success = ShowUnityAd ();
			break;
		case AdNetwork.UNITYREWARDEDADS:
			success = ShowUnityRewardedAd();


			break;
		case AdNetwork.ADCOLONY:
			success = ShowAdColonyInterstitial ();

			break;
		case AdNetwork.SABLOINTERSTITIAL:
			success = showZalrefenInterstitial ();

			break;
		}
		return success;
	}

	#region admobbanner
	// initialize admob banner
	public void initializeAdmobBanner(){
		// Only the first call requests a banner, so the call inside ShowBanner does nothing
		// afterward.
		if (!initAdmobBanner) {
			// Maps the inspector size to the matching Google Mobile Ads size, with the position
			// taken from admobBannerPosition.
			switch (admobBannerSize) {
			case BannerSize.Banner:
				adMob.RequestBanner (admobBannerID, GoogleMobileAds.Api.AdSize.Banner, admobBannerPosition);
				break;		
			case BannerSize.IABBanner:
				adMob.RequestBanner (admobBannerID, GoogleMobileAds.Api.AdSize.IABBanner, admobBannerPosition);
				break;
			case BannerSize.Leaderboard:
				adMob.RequestBanner (admobBannerID, GoogleMobileAds.Api.AdSize.Leaderboard, admobBannerPosition);
				break;		
			case BannerSize.MediumRectangle:
				adMob.RequestBanner (admobBannerID, GoogleMobileAds.Api.AdSize.MediumRectangle, admobBannerPosition);
				break;	
			case BannerSize.SmartBanner:
				adMob.RequestBanner (admobBannerID, GoogleMobileAds.Api.AdSize.SmartBanner, admobBannerPosition);
				break;
			}
			initAdmobBanner = true;
		}
	}
	#endregion

	#region sabload
	/// <summary>
	/// Always reports success after hiding the banner and showing the cross-promo, so it never
	/// leads to a fallback.
	/// </summary>
	bool showZalrefenInterstitial(){
		HideBanner ();
		crossPromo.showZalrefenAds ();
		return true;
	}
	#endregion

	#region admobinterstitial

	void initializeAdmobInterstitial(){
		if (!initAdmobInterstitial) {
			adMob.RequestInterstitial (admobInterstitialID);
			initAdmobInterstitial = true;
		}
	}
	#endregion

	#region unityads
	void initializeUnityAds(){

	}

	#endregion

	#region ShowAds

	/// <summary>
	/// Requests the next interstitial right after showing, whether or not the show worked, so one
	/// is loading for the next call.
	/// </summary>
	bool ShowAdmobInterstitial(){
		bool success = adMob.ShowInterstitial ();
		adMob.RequestInterstitial (admobInterstitialID);
		return success;
	}

	/// <summary>
	/// Does nothing until the wrapper has a banner view.
	/// </summary>
	public void HideBanner(){
		if (adMob != null && adMob.bannerView != null) {
			adMob.HideAdmobBanner ();
		}
	}

	public void ShowBanner(){
		if (adMob != null && adMob.bannerView != null) {
			initializeAdmobBanner ();
			adMob.ShowAdmobBanner ();
		}
	}

	public bool ShowUnityAd(){
		bool success = true;

		// Without a ready default ad, nothing is shown and false sends control to the fallbacks.
		if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
			UnityEngine.Advertisements.Advertisement.Show ();
		} else {
			success = false;
		}

		return success;
	}

	public bool ShowUnityRewardedAd(){
		bool success = true;
		if (UnityEngine.Advertisements.Advertisement.IsReady ("rewardedVideo")) {
			// The result callback only logs, so finishing or skipping the video changes nothing in
			// play.
			var options = new UnityEngine.Advertisements.ShowOptions {resultCallback = HandleShowResult};
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
		} else {
			success = false;
		}

		return success;
	}

	private void HandleShowResult (UnityEngine.Advertisements.ShowResult result)
	{
		switch (result)
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");

			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}
	#endregion

	#region AdColony
	public void initializeAdColony(){
		AdColony.OnVideoFinished = OnAdColonyVideoFinished;
		// The configure string combines the app version with the store chosen by initialize.
		AdColony.Configure("version:" + Application.version + ",store:" + store, adColonyAppID, new string[]{adColonyZoneID});
		Debug.Log ("AdColony Configured");
	}

	private bool ShowAdColonyInterstitial(){
		bool success = true;
		if(AdColony.IsVideoAvailable(adColonyZoneID))
		{
			Debug.Log("Play AdColony Video");
			AdColony.ShowVideoAd(adColonyZoneID);
		}
		else
		{
			// A missing video triggers a fresh configure before reporting failure, so the
			// fallbacks run.
			initializeAdColony ();
			Debug.Log("AdColony: Video Not Available");
			return false;
		}
		return success;
	}	

	private void OnAdColonyVideoFinished(bool ad_was_shown){
		Debug.Log ("AdColony: On Video Finished");
	}
	#endregion

	/// <summary>
	/// failOver is tried only when it differs from the network that just failed. failOver2 runs
	/// only after failOver fails and differs from it. For example, with ADMOBINTERSTITIAL failing,
	/// UNITYADS as failOver and ADCOLONY as failOver2, AdColony is tried only if Unity Ads also
	/// reports no ad.
	/// </summary>
	void ShowFailover(AdNetwork current, AdNetwork failOver, AdNetwork failOver2){
		if (current != failOver) {
			bool success = showAdNetwork (failOver);
			Debug.Log ("fail over result " + success);
			if (failOver != failOver2) {
				if (!success) {
					showAdNetwork (failOver2);
				}
			}
		} 
	}
}
