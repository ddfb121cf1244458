/*
 * A networked dropship that runs only on its owner's client. It waits DropTime, then spawns the
 * zombie count from its instantiation data at its own pose, one every ZombieInterval seconds.
 * After that it waits LeaveDelay and network-destroys itself; CreateZombieShip packs the count.
 */
using UnityEngine;
using System.Collections;

public class ZombieDropShip : Photon.MonoBehaviour {

	// As SpawnDropship: troops drop at 3.83 s and the ship leaves 4.17 s later.
	public float DropTime = 3.83f;
	public float ZombieInterval = 0.3f;
	public float LeaveDelay = 4.17f;

	void Start () {
		if (photonView.isMine) {
			StartCoroutine (DropSequence ());
		}
	}

	IEnumerator DropSequence () {
		yield return new WaitForSeconds (DropTime);

		int zombieCount = (int)photonView.instantiationData [0];
		ZombieWaveManager zombieWaveManager = FindObjectOfType<ZombieWaveManager> ();

		// With the defaults and a count of five, zombies spawn at 3.83, 4.13, 4.43, 4.73 and 5.03
		// s, and the ship is removed at 9.5 s.
		for (int i = 0; i < zombieCount; i++) {
			PhotonNetwork.Instantiate (zombieWaveManager.GetARandomZombie ().ZombiePrefab.name, transform.position, transform.rotation, 0, null);
			yield return new WaitForSeconds (ZombieInterval);
		}

		yield return new WaitForSeconds (LeaveDelay);

		PhotonNetwork.Destroy (gameObject);
	}

	public static void CreateZombieShip (GameObject ZombieShip_Prefab, Vector3 pos, Quaternion rot, int zombieCount) {
		object[] instantiationData = new object[] { zombieCount };

		PhotonNetwork.Instantiate (ZombieShip_Prefab.name, pos, rot, 0, instantiationData);
	}
}
