/*
 * Makes the owning client's rocket explode on contact or after 10 seconds, ignoring colliders its
 * own client owns.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class RpgBullet : MonoBehaviour {

	bool me;
	// Use this for initialization
	void Start () {
		me = transform.root.GetComponent<PhotonView> ().isMine;


		StartCoroutine (NeverExplodeFailSafe ());
	}

	IEnumerator NeverExplodeFailSafe(){

		yield return new WaitForSeconds (10);
		Explode ();

	}

	void OnTriggerEnter (Collider other){
		if (me) {
			if (other.GetComponent<PhotonView> () != null) {
		
				// Colliders owned by this client, such as the shooter, do not set it off.
				if (!other.GetComponent<PhotonView> ().isMine) {
					Explode ();
				}	
			} else
				Explode ();

			
		}

	}

	void Explode(){

		if (me) {
			// The explosion RPC runs on the root rotator, which is then removed over the network.
			transform.root.GetComponent<PhotonView> ().RPC ("CreateExplosion", PhotonTargets.All, transform.position, PhotonNetwork.player.ID);
			transform.root.GetComponent<RpgRotator>().DestroyMe ();
		}
	}
}
