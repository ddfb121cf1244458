/*
 * Orbits a sniper shot around the planet at a constant speed. The planet-centred pivot turns the
 * positioner, which is offset by the distance from instantiation data. The trail turns on after
 * ActivateTime, and EndTrail runs on a hit or after destroyTime.
 */
using UnityEngine;
using System.Collections;
using System;

public class SniperRotator : Photon.MonoBehaviour {

	public Transform positioner;
	public Transform MainTrailRenderer;
	public float RotateSpeed;
	public float destroyTime;
	public float ActivateTime;

	GameObject planet;


	void OnEnable(){
		InitialiseSniperRotator ();
	}

	void InitialiseSniperRotator(){

		object [] instantiationData = photonView.instantiationData;

		SetDistanceFromCentre ((float)instantiationData [0]);

	}

	public void SetDistanceFromCentre(float dis){

		positioner.transform.localPosition = new Vector3 (transform.localPosition.x, dis, 
			transform.localPosition.z);

	}

	void Awake (){

		planet = GameObject.FindGameObjectWithTag ("Planet");
		// Awake runs before OnEnable, so this centring happens before the distance offset is set.
		transform.position = planet.transform.position;

		StartCoroutine (Activator ());

		StartCoroutine (Ender ());


	}

	void FixedUpdate () {

		transform.Rotate(Vector3.right * RotateSpeed * Time.deltaTime);

	}

	public void EndTrail(){
		// The trail is detached first so it can fade after this object is gone.
		MainTrailRenderer.SetParent (null);
		// This is a local destroy, so each client removes its own copy.
		Destroy (gameObject);
	}


	IEnumerator Ender(){

		// If EndTrail has already destroyed the object, this coroutine stops with it.
		yield return new WaitForSeconds (destroyTime);

		EndTrail ();

	}

	IEnumerator Activator(){

		yield return new WaitForSeconds (ActivateTime);
		MainTrailRenderer.gameObject.SetActive (true);



	}


	public static void CreateSniperRotator(GameObject SniperRotator_Prefab, Vector3 position, Quaternion rotation, float DistanceFromCentre ){

		object[] instantiationData = new object[1];
		instantiationData [0] =DistanceFromCentre ;

		PhotonNetwork.Instantiate (SniperRotator_Prefab.name, position, rotation, 0,instantiationData);
	}




}
