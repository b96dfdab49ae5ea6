// The host's part that Unity plays for the game: the levels of the build settings, built as their scenes would be,
// and the commands that feed time, contacts and button clicks, in frames of 0.02 s.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Everything here runs on static state: Command queues a load that Engine builds on the next
/// frame, and each command then reaches the live scene through FindObjectOfType and the Preferences
/// singleton.
/// </summary>
public static class Game {

	/// <summary>
	/// Printed for any command that throws, so an unknown verb, a missing word, a number that does
	/// not parse or a CAR that is not found all end here.
	/// </summary>
	const string usage = "commands: wait SECONDS | touch CAR TAG | hit CAR OTHER | click pause|resume|menu|replay | play | name TEXT | car N | reset | show   (CAR: me, ai1..ai4)";
	/// <summary>
	/// Nine names: FlagPositioning gets one material and one sprite for each, and every car gets
	/// this same array as its names.
	/// </summary>
	static readonly string[] names = { "Hawk", "Viper", "Blaze", "Comet", "Rocket", "Storm", "Bolt", "Flash", "Titan" };
	/// <summary>
	/// An unknown button word throws KeyNotFoundException, which Command answers with usage.
	/// </summary>
	static readonly Dictionary<string, Action<GameManager>> buttons = new Dictionary<string, Action<GameManager>> {
		["pause"] = gm => gm.BtnPause (), ["resume"] = gm => gm.BtnResume (), ["menu"] = gm => gm.BtnMainMenu (), ["replay"] = gm => gm.BtnReplay ()
	};

	// The store that the Loading scene's ZalrefenSdk is set to.
	public static AndroidStore store = AndroidStore.GooglePlay;

	/// <summary>
	/// The order of adding sets each level's index (MainMenu 0, Loading 1, GamePlay 2), and
	/// Application.LoadLevel by name looks the index up in this list. MainMenu builds nothing, so
	/// it is an empty scene.
	/// </summary>
	static Game () {
		Engine.Levels.Add (("MainMenu", () => { }));
		Engine.Levels.Add (("Loading", Loading));
		Engine.Levels.Add (("GamePlay", GamePlay));
	}

	/// <summary>
	/// The tag is set in the initializer, before SetActive can wake anything, and an inactive
	/// parent also hides the object from Find and from tag searches.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true, string tag = "Untagged", Type transform = null) {
		var o = new GameObject (name, transform ?? typeof (Transform)) { tag = tag };
		o.transform.parent = parent?.transform;
		o.SetActive (active);
		return o;
	}

	static Text Label (string name, GameObject parent, string text = "0") {
		var label = Make (name, parent).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Only the gp fields are set, so a run with the Amazon store has no AdMob or AdColony ids.
	/// </summary>
	static void Loading () {
		var sdk = Make ("ZalrefenSdk").AddComponent<ZalrefenSdk> ();
		sdk.googleAnalytics = sdk.gameObject.AddComponent<GoogleAnalyticsV4> ();
		sdk.gPAnalyticsTrackingCode = "UA-1111-1";
		sdk.androidStore = store;
		sdk.bundleIdentifier = "com.company.flag";
		sdk.gpMoreFunURL = "https://play.google.com/store/apps/developer?id=company";
		sdk.gpAdmobBannerID = "gp-banner";
		sdk.gpAdmobInterstitialID = "gp-interstitial";
		sdk.gpAdColonyAppID = "gp-adcolony";
		sdk.gpAdColonyZoneID = "gp-zone";
		sdk.admobBanner = true;
		sdk.admobBannerPosition = AdPosition.Bottom;
		// ShowSequence takes these by index, 0 to 2; the third skips its first call.
		sdk.adSequences = new [] {
			new AdSequence { adSequence = new [] { AdNetwork.UNITYADS } },
			new AdSequence { adSequence = new [] { AdNetwork.ADMOBINTERSTITIAL, AdNetwork.SABLOINTERSTITIAL, AdNetwork.ADCOLONY }, failOver = AdNetwork.UNITYADS },
			new AdSequence { adSequence = new [] { AdNetwork.UNITYREWARDEDADS, AdNetwork.ADCOLONY }, failOver = AdNetwork.ADMOBINTERSTITIAL, skipFirst = true }
		};
		// The promo sits under an inactive root named Prefabs, so GameObject.Find sees neither it
		// nor its Panel while it stays there.
		var promo = Make ("ZalrefenCrossPromo", Make ("Prefabs", null, false));
		promo.AddComponent<CrossPromo> ();
		Make ("Panel", promo, false);
		sdk.ZalrefenCrossPromo = promo;
		var loading = Make ("Loading").AddComponent<Loading> ();
		loading.load = Make ("LoadingBar", loading.gameObject).AddComponent<Image> ();
		// The bar starts empty rather than at Image's default of 1.
		loading.load.fillAmount = 0;
		loading.loading = loading.gameObject;
	}

	/// <summary>
	/// Engine.Load holds back Wake while this runs, so every script's Awake comes only after all
	/// the references below are set.
	/// </summary>
	static void GamePlay () {
		var canvas = Make ("Canvas");
		canvas.AddComponent<AudioSource> ();
		var gm = Make ("GameManager").AddComponent<GameManager> ();
		gm.buttonSound = new AudioClip ();
		gm.dailGamePlay = Make ("GamePlay", canvas, false);
		gm.dailPause = Make ("Pause", canvas, false);
		gm.dailWinner = Make ("Winner", canvas, false);
		gm.blankScreen = Make ("BlankScreen", canvas, false);
		gm.flagLost = Make ("FlagLost", canvas, false, transform: typeof (RectTransform));
		gm.radar = Make ("Radar", canvas).AddComponent<MapCanvasController> ();
		gm.btnLeft = Make ("Left", gm.dailGamePlay).AddComponent<Button> ();
		gm.btnRigh = Make ("Right", gm.dailGamePlay).AddComponent<Button> ();
		gm.btnReverse = Make ("Reverse", gm.dailGamePlay).AddComponent<Button> ();
		foreach (var button in new [] { gm.btnLeft, gm.btnRigh, gm.btnReverse })
			button.gameObject.AddComponent<Image> ();
		var winner = Label ("WinnerName", gm.dailWinner, "");
		var winnerPoints = Label ("WinnerPoints", gm.dailWinner);

		gm.scoreBoard = Make ("ScoreBoard", canvas, true, "MyPlayer", typeof (RectTransform));
		var sorting = gm.gameObject.AddComponent<SortingPlayers> ();
		sorting.players = new Transform[5];
		// Row1..Row4 belong to ai1..ai4 and the fifth row, Player, to the player's car; players[i
		// - 1] keeps this order whatever the sibling order becomes.
		for (int i = 1; i <= 5; i++) {
			var row = Make (i < 5 ? "Row" + i : "Player", gm.scoreBoard).AddComponent<PlayerInfo> ();
			row.id = i;
			row.name = Label ("Name", row.gameObject, "");
			row.playerScore = Label ("Score", row.gameObject);
			sorting.players [i - 1] = row.transform;
			sorting.playersInfo.Add (row);
		}

		var flags = gm.gameObject.AddComponent<FlagPositioning> ();
		var plage = Make ("PlagePositions");
		// Seven positions at x = 0, 20, …, 120, with y 100 and z 40.
		flags.flagPositions = Enumerable.Range (0, 7).Select (i => Make ("Position" + i, plage)).ToArray ();
		for (int i = 0; i < 7; i++)
			flags.flagPositions [i].transform.position = new Vector3 (20 * i, 100, 40);
		// Tagged Flag and given a Collider, so that touch CAR Flag finds it.
		flags.flag = Make ("Flag", plage, true, "Flag");
		flags.flag.AddComponent<Collider> ();
		flags.flagRender = flags.flag.AddComponent<MeshRenderer> ();
		flags.flagMaterial = names.Select (n => new Material { name = n }).ToArray ();
		flags.imgSprite = names.Select (n => new Sprite { name = n }).ToArray ();
		flags.flagBase = Make ("FlagBase");
		// One tagged object with a Collider for each pickup, for touch CAR Water, Positive or
		// Negative.
		foreach (var tag in new [] { "Water", "Positive", "Negative" })
			Make (tag, null, true, tag).AddComponent<Collider> ();

		// Vehicles starts inactive. i from 1 to 4 makes ai1..ai4 active, and i from 5 to 7 makes
		// me0..me2 inactive, for the match to pick one.
		gm.vehcles = Make ("Vehicles", null, false);
		var images = new List<Image> ();
		for (int i = 1; i <= 7; i++) {
			bool self = i > 4;
			var car = Make (self ? "me" + (i - 5) : "ai" + i, gm.vehcles, !self, "RaceCars").AddComponent<FlagSnatching> ();
			car.selfPlayer = self;
			car.names = names;
			car.gameObject.AddComponent<RCC_CarControllerV3> ().maxspeed = 220;
			if (!self)
				car.gameObject.AddComponent<RCC_AICarController> ();
			car.flagPosition = Make ("FlagPoint", car.gameObject);
			// Each car's flag point sits at x = 10 * i, so ai1's is at 10 and me2's at 70.
			car.flagPosition.transform.position = new Vector3 (10 * i, 2, 0);
			car.miniFlag = Make ("MiniFlag", car.gameObject, false);
			images.Add (car.miniFlag.AddComponent<Image> ());
			car.txtTimer = Label ("Timer", car.gameObject);
			car.playerName = Label ("Name", car.gameObject, "");
			// Math.Min(i, 5) - 1 gives rows 0..3 to ai1..ai4 and row 4 to all three player cars,
			// which share its name and score labels.
			var row = sorting.playersInfo [Math.Min (i, 5) - 1];
			car.playersOfField = row.name;
			car.points = row.playerScore;
			car.winner = winner;
			car.winnerPoints = winnerPoints;
		}
		flags.images = images.ToArray ();
		// players and players1 are one array of me0, me1 and me2; FindChild finds them even though
		// Vehicles is inactive.
		gm.players = gm.players1 = Enumerable.Range (0, 3).Select (i => gm.vehcles.transform.FindChild ("me" + i).gameObject).ToArray ();
	}

	// CAR is me (the chosen car) or ai1..ai4.
	public static GameObject Car (string car) {
		var gm = Object.FindObjectOfType<GameManager> ();
		// me indexes players1 with PlayerNo, so a PlayerNo outside 0..2 throws and Command prints
		// usage.
		return car == "me" ? gm.players1 [Preferences.Instance.PlayerNo] : gm.vehcles.transform.FindChild (car).gameObject;
	}

	public static void Command (string line) {
		var words = line.Split (' ');
		try {
			switch (words [0]) {
			case "wait":
				// Frames run until their sum reaches SECONDS. 0.02f is slightly under 0.02, so
				// wait 1 runs 51 frames (50 sum to about 0.99999998) and wait 0.1 runs 6.
				for (double time = 0; time < double.Parse (words [1]); time += 0.02f)
					Engine.Frame (0.02f);
				break;
			case "touch":
				// The first active object with the tag hands its Collider to every behaviour on
				// the car.
				Car (words [1]).SendMessage ("OnTriggerEnter", GameObject.FindGameObjectWithTag (words [2]).GetComponent<Collider> ());
				break;
			case "hit":
				// OTHER receives OnCollisionEnter before CAR, so CAR's handler always runs last.
				GameObject car = Car (words [1]), other = Car (words [2]);
				other.SendMessage ("OnCollisionEnter", new Collision (car));
				car.SendMessage ("OnCollisionEnter", new Collision (other));
				break;
			case "click":
				buttons [words [1]] (Object.FindObjectOfType<GameManager> ());
				break;
			case "play":
				Application.LoadLevel ("Loading");
				break;
			case "name":
				// Takes everything after "name " and so keeps any spaces inside the name.
				Preferences.Instance.PlayerName = line.Substring (5);
				break;
			case "car":
				Preferences.Instance.PlayerNo = int.Parse (words [1]);
				break;
			case "reset":
				Preferences.Instance.Reset ();
				break;
			case "show":
				Console.WriteLine (Screen ());
				break;
			default:
				// Exceptions inside a message sent by touch, hit or wait are logged by
				// MonoBehaviour.Call and never reach this catch.
				throw new ArgumentException ();
			}
		} catch (Exception) {
			Console.WriteLine (usage);
		}
	}

	// What the screen shows.
	public static string Screen () {
		// Each part is added only while its object exists: the bar while an active LoadingBar is
		// found, the game lines while an active GameManager is.
		var lines = new List<string> { "level " + Application.loadedLevelName };
		var bar = GameObject.Find ("LoadingBar");
		if (bar)
			lines.Add ("loading bar " + bar.GetComponent<Image> ().fillAmount.ToString ("0.0"));
		var gm = Object.FindObjectOfType<GameManager> ();
		if (gm) {
			// Active dialogs by name, in the fixed order GamePlay, Pause, Winner, BlankScreen.
			lines.Add ("dialogs: " + string.Join (" ", new [] { gm.dailGamePlay, gm.dailPause, gm.dailWinner, gm.blankScreen }.Where (d => d.activeSelf).Select (d => d.name)));
			foreach (var name in new [] { "me", "ai1", "ai2", "ai3", "ai4" }) {
				var car = Car (name).GetComponent<FlagSnatching> ();
				var ai = car.GetComponent<RCC_AICarController> ();
				// A car shows flag when an object named Flag is its direct child; the AI part
				// appears only for ai1..ai4.
				lines.Add (string.Format ("{0,-4}{1,-8}{2,-6}timer {3,-4}points {4,-4}scale {5,-5}{6}top speed {7}", name, car.playerName.text, car.transform.FindChild ("Flag") ? "flag" : "", car.txtTimer.text,
					car.points.text, car.transform.localScale.x, ai ? "AI " + ai._AIType + " " : "", car.GetComponent<RCC_CarControllerV3> ().maxspeed));
			}
			// Rows ordered by sibling index, the order in which the scoreboard shows them.
			var rows = gm.GetComponent<SortingPlayers> ().players.OrderBy (row => row.GetSiblingIndex ()).Select (row => row.GetComponent<PlayerInfo> ());
			lines.Add ("scoreboard: " + string.Join (", ", rows.Select (row => row.name.text + " " + row.playerScore.text)));
			var winner = gm.dailWinner.transform;
			lines.Add ("winner: " + winner.FindChild ("WinnerName").GetComponent<Text> ().text + " " + winner.FindChild ("WinnerPoints").GetComponent<Text> ().text);
			lines.Add ("flag lost popup: " + (gm.flagLost.activeSelf ? "shown at scale " + gm.flagLost.transform.localScale.x.ToString ("0.0") : "hidden"));
		}
		// The banner state is BannerView's single static flag; the promo counts as shown when any
		// active Panel exists.
		lines.Add ("banner: " + (BannerView.visible ? "shown" : "hidden") + ", cross promo: " + (GameObject.Find ("Panel") ? "shown" : "hidden"));
		return string.Join ("\n", lines);
	}
}
