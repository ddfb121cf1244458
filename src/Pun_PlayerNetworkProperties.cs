/*
 * Spawns a networked player with team, character and skin as instantiation data. Each enabled copy
 * reads character and skin back and dresses its first child's SimpleCitizenCharacter, falling back
 * to 0 and 0 when the data is missing or malformed.
 */
using UnityEngine;

public class Pun_PlayerNetworkProperties : Photon.MonoBehaviour {

	void OnEnable () {
		object[] instantiationData = photonView.instantiationData;

		int characterIndex = 0;
		int skinIndex = 0;

		// Order and types as CreatePlayer writes them: int team, int character, int skin.
		if (instantiationData != null && instantiationData.Length > 2 && instantiationData [0] is int && instantiationData [1] is int && instantiationData [2] is int) {
			characterIndex = (int)instantiationData [1];
			skinIndex = (int)instantiationData [2];
		}

		transform.GetChild (0).GetComponent<SimpleCitizenCharacter> ().SetCharacter (characterIndex, skinIndex);
	}

	public static void CreatePlayer (GameObject Player_Prefab, Vector3 pos, Quaternion rot, int teamId, int characterIndex, int skinIndex) {
		object[] instantiationData = new object[] { teamId, characterIndex, skinIndex };

		// Only the prefab's name is passed, so every client must find a prefab under that name.
		PhotonNetwork.Instantiate (Player_Prefab.name, pos, rot, 0, instantiationData);
	}
}
