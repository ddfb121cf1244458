/*
 * Gives a local, non-networked fragment an upward launch. After one second any overlap destroys
 * it, and only fragments flagged me create an explosion.
 */
using UnityEngine;
using System.Collections;

public class SkyblasterChild : MonoBehaviour {

	public GameObject ExplosionPrefab;

	bool activated;

	Rigidbody rb;
	[HideInInspector]
	public bool me;
	[HideInInspector]
	public int ExplodersId;
	void Start () {
		rb = GetComponent<Rigidbody> ();

		// Velocity is 10 along the fragment's own up axis.
		rb.velocity = transform.up * 10;
		StartCoroutine (Activator ());

	}

	IEnumerator Activator (){

		yield return new WaitForSeconds (1);
		activated = true;
	}

	/// <summary>
	/// Stay, not Enter, so contact that began before arming still triggers.
	/// </summary>
	void OnTriggerStay (Collider other){
		if (activated) {
			MakeBlast ();
		}
	}

	void MakeBlast (){

		if (me) {
			ExplosionCommonProperties.CreateExplosion (ExplosionPrefab, transform.position, ExplodersId);
		}
		Destroy (gameObject);
	}
}
