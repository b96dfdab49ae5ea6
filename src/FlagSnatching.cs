/*
 * Runs on each car and tracks the flag, which counts as held while a child named Flag sits under a
 * car tagged RaceCars. The holder's points and timer grow while it holds the flag, and a timer of
 * 60 ends the round through GameManager.Winner. Touching the loose flag attaches it, a car contact
 * moves it to the bumping car, and water sends it back to FlagPositioning's spawn point. The check
 * field and a three-second coroutine limit how often contacts are handled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FlagSnatching : MonoBehaviour {

	public GameObject flagPosition;

	public bool selfPlayer;
	bool flage;

	public Text txtTimer;
	float txtValue;

	public string[] names;
	public string selected_Name;
	public Text playerName;
	int nameNo;
	int intValue;

	public Text playersOfField;

	public Text points;
	float getPoints;
	public int pointsCount;

	public Text winner;
	public Text winnerPoints;

	GameManager GM;

	public GameObject miniFlag;

	FlagPositioning flagPos;

	/// <summary>
	/// While false, collisions neither move the flag nor reset timers.
	/// </summary>
	public bool check = true;
		
	private void Start(){
		
			flagPos = FindObjectOfType<FlagPositioning>();

			getPoints = 0;

			txtValue = 0;

			GM = FindObjectOfType<GameManager> ();

			txtTimer.text = txtValue.ToString ();

			if (!selfPlayer) {

				// Picks 0 to 8, so names needs at least nine entries.
				nameNo = Random.Range (0,9);
				playerName.text = names [nameNo].ToString ();
				selected_Name = names [nameNo];
				playersOfField.text = names [nameNo].ToString ();

				// While PlayCount is at most 3, AI cars are capped at a max speed of 70.
				if (Preferences.Instance.PlayCount <= 3) {
					GetComponent<RCC_CarControllerV3> ().maxspeed = 70f;
				}
			}

			if (selfPlayer) {
				playerName.text = Preferences.Instance.PlayerName;
				selected_Name = Preferences.Instance.PlayerName;
				playersOfField.text = Preferences.Instance.PlayerName;
			}
	}

	void Update(){

		// Time accrues only in this branch, so points and timer pause while another car holds the
		// flag.
		if (gameObject.tag == "RaceCars" && gameObject.transform.FindChild ("Flag")) {
			miniFlag.SetActive (true);
			getPoints += Time.deltaTime;
			pointsCount = (int)getPoints;
			points.text = pointsCount.ToString ();
			txtValue += Time.deltaTime;
			intValue = (int)txtValue;
			txtTimer.text = intValue.ToString ();
			// Winner deactivates every RaceCars object, this one included, so this branch does not
			// repeat on later frames.
			if (intValue >= 60) {
				if (!selfPlayer) {
					winner.text = names [nameNo].ToString();
					winnerPoints.text = pointsCount.ToString();
				}
				if (selfPlayer) {
					winner.text = Preferences.Instance.PlayerName;
					winnerPoints.text = pointsCount.ToString ();
				}

				GM.Winner ();
			}
		} else {
			
			miniFlag.SetActive (false);
			txtTimer.text = ((int)txtValue).ToString ();
			points.text = ((int)getPoints).ToString ();
		}

		if (!selfPlayer) {
			if (gameObject.tag == "RaceCars" && gameObject.transform.FindChild ("Flag")) {
				GetComponent<RCC_AICarController>()._AIType = RCC_AICarController.AIType.FollowWaypoints;
			}
			if (!gameObject.transform.FindChild ("Flag")) {
				GetComponent<RCC_AICarController>()._AIType = RCC_AICarController.AIType.ChasePlayer;
			}
		}
	}

	void OnTriggerEnter(Collider col){

		if (col.gameObject.tag == "Flag") {
			col.gameObject.transform.parent = transform;
			col.gameObject.transform.position = flagPosition.transform.position;
		}
		if (col.gameObject.tag == "Negative") {
			transform.localScale = Vector3.one;
		}

		if (col.gameObject.tag == "Positive") {
			transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		}

		// Only a holder that hits water sends the flag back; reparenting it off the car ends the
		// hold.
		if (col.gameObject.tag == "Water" && gameObject.tag == "RaceCars" && gameObject.transform.FindChild ("Flag")) {
			flagPos.flag.transform.position = flagPos.flagPositions [flagPos.position].transform.position;
			flagPos.flag.transform.parent = GameObject.Find ("PlagePositions").transform;
		}
	}

	void OnCollisionEnter(Collision other){

		if (check == true) {
			if (other.gameObject.tag == "RaceCars") {
				// This runs before any transfer, so it fires whenever the player's car holds the
				// flag at a car contact.
				if (selfPlayer && transform.FindChild ("Flag")) {
					GM.PopUp ();
					Debug.Log ("Pop up Called: ");
				}
	
				if (other.transform.FindChild ("Flag")) {

					if (selfPlayer && !transform.FindChild ("Flag")) {
						Transform tmpFlag = other.transform.FindChild ("Flag");
						tmpFlag.transform.position = flagPosition.transform.position;
						tmpFlag.transform.rotation = flagPosition.transform.rotation;
						tmpFlag.transform.parent = transform;
						Destroy (other.transform.FindChild ("Flag"));

						Debug.Log ("From self Player 1: ");
					}

					// For the player's car the block above has already reparented the flag, so
					// this lookup finds nothing; AI cars take the flag here.
					Transform tmpFlag1 = other.transform.FindChild ("Flag");
					if (tmpFlag1 != null) {
						tmpFlag1.transform.position = flagPosition.transform.position;
						tmpFlag1.transform.rotation = flagPosition.transform.rotation;
						tmpFlag1.transform.parent = transform;
						Destroy (other.transform.FindChild ("Flag"));
						Debug.Log ("It's the time to snatch: ");
					}
					// The car that lost the flag is blocked too, so its own handler for this contact
					// does not take it back.
					other.gameObject.GetComponent<FlagSnatching> ().check = false;
				}
			}

			// A holder with a non-zero timer restarts the other car's timer from zero, but leaves
			// its points as they are.
			if (gameObject.tag == "RaceCars" && gameObject.transform.FindChild ("Flag") && (intValue != 0) && other.gameObject.tag == "RaceCars") {
				other.gameObject.GetComponent<FlagSnatching> ().intValue = 0;
				other.gameObject.GetComponent<FlagSnatching> ().txtValue = 0;
			}
		}

		// Every collision, handled or not, blocks this car and starts a coroutine that lifts the
		// block three seconds later.
		check = false;
		StartCoroutine(WaitInCollision(gameObject));
	}

	/// <summary>
	/// Called with this car's own object, so after the wait check ends up true.
	/// </summary>
	System.Collections.IEnumerator WaitInCollision(GameObject car){
		yield return new WaitForSeconds (3f);

		car.GetComponent<FlagSnatching> ().check = false;
		check = true;

	}
}
