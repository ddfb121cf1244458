/*
 * Runs a networked mine that takes its launch velocity and spin from instantiation data, grows its
 * mesh to full size and arms after 1.5 seconds. Once armed, any rigidbody entering its trigger
 * sets it off, and the owner forces a trigger after 60 seconds. A buffered RPC makes every client
 * run the blink sequence. When blinking ends, only the owner broadcasts the explosion and
 * network-destroys the mine.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class LaunchedMine : Photon.MonoBehaviour
{
	public float finalSize;


	public GameObject ExplosionPrefab;
	public Transform MainMesh;
	public Light[] lightss;
	public GameObject Glow;
	Rigidbody rb;
	bool Activated;
	bool triggered;
	int blinkTimes =8;

	void OnEnable(){
		rb = GetComponent<Rigidbody> ();

		InitialiseMine ();

		StartCoroutine (MineActivator (  ));


		if (photonView.isMine) {
			StartCoroutine (NeverExplodeFailSafe());
		
		}


	}
	void InitialiseMine(){
	
		object [] instantiationData = photonView.instantiationData;

		// Index 0 holds the velocity and index 1 the angular velocity, as packed by
		// CreateMineAllParams.
		rb.velocity = (Vector3)instantiationData [0];
		rb.angularVelocity = (Vector3)instantiationData [1];

	}

	void Update(){
		// Each frame scale moves 8 * deltaTime of the remaining gap toward finalSize, until x is
		// within 0.01 of it.
		if (MainMesh.localScale.x < finalSize - 0.01f) {
			MainMesh.localScale = Vector3.Lerp (MainMesh.localScale, Vector3.one * finalSize, 8f * Time.deltaTime);
		
		
		}	
	}

	IEnumerator NeverExplodeFailSafe(){
		yield return new WaitForSeconds (60f);
		TriggerMine ();

	}


	void OnTriggerEnter (Collider other){

		if (Activated && other.GetComponent<Rigidbody> () != null ) {
		
			TriggerMine ();
		}
	
	}
		 

	void TriggerMine(){
		// The flag stops repeated contacts from sending more than one RPC from this client.
		if (!triggered) {
			triggered = true;
			// AllBuffered also delivers the trigger to clients that join later.
			photonView.RPC ("GetMineTrigger",PhotonTargets.AllBuffered);

		} 
	}

	[PunRPC]
	void GetMineTrigger(){
		if (!triggered) {
			triggered = true;
		}
		
		StartCoroutine (TriggerBlink ());
	
	}





	IEnumerator MineActivator (){
	
		yield return new WaitForSeconds (1.5f);
		Activated = true;

	}
	IEnumerator TriggerBlink (){

		yield return new WaitForSeconds (0.05f);
		// With blinkTimes at 8, the lights toggle eight times at 0.05 s steps and end as they
		// began, and the ninth call, about 0.45 s in, detonates.
		if (blinkTimes > 0) {
		
			foreach (Light light in lightss) {
				light.enabled = !light.enabled;
			}
			Glow.SetActive (true);
			blinkTimes--;

			StartCoroutine (TriggerBlink ());

		} else {  //end of blink
		
			MakeBlast ();

		}
	}

	void MakeBlast (){

		if (photonView.isMine) {
			
			photonView.RPC ("CreateExplosionMine", PhotonTargets.All, transform.position, PhotonNetwork.player.ID);

	
			PhotonNetwork.Destroy ( gameObject);
			
		}


	}


	[PunRPC]
	void CreateExplosionMine (Vector3 pos, int Exploders_ID){
		ExplosionCommonProperties.CreateExplosion (ExplosionPrefab, pos, Exploders_ID);
	}

	public static void CreateMine (GameObject prefab, Vector3 pos, Vector3 vel){
		
		Vector3 AngVel = UnityEngine.Random.onUnitSphere * 5f;

		CreateMineAllParams (prefab, pos, vel, AngVel);
	}

	public static void CreateMineAllParams (GameObject prefab, Vector3 pos, Vector3 vel,Vector3 AngVel){

		object[] instantiationData = new object[3];
		instantiationData [0] = vel;
		instantiationData [1] = AngVel;

		PhotonNetwork.Instantiate (prefab.name, pos, Quaternion.identity,0,instantiationData);
	}

}
