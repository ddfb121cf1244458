/*
 * Pulls a Rigidbody toward this object's centre and turns it so its up axis points away from that
 * centre; because gravity is negative, the force points inward.
 */
using UnityEngine;

public class FauxGravityAttractor : MonoBehaviour {

    public float gravity = -10f;

    public void Attract(Transform body) {
        Vector3 targetDir = (body.position - transform.position).normalized;
        Vector3 bodyUp = body.up;

        body.GetComponent<Rigidbody>().AddForce(targetDir * gravity);

        Quaternion targetRotation = Quaternion.FromToRotation(bodyUp, targetDir) * body.rotation;
        // Slerp clamps its factor, so at 0.02 seconds per step 50 * deltaTime reaches 1 and the
        // body turns fully upright at once.
        body.rotation = Quaternion.Slerp(body.rotation, targetRotation, 50 * Time.deltaTime);
    }
}
