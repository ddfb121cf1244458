/*
 * Moves toward Target each physics step: a LerpSpeed of 1 snaps, otherwise it closes that fraction
 * of the gap, so 0.1 covers 10% per step.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {

    public GameObject Target;
    public float LerpSpeed;

	void FixedUpdate () {
        if (LerpSpeed == 1f) {
            transform.position = Target.transform.position;
        } else {
            transform.position = Vector3.Lerp(transform.position, Target.transform.position, LerpSpeed);

        }
    }
}
