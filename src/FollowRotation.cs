/*
 * Turns toward Target's rotation each physics step, snapping when LerpSpeed is 1 and otherwise
 * closing that fraction of the remaining angle.
 */
using UnityEngine;

public class FollowRotation : MonoBehaviour {

    public GameObject Target;
    public float LerpSpeed;

	void FixedUpdate () {
        if (LerpSpeed == 1f) {
            transform.rotation = Target.transform.rotation;
        } else {
            transform.rotation = Quaternion.Lerp(transform.rotation, Target.transform.rotation, LerpSpeed);
        }
    }
}
