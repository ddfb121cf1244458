/*
 * Mirrors the local weapon's keepShooting state to the other clients' copies of this object as
 * their shooting flag.
 */
using UnityEngine;

public class Pun_ShootingSynchroniser : Photon.MonoBehaviour {

	private WeaponShooter weaponShooter;
	private bool ShootEnabled;
	[HideInInspector]
	public bool shooting = false;
	// Use this for initialization
	void Start () 
	{
		weaponShooter = GetComponent<WeaponShooter>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Sends only when the state changes; buffered RPCs also reach players who join later.
		if(photonView.isMine && weaponShooter.keepShooting && !ShootEnabled)
		{
			ShootEnabled = true;
			photonView.RPC("ShootSync",PhotonTargets.OthersBuffered,true);
		}
		if(!weaponShooter.keepShooting && ShootEnabled)
		{
			ShootEnabled = false;
			photonView.RPC("ShootSync",PhotonTargets.OthersBuffered,false);
		}

	}

	[PunRPC]
	void ShootSync(bool state)
	{
		shooting = state;

	}
}
