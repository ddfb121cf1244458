using UnityEngine;

public class HealthBarRotator : MonoBehaviour {

	public Transform PlayerCam;

	// Update is called once per frame
	void Update () {
		// Copies the camera's forward so the bar faces the same way as the camera. With no camera
		// set, the rotation is left alone.
		if(PlayerCam != null)
		transform.forward = PlayerCam.transform.forward;

	}
}
