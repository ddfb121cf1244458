/*
 * Shows only the child model at weaponIndex and reads that weapon's ammo and clip sizes; the
 * owning client removes a pickup whose ammo and clip are both zero.
 */
using UnityEngine;

public class PickupWeaponProperties : MonoBehaviour 
{

	public int weaponIndex; 
	public int currentAmmo;
	public int currentClip;	
	int ammoSize;
	int clipSize;
	public bool dontPickMyAmmos;
	void SetDefaultsByIndex (int idx){
		for (int i = 0; i < transform.childCount; i++) {
		
			transform.GetChild (i).gameObject.SetActive (false);
		
		}
			// idx must be below childCount, or GetChild throws.
			transform.GetChild (idx).gameObject.SetActive (true);

			ammoSize = WeaponCommonProperties.getAmmoSize (idx);
			clipSize = WeaponCommonProperties.getClipSize (idx);


	}

	void Start()
	{
		SetDefaultsByIndex (weaponIndex);

		if (GetComponent<PhotonView> ().isMine) {
			if (currentAmmo == 0 && currentClip == 0) {
				PhotonNetwork.Destroy (gameObject);
			}
		}

	}
}
