using UnityEngine;
using UnityEngine.UI;


public class PlayerInfo : MonoBehaviour {

	public string nam;

	public int score;
	public int id;
	public Text name;
	public Text playerScore;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		nam = name.text.ToString ();
		// The playerScore text must always hold a whole number, or int.Parse throws every frame.
		score = int.Parse(playerScore.text);
	}
}
