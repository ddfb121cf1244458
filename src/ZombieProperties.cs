using UnityEngine;

/// <summary>
/// One kind of zombie that a dropship can land.
/// </summary>
[System.Serializable]
public class ZombieProperties {

	public GameObject ZombiePrefab;
}
