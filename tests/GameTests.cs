/*
 * Each test restarts the example app from a clean state, then drives it with the same text
 * commands that Program reads and checks the scene through GameManager's fields, the Preferences
 * and ZalrefenSdk singletons and what the stubs print. Start resets the preferences, destroys the
 * SDK object and clears its static instance so that Loading builds a fresh one; Match then waits
 * until GamePlay runs. Timings rest on Game.Command's 0.02 s frames, and several waits end just
 * past the moment the game acts. Ad checks read the stubs' console lines, captured by Output.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test plays through the example's levels: the engine stand-in is global, so they run one at a time.
public class GameTests {

	static ZalrefenSdk sdk => ZalrefenSdk.Instance;
	static Preferences prefs => Preferences.Instance;

	static void Run (params string[] commands) {
		foreach (var command in commands)
			Game.Command (command);
	}

	// A new start of the app with the settings reset: a fresh ZalrefenSdk in the Loading level, for the given store.
	static void Start (AndroidStore store = AndroidStore.GooglePlay) {
		prefs.Reset ();
		if (sdk)
			Object.Destroy (sdk.gameObject);
		// Destroy alone would leave the static field holding the destroyed object, so it is
		// cleared for the next Loading level to create a new singleton.
		typeof (ZalrefenSdk).GetField ("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		Game.store = store;
		// play only queues Loading; the first frame of the wait builds it, and wait 0.1 runs 6
		// frames in all.
		Run ("play", "wait 0.1");
	}

	// Start, then the match that Loading opens, once its scripts have started.
	static GameManager Match () {
		Start ();
		Run ("wait 1");
		return Object.FindObjectOfType<GameManager> ();
	}

	static FlagSnatching Car (string car) {
		return Game.Car (car).GetComponent<FlagSnatching> ();
	}

	/// <summary>
	/// A car holds the flag while an object named Flag is its direct child.
	/// </summary>
	static bool Holds (string car) {
		return Game.Car (car).transform.FindChild ("Flag");
	}

	/// <summary>
	/// Debug.Log writes to Console in the stub, so ad and log messages land in the captured text;
	/// Console is restored only when the action returns normally.
	/// </summary>
	static string Output (Action action) {
		var console = Console.Out;
		var output = new StringWriter ();
		Console.SetOut (output);
		action ();
		Console.SetOut (console);
		return output.ToString ();
	}

	static string Shown (int sequence) {
		return Output (() => sdk.ShowSequence (sequence));
	}

	[Fact]
	public void LoadingFillsTheBarThenOpensGamePlay () {
		Start ();
		Run ("wait 0.4");
		Assert.Equal ("Loading", Application.loadedLevelName);
		// After 0.5 s of waiting since play, the bar is partly filled but the level has not yet
		// changed.
		Assert.InRange (GameObject.Find ("LoadingBar").GetComponent<Image> ().fillAmount, 0.2f, 0.4f);
		Run ("wait 0.6");
		Assert.Equal ("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void MatchStartsWithTheChosenCar () {
		Start ();
		// Set after Loading starts and before GamePlay is built, so the match reads PlayerNo 2 and
		// shows me2.
		prefs.PlayerNo = 2;
		Run ("wait 1");
		var gm = Object.FindObjectOfType<GameManager> ();
		Assert.True (gm.players1 [2].activeSelf);
		Assert.False (gm.players1 [0].activeSelf);
		Assert.Same (gm.players [2].transform, gm.radar.playerTransform);
		Assert.True (gm.dailGamePlay.activeSelf);
		Assert.True (gm.blankScreen.activeSelf);
		// Preferences were reset to 0, so this first match counts one play.
		Assert.Equal (1, prefs.PlayCount);
		Run ("wait 0.7");
		Assert.False (gm.blankScreen.activeSelf);
	}

	[Fact]
	public void FlagStartsAtAPositionWithASkinAndKeepsItsSize () {
		var flags = Match ().GetComponent<FlagPositioning> ();
		Assert.Equal (flags.flagPositions [flags.position].transform.position, flags.flag.transform.position);
		int skin = Array.IndexOf (flags.flagMaterial, flags.flagRender.material);
		Assert.InRange (skin, 0, 8);
		Assert.All (flags.images, image => Assert.Same (flags.imgSprite [skin], image.sprite));
		Run ("touch ai1 Flag");
		// The scale is set to one first, so the check after the wait proves the game brings it
		// back to 0.4.
		flags.flag.transform.localScale = Vector3.one;
		Run ("wait 1");
		Assert.Equal (0.4f, flags.flag.transform.localScale.x);
		Assert.Equal (flags.flag.transform.position.x, flags.flagBase.transform.position.x);
		Assert.Equal (108.7708f, flags.flagBase.transform.position.y);
	}

	[Fact]
	public void CarsTakeTheirNamesAndAiSpeedIsCappedForTheFirstThreePlays () {
		Start ();
		prefs.PlayerName = "Ann";
		// This match becomes the third play (speed 70), and the replay below makes it the fourth
		// (speed 220).
		prefs.PlayCount = 2;
		Run ("wait 1");
		Assert.Equal ("Ann", Car ("me").playerName.text);
		Assert.Equal ("Ann", Car ("me").playersOfField.text);
		Assert.Contains (Car ("ai1").playerName.text, Car ("ai1").names);
		Assert.Equal (70, Car ("ai1").GetComponent<RCC_CarControllerV3> ().maxspeed);
		Run ("play", "wait 1.1");
		Assert.Equal (4, prefs.PlayCount);
		Assert.Equal (220, Car ("ai1").GetComponent<RCC_CarControllerV3> ().maxspeed);
	}

	[Fact]
	public void HoldingTheFlagCountsTimeAndPoints () {
		Match ();
		Run ("touch ai2 Flag", "wait 3");
		Assert.True (Car ("ai2").miniFlag.activeSelf);
		Assert.False (Car ("ai1").miniFlag.activeSelf);
		// wait 3 runs 151 frames, enough for three whole seconds of holding.
		Assert.Equal ("3", Car ("ai2").txtTimer.text);
		Assert.Equal ("3", Car ("ai2").points.text);
		Assert.Equal (RCC_AICarController.AIType.FollowWaypoints, Car ("ai2").GetComponent<RCC_AICarController> ()._AIType);
		Assert.Equal (RCC_AICarController.AIType.ChasePlayer, Car ("ai1").GetComponent<RCC_AICarController> ()._AIType);
	}

	[Fact]
	public void HoldingTheFlagSixtySecondsWins () {
		var gm = Match ();
		// The default third sequence has skipFirst, so it is swapped for one that shows Unity Ads
		// on the first call.
		sdk.adSequences [2] = new AdSequence { adSequence = new [] { AdNetwork.UNITYADS } };
		// ai1 holds for one second before ai3 takes the flag, so ai3 reaches 60 first and ai1
		// ranks second with 1.
		Run ("touch ai1 Flag", "wait 1", "touch ai3 Flag", "wait 60");
		Assert.Equal (Car ("ai3").playerName.text, Car ("ai3").winner.text);
		Assert.Equal ("60", Car ("ai3").winnerPoints.text);
		Assert.True (gm.dailWinner.activeSelf);
		Assert.False (gm.dailGamePlay.activeSelf);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("RaceCars"));
		Assert.Equal (571, gm.scoreBoard.GetComponent<RectTransform> ().anchoredPosition.x);
		var rows = gm.GetComponent<SortingPlayers> ().players;
		Assert.Equal (0, rows [2].GetSiblingIndex ());
		Assert.Equal (1, rows [0].GetSiblingIndex ());
		// The winner's ad comes between 2.8 and 3.1 s after the win.
		Assert.DoesNotContain ("Unity Ads", Output (() => Run ("wait 2.8")));
		Assert.Contains ("Unity Ads: video shows", Output (() => Run ("wait 0.3")));
	}

	[Fact]
	public void RammingTheHolderTakesTheFlagOnceInThreeSeconds () {
		var gm = Match ();
		// me takes the flag, then ai1 rams it; the FlagLost popup shows because the player lost
		// the flag.
		Run ("touch me Flag", "wait 1", "hit ai1 me");
		Assert.True (Holds ("ai1"));
		Assert.True (gm.flagLost.activeSelf);
		// One second after ai1 took it, ramming back does not take the flag, and the popup is
		// still growing.
		Run ("wait 1", "hit me ai1");
		Assert.InRange (gm.flagLost.transform.localScale.x, 2f, 3f);
		Assert.True (Holds ("ai1"));
		Run ("wait 1");
		Assert.False (gm.flagLost.activeSelf);
		Assert.Equal (1f, gm.flagLost.transform.localScale.x);
		// Past three seconds since ai1 took it, the ram succeeds and the popup stays hidden.
		Run ("wait 1.1", "hit me ai1");
		Assert.True (Holds ("me"));
		Assert.False (Holds ("ai1"));
		Assert.False (gm.flagLost.activeSelf);
		// The holder's own handler runs last here: the car that lost the flag does not take it back.
		Run ("wait 3.1", "hit me ai2");
		Assert.True (Holds ("ai2"));
	}

	[Fact]
	public void PositiveAndNegativeScaleTheCar () {
		Match ();
		Run ("touch ai4 Positive");
		// Positive scales the car to 1.2, and Negative brings it back to 1.
		Assert.Equal (1.2f, Game.Car ("ai4").transform.localScale.x);
		Run ("touch ai4 Negative");
		Assert.Equal (1f, Game.Car ("ai4").transform.localScale.x);
	}

	[Fact]
	public void WaterSendsTheHeldFlagBack () {
		var flags = Match ().GetComponent<FlagPositioning> ();
		var start = flags.flag.transform.position;
		// Water touched by a car without the flag leaves ai1 holding it.
		Run ("touch ai1 Flag", "touch ai2 Water");
		Assert.True (Holds ("ai1"));
		Run ("wait 1", "touch ai1 Water", "wait 1");
		Assert.False (Holds ("ai1"));
		Assert.Equal (start, flags.flag.transform.position);
		// The timer keeps the one second held before the water.
		Assert.Equal ("1", Car ("ai1").txtTimer.text);
	}

	[Fact]
	public void PauseStopsTimeAndResumeStartsIt () {
		var gm = Match ();
		sdk.adSequences [2] = new AdSequence { adSequence = new [] { AdNetwork.UNITYADS } };
		Run ("touch me Flag");
		// Pausing shows the third sequence's ad.
		Assert.Contains ("Unity Ads: video shows", Output (() => Run ("click pause", "wait 2")));
		Assert.Equal (0, Time.timeScale);
		Assert.True (gm.dailPause.activeSelf);
		Assert.False (gm.dailGamePlay.activeSelf || gm.scoreBoard.activeSelf);
		Assert.True (BannerView.visible);
		// With timeScale 0, Engine.Frame adds no time, so due invokes and the timer stand still.
		Assert.Equal ("0", Car ("me").txtTimer.text);
		Run ("click resume", "wait 2");
		Assert.Equal ("2", Car ("me").txtTimer.text);
		Assert.False (gm.dailPause.activeSelf);
		Assert.True (gm.dailGamePlay.activeSelf && gm.scoreBoard.activeSelf);
		Assert.False (BannerView.visible);
	}

	[Fact]
	public void MainMenuAndReplayLoadTheirLevelsWithTimeRunning () {
		Match ();
		// replay shows the loading indicator and counts a second play.
		Assert.Contains ("Loading indicator shows", Output (() => Run ("click pause", "click replay", "wait 0.1")));
		Assert.Equal ("GamePlay", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (2, prefs.PlayCount);
		Run ("click pause", "click menu", "wait 0.1");
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
		var first = sdk;
		// Playing again from the menu keeps the first SDK, which does not configure itself again.
		Assert.DoesNotContain ("Configured", Output (() => Run ("play", "wait 0.1")));
		Assert.Same (first, sdk);
	}

	[Fact]
	public void ScoreboardRowsFollowTheScoresAndRowsAtZeroKeepTheirPlace () {
		var rows = Match ().GetComponent<SortingPlayers> ().players;
		Run ("touch ai2 Flag", "wait 2", "touch ai4 Flag", "wait 4");
		// ai4 and ai2 have 4 and 2 points; the rows still at 0 keep their order after them.
		Assert.Equal (new [] { "Row4", "Row2", "Row1", "Row3", "Player" }, rows.OrderBy (row => row.GetSiblingIndex ()).Select (row => row.gameObject.name));
	}

	[Fact]
	public void EachSetterSavesEveryKeyAndResetBringsBackTheDefaults () {
		prefs.Reset ();
		prefs.PlayerName = "Zed";
		Assert.Equal ("Zed", PlayerPrefs.GetString ("TrainName", null));
		Assert.Equal (1, PlayerPrefs.GetInt ("_rateUs", 0));
		Assert.Equal (0, PlayerPrefs.GetInt ("_playCount", 1));
		prefs.PlayerNo = prefs.Unlock = prefs.PlayCount = 2;
		prefs.Check = prefs.RateUs = 0;
		Assert.Equal (2, PlayerPrefs.GetInt ("Unlock", 0));
		prefs.Reset ();
		Assert.Equal ("Player", prefs.PlayerName);
		// The defaults: PlayerNo, Unlock and PlayCount 0, Check and RateUs 1.
		Assert.Equal (new [] { 0, 0, 0, 1, 1 }, new [] { prefs.PlayerNo, prefs.Unlock, prefs.PlayCount, prefs.Check, prefs.RateUs });
	}

	[Fact]
	public void SdkTakesTheIdsAndLinksOfItsStore () {
		var adColony = new [] { new AdSequence { adSequence = new [] { AdNetwork.ADCOLONY }, failOver = AdNetwork.ADMOBINTERSTITIAL, failOver2 = AdNetwork.UNITYADS } };
		Start ();
		Assert.Equal ("https://play.google.com/store/apps/details?id=com.company.flag", sdk.RateUsURL ());
		Assert.Equal ("https://play.google.com/store/apps/developer?id=company", sdk.MoreFunURL ());
		sdk.adSequences = adColony;
		Assert.Contains ("AdColony: video of zone gp-zone shows", Shown (0));
		Start (AndroidStore.Amazon);
		Assert.Equal ("http://www.amazon.com/gp/mas/dl/android?p=com.company.flag", sdk.RateUsURL ());
		Assert.Equal ("http://www.amazon.com/gp/mas/dl/android?p=com.company.flag&showAll=1", sdk.MoreFunURL ());
		sdk.adSequences = adColony;
		var shown = Shown (0);
		// With no Amazon ids, AdColony and the AdMob failover have no ad, so failOver2 shows Unity
		// Ads.
		Assert.DoesNotContain ("AdColony: video", shown);
		Assert.DoesNotContain ("AdMob", shown);
		Assert.Contains ("Unity Ads: video shows", shown);
	}

	// With the Amazon store no id is set, so AdColony and AdMob have no ad.
	[Fact]
	public void ShowSequenceTakesTurnsSkipsTheFirstAndFailsOver () {
		Start (AndroidStore.Amazon);
		sdk.adSequences = new [] {
			new AdSequence { adSequence = new [] { AdNetwork.UNITYADS, AdNetwork.SABLOINTERSTITIAL }, skipFirst = true },
			new AdSequence { adSequence = new [] { AdNetwork.ADCOLONY }, failOver = AdNetwork.ADCOLONY, failOver2 = AdNetwork.UNITYADS },
			new AdSequence { adSequence = new [] { AdNetwork.ADCOLONY }, failOver = AdNetwork.UNITYADS, failOver2 = AdNetwork.UNITYREWARDEDADS }
		};
		// skipFirst makes the first call show nothing, and the second shows Unity Ads.
		Assert.Empty (Shown (0));
		Assert.Contains ("Unity Ads: video shows", Shown (0));
		Assert.False (GameObject.Find ("Panel"));
		// The third call reaches SABLOINTERSTITIAL, after which the promo Panel is found; the
		// fourth wraps back to Unity Ads.
		Shown (0);
		Assert.True (GameObject.Find ("Panel"));
		Assert.Contains ("Unity Ads: video shows", Shown (0));
		Assert.DoesNotContain ("Unity Ads", Shown (1));
		Assert.DoesNotContain ("rewardedVideo", Shown (2));
		// There is no fourth sequence, so nothing is shown.
		Assert.Empty (Shown (3));
	}
}
