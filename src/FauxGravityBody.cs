/*
 * Finds the attractor on the object tagged "Planet" and lets it pull and orient this body every
 * physics step. Unity gravity is switched off and physics rotation is frozen, so only the
 * attractor turns the body.
 */
using UnityEngine;

public class FauxGravityBody : MonoBehaviour {
    [HideInInspector]
    public FauxGravityAttractor attractor;
    Transform myTransform;
    Rigidbody rb;

	void Start () {
        attractor = GameObject.FindGameObjectWithTag("Planet").GetComponent<FauxGravityAttractor>();
        rb = GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        rb.useGravity = false;
        myTransform = transform;

    }
	
	void FixedUpdate () {
        attractor.Attract(myTransform);
    }
}
