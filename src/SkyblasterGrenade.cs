/*
 * Launches a networked grenade that bursts on its owner's first trigger contact. The owner sends
 * its position, up direction and player ID to all clients, then network-destroys it. Each client
 * then creates the explosion and a local holder of fragments aimed along that up direction.
 */
using UnityEngine;

public class SkyBlasterGrenade : Photon.MonoBehaviour {

	public GameObject ChildHolderPrefab;
	public GameObject ExplosionPrefab;


	GravityAttractor gravityAttractor;
	Rigidbody rb;


	void OnEnable(){

		gravityAttractor = GetComponent<GravityAttractor> ();
		rb = GetComponent<Rigidbody> ();

		InitialiseGrenade ();

	}

	void InitialiseGrenade(){
		object [] instantiationData = photonView.instantiationData;

		rb.velocity = (Vector3)instantiationData [0];
		// Each client picks its own random spin; only velocity is shared.
		rb.angularVelocity = UnityEngine.Random.onUnitSphere *5;
	}


	void OnTriggerEnter (Collider other){

		if (photonView.isMine) {
			
			MakeBlast ();

		}

	}

	void MakeBlast (){
		if (photonView.isMine) {
			
			// Position and up are captured before the destroy, so every client builds the burst at
			// the same place.
			photonView.RPC ("MainSkyExplosion", PhotonTargets.All, transform.position, gravityAttractor.GetUpDirection (), PhotonNetwork.player.ID);


			PhotonNetwork.Destroy ( gameObject);

		}
	}

	[PunRPC]
	void MainSkyExplosion (Vector3 pos, Vector3 up, int Exploders_ID){
		ExplosionCommonProperties.CreateExplosion (ExplosionPrefab, pos, Exploders_ID);
		createChildGrenades (pos, up, Exploders_ID);
	}

	void createChildGrenades (Vector3 pos, Vector3 up, int Exploders_ID){
	
		GameObject childHolder = Instantiate (ChildHolderPrefab, pos, Quaternion.identity);
		childHolder.transform.up = up;

		// Only the owner's copies get me and the ID, so only those fragments create explosions;
		// every child must carry SkyblasterChild.
		if (photonView.isMine) {
			for (int i = 0; i < childHolder.transform.childCount; i++) {
			
				SkyblasterChild child = childHolder.transform.GetChild (i).GetComponent<SkyblasterChild> ();

				child.me = true;
				child.ExplodersId = Exploders_ID;
			}

		}

	}

	public static void CreateSkyBlasterGrenade(GameObject Grenade_Prefab, Vector3 position, Vector3 vel ){
		object[] instantiationData = new object[1];
		instantiationData [0] = vel;
		PhotonNetwork.Instantiate (Grenade_Prefab.name, position, Quaternion.identity, 0,instantiationData);
	}
}
