using UnityEngine;

/// <summary>
/// Like RpgRotator: the pivot sits at the planet centre and turns about local x, so the
/// positioner circles the planet at the given distance.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class VortexRotator : Photon.MonoBehaviour {

	public Transform positioner;
	public float RotateSpeed;

	[HideInInspector]
	public int ExplodersId;

	void Awake () {
		transform.position = GameObject.FindGameObjectWithTag ("Planet").transform.position;
	}

	void OnEnable () {
		object[] instantiationData = photonView.instantiationData;

		// Order as CreateVortexRotator writes it: float distance, int exploder id.
		positioner.localPosition = Vector3.up * (float)instantiationData [0];
		ExplodersId = (int)instantiationData [1];
	}

	void FixedUpdate () {
		transform.Rotate (Vector3.right * RotateSpeed * Time.deltaTime);
	}

	public static void CreateVortexRotator (GameObject VortexRotator_Prefab, Vector3 position, Quaternion rotation, float DistanceFromCentre, int ExplodersId) {
		object[] instantiationData = new object[] { DistanceFromCentre, ExplodersId };

		PhotonNetwork.Instantiate (VortexRotator_Prefab.name, position, rotation, 0, instantiationData);
	}

	public void DestroyMe () {
		// Only the owner removes the networked vortex.
		if (photonView.isMine) {
			PhotonNetwork.Destroy (gameObject);
		}
	}
}
