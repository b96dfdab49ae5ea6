/*
 * Fills the loading bar by a tenth every 0.1 seconds; once full, after about ten ticks, it loads
 * the GamePlay scene and stops the repeat.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {

	public Image load;
	public GameObject loading;
	private AsyncOperation async;

	void Start () {
		InvokeRepeating ("FillLoadingBar",0.1f,0.1f);
			
	}

	void FillLoadingBar(){
		load.fillAmount += 0.1f;
		if (load.fillAmount >= 1) {
			LevelSelection.startDialog ();
			Application.LoadLevel ("GamePlay");
			CancelInvoke ("FillLoadingBar");
		}
	}

}
