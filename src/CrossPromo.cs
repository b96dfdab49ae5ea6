using UnityEngine;

/// <summary>
/// On the root of the cross-promo prefab, which holds its promo panel hidden.
/// </summary>
public class CrossPromo : MonoBehaviour {

	public void showZalrefenAds () {
		transform.FindChild ("Panel").gameObject.SetActive (true);
	}
}
