/*
 * Keeps this object at a fixed offset from relativeObject each frame. dockedTime counts seconds of
 * that, since the last SetOffset, while the component is enabled.
 */
using UnityEngine;

public class KeepRelativePosition : MonoBehaviour {

	public Transform relativeObject;
	private Vector3 offset;
	public float dockedTime;
	
	void Start ()
	{
		SetOffset();
	}

	void Update ()
	{
		transform.position = relativeObject.position + offset;
		dockedTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Rebases the offset on the current position and restarts dockedTime; RotateAround calls it
	/// after snapping the jumper.
	/// </summary>
	public void SetOffset(){
		offset = transform.position - relativeObject.position;
		dockedTime = 0;
	}
}
