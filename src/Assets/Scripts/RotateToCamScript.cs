/*
 * Keeps an object facing the same way as the orbit camera. It registers with OrbitCamScript in
 * Start and copies the camera's rotation, and later rotations arrive through SetRotation.
 */
using UnityEngine;

public class RotateToCamScript : MonoBehaviour
{	
	private Transform _trns;
	private Canvas _childCanvas;

	//awake because of synchronization (look at OrbitCamScript.AddSubmissive)
	void Awake ()
	{
		_trns = transform;
		_childCanvas = GetComponentInChildren<Canvas>();
	}
	
	void Start ()
	{
		OrbitCamScript.Instance.AddSubmissive(this);
		_trns.rotation = OrbitCamScript.Instance.transform.rotation;
		Vector3 childRot = _childCanvas.transform.rotation.eulerAngles;
		// Pitches the child canvas to a fixed 37.4 degrees, keeping its current yaw and roll.
		childRot.x = 37.4f;
		_childCanvas.transform.rotation = Quaternion.Euler(childRot);
	}

	public void SetRotation(Quaternion rotation)
	{
		_trns.rotation = rotation;
	}
}
