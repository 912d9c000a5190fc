/*
 * Play-again button: stops the music fade and audio, then reloads the game scene.
 */
using UnityEngine;

public class PlayAgainButtonScript : MonoBehaviour {

	void Start ()
	{
	
	}

	void OnClick ()
	{
		Debug.Log ("Start Cleanup");
		Camera.main.GetComponent<CameraOffset>().CleanUp();
		Debug.Log ("End Cleanup");
		Application.LoadLevel("game");
	}
}
