using UnityEngine;

public class RotatorScript : MonoBehaviour {

    public float Speed;
    public Vector3 RotAxis;
    // Update is called once per frame
	void Update () {
        // Rotation is applied per frame and not scaled by deltaTime.
        transform.Rotate(RotAxis * Speed);
	}
}
