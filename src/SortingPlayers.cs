/*
 * Keeps scoreboard rows ordered by score, refreshed every half second and once more by
 * GameManager.Winner. Scores come from PlayerInfo, and each entry's id picks which row in players
 * is moved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SortingPlayers : MonoBehaviour {

	private FlagSnatching snatchFlag;

	public List<PlayerInfo> playersInfo = new List<PlayerInfo> ();

	public Transform[] players;

	// Use this for initialization
	void Start () {

		snatchFlag = FindObjectOfType<FlagSnatching>();

		GameObject myPlayer = GameObject.FindGameObjectWithTag ("MyPlayer");
		// Slot 4 is overwritten with the local player's entry, so the list must already hold at
		// least five items.
		playersInfo [4] = myPlayer.transform.FindChild ("Player").GetComponent<PlayerInfo> ();

		InvokeRepeating ("Sorting", 0.0f, 0.5f);
	}

	public void Sorting (){
		playersInfo.Sort((PlayerInfo c1,PlayerInfo c2) => c1.score.CompareTo(c2.score));

	
		PlayerInfo temp;
		int pass;int i;
		// The list ends in descending order. For example, scores 3, 7, 5 become 3, 5, 7 after the
		// sort above, and then 7, 5, 3 here.
		for(pass=playersInfo.Count-1;pass>0;pass--) {
			for(i=0;i<pass;i++)
				if(playersInfo[i].score<playersInfo[i+1].score) {
					temp=playersInfo[i];
					playersInfo[i]=playersInfo[i+1];
					playersInfo[i+1]=temp;
				}
		}


		for (int i2 = 0; i2 < playersInfo.Count; i2++) {

			// Entries with score 0 keep their row's place. Ids are 1-based, so an entry with id 3
			// at rank 0 moves players[2] to the top.
			if (playersInfo[i2].score > 0) {
				players [playersInfo[i2].id - 1].transform.SetSiblingIndex (i2);
			}
		}
	}
	

	 
}
