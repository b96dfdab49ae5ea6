/*
 * Places the flag at a random spawn point with a random material, shows the matching sprite in
 * every image, resets the flag's scale and rotation once a second, and keeps its base under it
 * every frame. FlagSnatching reuses position to send the flag back to this same spawn point.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagPositioning : MonoBehaviour {

	public GameObject flag;
	public GameObject[] flagPositions;
	public Material[] flagMaterial;
	public MeshRenderer flagRender;
	public GameObject flagBase;
	public int position;
	public int randomNumber;

	int flagNumer;
	public Image[] images;
	public Sprite[] imgSprite;

	// Use this for initialization
	public void Start () {

		randomNumber = Random.Range (0,2);

		// Integer Random.Range excludes the upper bound, so this picks 0 to 8, and the same index
		// selects the sprite.
		flagNumer = Random.Range (0,9);
		flagRender.material = flagMaterial[flagNumer];
		// Picks 0 to 6, so flagPositions needs seven entries.
		position = Random.Range (0,7);
		flag.transform.position = flagPositions [position].transform.position;

		InvokeRepeating ("FlagSizePosition",0.0f,1f);

		for(int i=0; i<=images.Length-1; i++){
			images[i].sprite = imgSprite[flagNumer];
		}
	
	}

	void FlagSizePosition(){

		flag.transform.localScale = new Vector3 (0.4f,0.4f,0.4f);
		flag.transform.localRotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update () {
		// Only x and z follow the flag; the base stays at a fixed height.
		flagBase.transform.position = new Vector3 (flag.transform.position.x, 108.7708f,  flag.transform.position.z);
	
	}
}
