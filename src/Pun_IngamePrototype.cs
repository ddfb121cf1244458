using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pun_IngamePrototype : MonoBehaviour {

	public Transform playerPrefab;
	public GameObject dropshipPrefab;

	/// <summary>
	/// Called by Pun_AutoTeamSelect.Awake once MyTeamId is chosen. Drops this player's ship on a
	/// spawn point of its team (1 red, -1 blue, 0 any) and starts the match clock.
	/// </summary>
	public void FirstSpawn () {
		SpawnPoints spawnPoints = GetComponent<SpawnPoints> ();
		spawnPoints.GetSpawnHolders ();

		int teamId = GetComponent<Pun_AutoTeamSelect> ().MyTeamId;
		List<Transform> spawns;
		if (teamId == 1) {
			spawns = spawnPoints.GetRedSpawnPoints ();
		} else if (teamId == -1) {
			spawns = spawnPoints.GetBlueSpawnPoints ();
		} else {
			spawns = spawnPoints.GetAllSpawnPoints ();
		}

		Transform spawn = spawns [Random.Range (0, spawns.Count)];
		SpawnDropship.CreateShip (dropshipPrefab, spawn.position, spawn.rotation, Random.Range (0f, 360f), teamId);

		MatchStatsCommonScript.EnteredAMatch = true;
		MatchStatsCommonScript.ClearStats ();

		StartCoroutine (MatchClock ());
	}

	IEnumerator MatchClock () {
		yield return new WaitForSeconds (1f);
		GetComponent<GameModeHandler> ().Clock ();
		StartCoroutine (MatchClock ());
	}
}
