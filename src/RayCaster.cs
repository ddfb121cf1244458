/*
 * Each frame casts a ray forward from this object, as long as the distance to the muzzle, and
 * shows Blocker at the muzzle only when a layer 9 collider is hit.
 */
using UnityEngine;

public class RayCaster : MonoBehaviour {

	public Transform muzzleTransform;
	public GameObject Blocker;
	// Update is called once per frame
	void Update () {

		float dist = Vector3.Distance (transform.position, muzzleTransform.position);
		Ray r;
		RaycastHit h;

		r = new Ray (transform.position, transform.forward);

		if (Physics.Raycast (r, out h, dist)) {

			if (h.collider.gameObject.layer == 9) {
				// The red and green rays are drawn only in the editor view.
				Debug.DrawRay (transform.position, transform.forward * dist, Color.red);
				Blocker.transform.position = muzzleTransform.position;
				Blocker.SetActive (true);
			} else {
				Debug.DrawRay (transform.position, transform.forward * dist, Color.green);
				Blocker.SetActive (false);
			}
		} else {
			Debug.DrawRay (transform.position, transform.forward * dist, Color.green);
			Blocker.SetActive (false);
		}


	}
}
