/*
 * Launches the jumper on a touch while it is docked.
 */
using UnityEngine;

public class Propel : MonoBehaviour {
	
	private KeepRelativePosition positionScript;
	public AudioClip launchSound;
	public AudioClip landSound;
	public AudioClip gameOverSound;

	// Use this for initialization
	void Start () {
		positionScript = GetComponent<KeepRelativePosition>();
	}
	
	// Update is called once per frame
	void Update () {
	
		if (positionScript.enabled && AdManagerScript.AnyTouchInput())
		{
			// Disabling docking stops KeepRelativePosition pinning it and marks it as in flight.
			positionScript.enabled = false;
			Vector3 direction = transform.position - positionScript.relativeObject.position;
			
			// Pushes outward from the planet centre; the direction is not normalized, so the force
			// grows with distance.
			rigidbody.AddForce(direction * 400f);
			
			audio.PlayOneShot(launchSound, 0.6f);
		}
	}
}
