using UnityEngine;

public class Pun_PlayerNetworkProperties : Photon.MonoBehaviour {

	void OnEnable () {
		object[] ob = photonView.instantiationData;

		int characterIndex = 0;
		int skinIndex = 0;

		// Order and types as CreatePlayer writes them: int team, int character, int skin.
		if (ob != null && ob.Length > 2 && ob [0] is int && ob [1] is int && ob [2] is int) {
			characterIndex = (int)ob [1];
			skinIndex = (int)ob [2];
		}

		transform.GetChild (0).GetComponent<SimpleCitizenCharacter> ().SetCharacter (characterIndex, skinIndex);
	}

	public static void CreatePlayer (GameObject Player_Prefab, Vector3 pos, Quaternion rot, int teamId, int characterIndex, int skinIndex) {
		object[] a = new object[] { teamId, characterIndex, skinIndex };

		PhotonNetwork.Instantiate (Player_Prefab.name, pos, rot, 0, a);
	}
}
