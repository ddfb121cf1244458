/*
 * Moves a networked projectile in an orbit around the planet. Awake centres the pivot on the
 * planet and OnEnable then offsets the child positioner by the distance from instantiation data,
 * so rotating the pivot about its x axis sweeps the positioner around that centre. Speed ramps up
 * in fixed steps, and the trail appears after ActivateTime.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PhotonView))]
public class RpgRotator : Photon.MonoBehaviour {

	public Transform positioner;
	public Transform MainTrailRenderer;
	public float RotateSpeed;
	public float RotateAcceleration;
	public float MaxSpeed;
	public float destroyTime;
	public float ActivateTime;

	GameObject planet;

	public GameObject ExplosionPrefab;




	void OnEnable(){
		InitialiseRpgRotator ();
	}

	void InitialiseRpgRotator(){
	
		object [] instantiationData = photonView.instantiationData;

		// The cast needs a boxed float, as CreateRpgRotator stores.
		SetDistanceFromCentre ((float)instantiationData [0]);

	}

	public void SetDistanceFromCentre(float dis){

		positioner.transform.localPosition = new Vector3 (transform.localPosition.x, dis, 
			transform.localPosition.z);
	
	}

	void Awake (){

		planet = GameObject.FindGameObjectWithTag ("Planet");
		transform.position = planet.transform.position;

		StartCoroutine (Activator ());



	}

	void FixedUpdate () {

		if (RotateSpeed < MaxSpeed) {

			// Speed may pass MaxSpeed by up to one step; from 100 with acceleration 5 and maximum
			// 200, it takes 20 fixed steps.
			RotateSpeed += RotateAcceleration;
		}
		
		transform.Rotate(Vector3.right * RotateSpeed * Time.deltaTime);

	}
		

	IEnumerator Activator(){

		yield return new WaitForSeconds (ActivateTime);
		MainTrailRenderer.gameObject.SetActive (true);



	}


	public static void CreateRpgRotator(GameObject RpgRotator_Prefab, Vector3 position, Quaternion rotation, float DistanceFromCentre ){

		object[] instantiationData = new object[1];
		instantiationData [0] =DistanceFromCentre ;

		PhotonNetwork.Instantiate (RpgRotator_Prefab.name, position, rotation, 0,instantiationData);
	}


	public void DestroyMe(){
		// Only the owner may network-destroy the object.
		if (photonView.isMine) {
			PhotonNetwork.Destroy (gameObject);
		}

	}

	[PunRPC]
	public void CreateExplosion (Vector3 pos, int Exploders_ID){
		ExplosionCommonProperties.CreateExplosion (ExplosionPrefab, pos, Exploders_ID);
	}




}
