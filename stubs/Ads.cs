// Stand-ins for the ad and analytics services that ZalrefenSdk calls: Google Mobile Ads (GoogleMobileAds.Api),
// AdColony and GoogleAnalyticsV4. There is no network: each prints what it would show or send.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdSize {
		readonly string name;

		AdSize (string name) {
			this.name = name;
		}

		public static readonly AdSize Banner = new AdSize ("Banner"), IABBanner = new AdSize ("IABBanner"), Leaderboard = new AdSize ("Leaderboard"), MediumRectangle = new AdSize ("MediumRectangle"), SmartBanner = new AdSize ("SmartBanner");

		public override string ToString () {
			return name;
		}
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build () {
				return new AdRequest ();
			}
		}
	}

	public class BannerView {
		// Whether a banner is on the screen.
		public static bool visible;
		readonly string adUnitId, banner;
		bool loaded;

		public BannerView (string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId;
			banner = adSize + " banner at " + position;
		}

		/// <summary>
		/// Loading succeeds at once whenever the id is not empty, with no network request, unlike
		/// the Google Mobile Ads SDK, which loads asynchronously.
		/// </summary>
		public void LoadAd (AdRequest request) {
			loaded = !string.IsNullOrEmpty (adUnitId);
			Show ();
		}

		public void Show () {
			if (loaded)
				Debug.Log ("AdMob: " + banner + " shows");
			visible = loaded;
		}

		public void Hide () {
			visible = false;
		}
	}

	public class InterstitialAd {
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd (string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request) {
			loaded = !string.IsNullOrEmpty (adUnitId);
		}

		public bool IsLoaded () {
			return loaded;
		}

		public void Show () {
			if (loaded)
				Debug.Log ("AdMob: interstitial shows");
			loaded = false;
		}
	}
}

public static class AdColony {
	public static Action<bool> OnVideoFinished;
	static string appId;
	static string[] zoneIds = new string[0];

	public static void Configure (string appVersion, string appId, string[] zoneIds) {
		AdColony.appId = appId;
		AdColony.zoneIds = zoneIds;
	}

	public static bool IsVideoAvailable (string zoneId) {
		return !string.IsNullOrEmpty (appId) && Array.IndexOf (zoneIds, zoneId) >= 0;
	}

	/// <summary>
	/// The video counts as finished at once, for any zone, where AdColony reports only after
	/// playback.
	/// </summary>
	public static void ShowVideoAd (string zoneId) {
		Debug.Log ("AdColony: video of zone " + zoneId + " shows");
		OnVideoFinished (true);
	}
}

public class GoogleAnalyticsV4 : MonoBehaviour {
	public string androidTrackingCode, IOSTrackingCode, otherTrackingCode, productName, bundleVersion, bundleIdentifier;

	public void LogScreen (string title) {
		Debug.Log ("Analytics " + otherTrackingCode + ": screen " + title);
	}

	public void LogEvent (string category, string label, string action, long value) {
		Debug.Log ("Analytics " + otherTrackingCode + ": event " + category + " " + label + " " + action + " " + value);
	}
}
