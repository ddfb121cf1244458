/*
 * Pulls the Rigidbody toward the object tagged "Planet" each physics step. When optimised is set,
 * the owner's copy samples the ground every 0.2 seconds and freezes the body as kinematic after 10
 * hits in a row. A 20 second fail-safe forces the same freeze and network-destroys owned pickups
 * that carry weapon data. DeOptimise restores physics and restarts both checks.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class GravityAttractor : MonoBehaviour {
    float gravity = -5f;

    Transform planetTransform;
    Rigidbody rb;

    public bool isAttracting = true;

    public bool AffectedByExplosions = true;

    public bool optimised;
    public bool optimisingDone;
    int hitTimes;
    int checkTimes = 10;
    Coroutine failSafe;

    void Awake() {
        planetTransform = GameObject.FindGameObjectWithTag("Planet").transform;
        rb = GetComponent<Rigidbody>();
        if (optimised) {
            if (GetComponent<Pun_PickupPositionSynchroniser>().photonView.isMine) {
                StartCoroutine(GroundChecker());
            }

            failSafe = StartCoroutine(OptimisingFailSafeSwitch());
        }
    }

    void FixedUpdate() {
        if (isAttracting) {
            Vector3 direction = (transform.position - planetTransform.position).normalized;
            // direction points away from the planet and gravity is negative, so the force pulls
            // inward.
            rb.AddForce(direction * gravity);

            Debug.DrawRay(transform.position, -direction.normalized * 0.3f, Color.yellow);
        }
    }

    IEnumerator GroundChecker() {
        // 2 / checkTimes gives 0.2 seconds, so 10 consecutive hits take about 2 seconds of resting
        // on the ground.
        yield return new WaitForSeconds(2f/checkTimes);
        if (!optimisingDone) {
            if (castRayToGround()) {
                hitTimes++;
            } else {
                // A single miss restarts the count, so only an unbroken run of hits freezes the
                // body.
                hitTimes = 0;
            }
            if (hitTimes == checkTimes) {
                optimise();
            } else {
                StartCoroutine(GroundChecker());
            }
        }
    }

	IEnumerator OptimisingFailSafeSwitch () {
		yield return new WaitForSeconds (20f);
		if (!optimisingDone) {
			Debug.Log ("OptimisingFailSafeSwitch()");
			optimise();
            if (GetComponent<PhotonView>().isMine && GetComponent<Pun_PickupWeaponDataSyncer>() != null) {
			    PhotonNetwork.Destroy (gameObject);
            }
		}
	}

    bool castRayToGround() {
        Vector3 direction = (transform.position - planetTransform.position).normalized;
        RaycastHit Hit;
        Ray ray = new Ray(transform.position, -direction.normalized);
        // Registers a hit only within 0.3 units straight toward the planet centre.
        return Physics.Raycast(ray, out Hit,0.3f);
    }

    public void optimise() {
        optimisingDone = true;
        isAttracting = false;
        rb.isKinematic = true;
    }

    public void DeOptimise() {
        optimisingDone = false;
        isAttracting = true;
        rb.isKinematic = false;
        hitTimes = 0;

        if (optimised) {
            if (GetComponent<Pun_PickupPositionSynchroniser>().photonView.isMine) {
                StartCoroutine(GroundChecker());
            }

            // The fail-safe counts its 20 s again from here.
            StopCoroutine(failSafe);
            failSafe = StartCoroutine(OptimisingFailSafeSwitch());
        }
    }

    public Vector3 GetUpDirection() {
        // Not normalised; its length is the distance from the planet centre.
        return transform.position - planetTransform.position;
    }

}
