using UnityEngine;

public class Pun_PlayerWeaponInventory : Photon.MonoBehaviour {

	/// <summary>
	/// The owner sends its switch to the other clients; buffered so late joiners see the weapon.
	/// </summary>
	public void SwitchWeaponOnNetwork (int idx) {
		if (photonView.isMine) {
			photonView.RPC ("SwitchWeaponSync", PhotonTargets.OthersBuffered, idx);
		}
	}

	[PunRPC]
	void SwitchWeaponSync (int idx) {
		GetComponent<WeaponSwitcher> ().SwitchWeapon (idx);
	}
}
