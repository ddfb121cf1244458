using UnityEngine;

/// <summary>
/// A carried weapon and its ammo.
/// </summary>
[System.Serializable]
public class CarryWeapon {

	public int weaponIndex;
	public int currentAmmo;
	public int currentClip;
}

public class WeaponInventory : MonoBehaviour {

	public CarryWeapon[] carryWeapons;
	public int PrimaryWeaponIndex;

	void Start () {
		// Nothing else selects the first weapon, so the owner takes its primary slot here.
		if (GetComponent<PhotonView> ().isMine) {
			GetComponent<WeaponSwitcher> ().SwitchWeapon (carryWeapons [PrimaryWeaponIndex].weaponIndex);
		}
	}

	void Update () {
		// The HUD's switch button steps to the next carried slot, after the last back to the first.
		if (CnControls.CnInputManager.GetButtonDown ("SwitchWeapon") && GetComponent<PhotonView> ().isMine) {
			GetComponent<WeaponShooter> ().StopReloading ();
			PrimaryWeaponIndex = (PrimaryWeaponIndex + 1) % carryWeapons.Length;
			GetComponent<WeaponSwitcher> ().SwitchWeapon (carryWeapons [PrimaryWeaponIndex].weaponIndex);
		}
	}
}
