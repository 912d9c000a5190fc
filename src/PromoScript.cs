/*
 * Promo sequence. The static promoCount survives scene reloads, so each reload of "game_promo" can
 * move on to the next label set.
 */
using UnityEngine;

public class PromoScript : MonoBehaviour {

	private static int promoCount = 0;
	public Transform scoreLabel;
	public Transform promoLabel1;
	public Transform promoLabel2;
	public Transform promoLabel3;
	public Transform promoLabel4;
	public Transform promoLabel5;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void PromoKeyPressed()
	{
		// At step 2 the next key press moves to step 3 without a reload; at other counts it
		// reloads the promo scene.
		if (promoCount == 2)
		{
			promoLabel2.gameObject.SetActive(false);
			NextPromo();
		}
		else
		{
			Application.LoadLevel("game_promo");
		}
	}
	
	public void NextPromo()
	{
		// Hides the score and shows labels for steps 1 to 3; higher counts show nothing new.
		promoCount++;
		scoreLabel.gameObject.SetActive(false);
		switch (promoCount)
		{
			case 1:
				promoLabel1.gameObject.SetActive(true);
				break;
			case 2:
				promoLabel2.gameObject.SetActive(true);
				break;
			case 3:
				promoLabel3.gameObject.SetActive(true);
				promoLabel4.gameObject.SetActive(true);
				promoLabel5.gameObject.SetActive(true);
				break;
			default:
				break;
		}

	}
}
