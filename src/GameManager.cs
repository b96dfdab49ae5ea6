/*
 * Drives the gameplay scene. On start it activates the chosen car, points the radar at it, counts
 * the play, and hides a blank cover after 0.6 seconds. FlagSnatching calls Winner when a holder's
 * timer reaches 60. Pause and resume toggle Time.timeScale between 0 and 1. Ads and analytics go
 * through ZalrefenSdk: sequence 1 on awake, and sequence 2 on pause and three seconds after a win.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	public GameObject dailPause;
	public GameObject dailGamePlay;
	public GameObject dailWinner;
	public GameObject scoreBoard;
	public GameObject blankScreen;
	public GameObject vehcles;
	public GameObject flagLost;
	public GameObject[] players;
	public GameObject[] players1;

	public MapCanvasController radar;

	public AudioClip buttonSound;
	AudioSource audioSource;

	public Button btnLeft;
	public Button btnRigh;
	public Button btnReverse;

	void Awake(){
		// Awake runs before Start, so the full-screen ad request comes before the scene's UI is
		// set up.
		ZalrefenSdk.Instance.ShowSequence (1);
	}

	void Start () {

		blankScreen.SetActive (true);
		audioSource = GameObject.Find ("Canvas").GetComponent<AudioSource> ();

		// The saved PlayerNo indexes both players1 and players, so both arrays must cover it.
		players1 [Preferences.Instance.PlayerNo].SetActive (true);
		radar.playerTransform = players [Preferences.Instance.PlayerNo].transform;

		vehcles.SetActive (true);
		dailGamePlay.SetActive (true);
		// BtnReplay reloads the scene without restoring timeScale, so this line is what undoes a
		// pause carried into the reload.
		Time.timeScale = 1;
		// The setter saves at once; FlagSnatching reads this count to cap AI speed in early plays.
		Preferences.Instance.PlayCount++;
		StartCoroutine (WaitToHideBlankScreen());
		ZalrefenSdk.Instance.HideBanner ();
		ZalrefenSdk.Instance.LogScreen ("Level : " + Preferences.Instance.PlayerNo);
	
	}

	System.Collections.IEnumerator WaitToHideBlankScreen(){
		
		yield return new WaitForSeconds (0.6f); 
		blankScreen.SetActive (false);
	}

	System.Collections.IEnumerator WaitToHideButtons(){
		
		yield return new WaitForSeconds (15f); 
		// Alpha 0 makes the button images invisible while the buttons stay in place.
		btnLeft.GetComponent<Image> ().color = new Color (255f, 255f, 255f, 0f);
		btnRigh.GetComponent<Image> ().color = new Color (255f,255f,255f,0f);
		btnReverse.GetComponent<Image> ().color = new Color (255f,255f,255f,0f);
	}

	public void Winner(){

		dailGamePlay.SetActive (false);
		dailWinner.SetActive (true);
	
		GameObject[] gameObjects;
		gameObjects = GameObject.FindGameObjectsWithTag("RaceCars");

		// Disabling every car stops their Update calls, so flag timers freeze and Winner is not
		// called again.
		foreach (GameObject item in gameObjects) {
			item.SetActive (false);
		}

		// One last sort puts the scoreboard in final order at the moment of the win.
		FindObjectOfType<SortingPlayers> ().Sorting ();
		scoreBoard.GetComponent<RectTransform>().anchoredPosition = new Vector3 (571,-543,0);
		ZalrefenSdk.Instance.ShowBanner ();

		StartCoroutine (lateWinnerAd());
	}

	System.Collections.IEnumerator lateWinnerAd(){
		// WaitForSeconds uses scaled time, which is 1 here since Winner does not pause.
		yield return new WaitForSeconds (3f);
		ZalrefenSdk.Instance.ShowSequence (2);
	}
		
	public void BtnPause(){
		audioSource.PlayOneShot (buttonSound);
		// With timeScale 0, Time.deltaTime is zero, so flag points and timers stop, and
		// scaled-time waits stall until resume.
		Time.timeScale = 0;
		dailGamePlay.SetActive(false);
		dailPause.SetActive (true);
		scoreBoard.SetActive (false);
		ZalrefenSdk.Instance.ShowBanner ();
		ZalrefenSdk.Instance.ShowSequence (2);
	}

	public void BtnResume(){
		audioSource.PlayOneShot (buttonSound);
		Time.timeScale = 1;
		dailGamePlay.SetActive (true);
		dailPause.SetActive (false);
		scoreBoard.SetActive (true);
		ZalrefenSdk.Instance.HideBanner ();
	}

	public void BtnMainMenu(){
		audioSource.PlayOneShot (buttonSound);
		LevelSelection.startDialog ();
		Application.LoadLevel ("MainMenu");
		Time.timeScale = 1;
	}

	public void BtnReplay(){
		audioSource.PlayOneShot (buttonSound);
		LevelSelection.startDialog ();
		Application.LoadLevel (Application.loadedLevel);
	}

	public void PopUp(){
		flagLost.SetActive (true);
		// Grows the pop-up to triple size over 1.5 seconds, then hides it and shrinks it back to
		// normal size, ready for the next pop-up.
		flagLost.GetComponent<RectTransform> ().DOScale (new Vector3 (3, 3, 1), 1.5f).OnComplete(()=>{
			flagLost.SetActive(false);
			flagLost.GetComponent<RectTransform>().DOScale(Vector3.one, 0.1f);
		});
	}

	System.Collections.IEnumerator Show(){
		yield return new WaitForSeconds (0.5f);
		flagLost.SetActive (false);
	}
}
