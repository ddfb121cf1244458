/*
 * Fades and removes a sniper trail after it is detached, and reports hits on players from the
 * owning client. It turns itself off in Awake, and ownership is read from the linked rotator.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class SnipFader : MonoBehaviour {

	public Color MyClear;
	public SniperRotator sniperRotator;

	TrailRenderer trailRenderer;


	bool Me;
	void Awake(){
		gameObject.SetActive (false);

		Me = sniperRotator.GetComponent<PhotonView> ().isMine;
	}


	void Start(){
		trailRenderer = GetComponent<TrailRenderer> ();

	}

	void FixedUpdate () {
		if (transform.parent == null) {

			// Each fixed step closes 10% of the gap; from alpha 1 to 0 it falls below 0.05 after
			// 29 steps.
			trailRenderer.material.color = Color.Lerp (trailRenderer.material.color, MyClear, 0.1f);
			if (trailRenderer.material.color.a < 0.05f) {
				Destroy (gameObject);
			}

		}
	}

	void OnTriggerEnter (Collider other){

		if (Me) {
			// Only the owner reports hits, so damage is applied once.
			if (other.tag == "Player") {
				other.GetComponent<Pun_HealthManager> ().OnHitBySniper (transform.rotation);
			}
		}

		// Any trigger contact ends the trail on every client; the check skips a rotator already
		// destroyed.
		if (sniperRotator != null) {
			sniperRotator.EndTrail ();
		}

	}






}
