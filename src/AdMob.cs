using GoogleMobileAds.Api;

/// <summary>
/// ZalrefenSdk's wrapper of Google Mobile Ads: one banner and one interstitial.
/// </summary>
public class AdMob {

	public BannerView bannerView;
	InterstitialAd interstitial;

	public void RequestBanner (string adUnitId, AdSize size, AdPosition position) {
		bannerView = new BannerView (adUnitId, size, position);
		bannerView.LoadAd (new AdRequest.Builder ().Build ());
	}

	public void RequestInterstitial (string adUnitId) {
		interstitial = new InterstitialAd (adUnitId);
		interstitial.LoadAd (new AdRequest.Builder ().Build ());
	}

	// False when no interstitial is loaded, so the caller can fail over.
	public bool ShowInterstitial () {
		if (interstitial == null || !interstitial.IsLoaded ())
			return false;
		interstitial.Show ();
		return true;
	}

	public void ShowAdmobBanner () {
		bannerView.Show ();
	}

	public void HideAdmobBanner () {
		bannerView.Hide ();
	}
}
