/*
 * Drives a planet that orbits its pivot and handles the jumper landing on it. A landing docks the
 * jumper and stops this planet. It then spins the pivot planet at a random speed and direction,
 * glides the camera and adds a point. A stopped planet that the jumper has moved too far from ends
 * the game.
 */
using UnityEngine;
using System.Collections;

public class RotateAround : MonoBehaviour
{
	public Transform pivot;
	public Transform jumper;
	
	public float speed = 1f;
	public float spread = 1.0f;
	
	private float tempSpread = 0;
	private float targetSpeed;
	private IEnumerator speedRoutine;
	
	void Start()
	{
		Debug.Log ("Start Rotate");
		targetSpeed = speed;
	}
	
	void Update ()
	{
		// Turns speed degrees per frame about z; this rate is not scaled by frame time.
		transform.RotateAround(pivot.position, new Vector3(0,0,1), speed);
		
		if (speed != 0)
		{
			Vector3 offsetVector = transform.position - pivot.position;
			Vector3 offsetUnitVector = Vector3.Normalize(offsetVector);
			// While spinning, the planet drifts along its radius at spread units per second; a
			// negative spread pulls it in.
			transform.position = transform.position + offsetUnitVector * spread * Time.deltaTime;
		}
		
		// Only a planet headed for a stop checks this, once per game, since GameOver sets the
		// flag. E.g. at 2 units from the pivot the limit is √(4+1) ≈ 2.24 units.
		if (targetSpeed == 0 && !CameraOffset.gameOver)
		{
			Vector3 offsetVector = transform.position - pivot.position;
			if ((jumper.position - transform.position).sqrMagnitude > offsetVector.sqrMagnitude + 1f)
			{
				jumper.audio.Play();
				Camera.main.GetComponent<CameraOffset>().GameOver();
			}
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Only a planet still moving, or easing toward motion, accepts a landing.
		if (targetSpeed != 0)
		{
			KeepRelativePosition posScript = col.gameObject.GetComponent<KeepRelativePosition>();
			
			posScript.enabled = true;
			posScript.relativeObject = transform;
			float diameter = 0.61f;
			// Snaps the jumper to 0.61 units from this planet's centre, along the line it came in
			// on.
			posScript.transform.position = posScript.relativeObject.position - diameter * Vector3.Normalize(posScript.relativeObject.position - posScript.transform.position);
		
			
			// Read before SetOffset resets it. A hop within 4 s of the last landing, on a planet
			// over 2 units out, pulls the planet in. At 1 s spread becomes -0.1*3 = -0.3.
			if (posScript.dockedTime < 4)
			{
				Vector3 offsetVector = transform.position - pivot.position;
				if (offsetVector.magnitude > 2)
				{
					// A pull not yet undone keeps the spread it saved.
					if (tempSpread == 0) {
						tempSpread = spread;
					}
					spread = -0.1f * (4f - posScript.dockedTime);
				}
			}
			posScript.SetOffset();
	
			col.gameObject.rigidbody.velocity = Vector3.zero;
			DoSpeedChange(0f);
			// Integers 0 to 63, so 31 of 64 outcomes give a positive spin of 4 to 6 and the rest a
			// negative one.
			if (Random.Range(0, 64) > 32) {
				pivot.GetComponent<RotateAround>().DoSpeedChange(Random.Range(4.0f, 6.0f));
			} else {
				pivot.GetComponent<RotateAround>().DoSpeedChange(Random.Range(-4.0f, -6.0f));
			}
			Camera.main.GetComponent<CameraOffset>().Catchup();
			Camera.main.GetComponent<CameraOffset>().AddScore(1);
			
			Propel propScript = col.gameObject.GetComponent<Propel>();
			propScript.audio.PlayOneShot(propScript.landSound);
		}
	}
	
	public void DoSpeedChange(float newSpeed)
	{
		// Stops an easing still running, so the older one can't finish last on a stale speed.
		if (speedRoutine != null) {
			StopCoroutine(speedRoutine);
		}
		speedRoutine = ChangeSpeed(newSpeed);
		StartCoroutine(speedRoutine);
	}
	
	/// <summary>
	/// targetSpeed changes at once, so landing and game-over checks see the new goal before the
	/// easing ends. changeRate of 1 to 3 makes the ease last between about 0.33 and 1 s.
	/// </summary>
	private IEnumerator ChangeSpeed(float newSpeed)
	{
		var time = 0.0f;
		float oldSpeed = speed;
		float changeRate = Random.Range(1f, 3f);
		targetSpeed =newSpeed;
		while(time < 1.0f)
		{
            time += Time.deltaTime*changeRate;
            if (time > 1.0f) {
            	time = 1.0f;
            }
			speed = Mathf.Lerp(oldSpeed, newSpeed, time);
			yield return null;
		}
		
		// A pulled-in planet gets its saved spread back when its easing ends. A routine stopped
		// early skips this, leaving it to the next.
		if (tempSpread != 0)
		{
			spread = tempSpread;
			tempSpread = 0;
		}
	}
}
