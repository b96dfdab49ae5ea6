using UnityEngine;

public enum AdNetwork { EMPTY, ADMOBINTERSTITIAL, UNITYADS, UNITYREWARDEDADS, ADCOLONY, SABLOINTERSTITIAL }

public enum BannerSize { Banner, IABBanner, Leaderboard, MediumRectangle, SmartBanner }

public enum AndroidStore { GooglePlay, Amazon }

/// <summary>
/// One ad sequence of ZalrefenSdk, set in the inspector: the networks shown in turn and the two failovers.
/// </summary>
[System.Serializable]
public class AdSequence {

	public AdNetwork[] adSequence;
	public AdNetwork failOver;
	public AdNetwork failOver2;
	public bool skipFirst;

	// The next entry of adSequence to show.
	[HideInInspector]
	public int Count;

	bool first = true;

	// True on its first read only.
	public bool IsFirst {
		get {
			bool isFirst = first;
			first = false;
			return isFirst;
		}
	}
}
