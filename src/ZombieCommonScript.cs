using UnityEngine;

public class ZombieCommonScript : MonoBehaviour {

	// Live zombies on this client.
	public static int ZombieCount;
	public static OnScreenMessageManager onScreenMessageManager;

	void Start () {
		ZombieCount++;
	}

	void OnDestroy () {
		ZombieCount--;
	}

	/// <summary>
	/// Called when a match scene starts.
	/// </summary>
	public static void RefreshStart () {
		ZombieCount = 0;
		onScreenMessageManager = FindObjectOfType<OnScreenMessageManager> ();
	}

	/// <summary>
	/// Own zombies are removed over the network, the others' copies locally.
	/// </summary>
	public static void KillAllZombies () {
		foreach (ZombieCommonScript zombie in FindObjectsOfType (typeof(ZombieCommonScript))) {
			if (zombie.GetComponent<PhotonView> ().isMine) {
				PhotonNetwork.Destroy (zombie.gameObject);
			} else {
				Destroy (zombie.gameObject);
			}
		}
	}
}
