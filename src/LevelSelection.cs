using UnityEngine;

public class LevelSelection : MonoBehaviour {

	// Called right before each level load: shows the device's loading indicator.
	public static void startDialog () {
		Handheld.StartActivityIndicator ();
	}
}
